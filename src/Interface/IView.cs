/*
 * Views implement this handler, shaped like WPF's IsVisibleChanged event, to react to visibility
 * changes.
 */
using System.Windows;

namespace MiroTro.Interface
{
    public interface IView
    {
        void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e);
    }
}
