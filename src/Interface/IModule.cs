/*
 * Module contract: enabled and required flags, a name, tab items, background handling, and
 * asynchronous initialization given the main window.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MiroTro.Controls;

namespace MiroTro.Interface
{
    public interface IModule
    {
        bool IsEnabled();
        bool IsRequiered();
        string GetName();
        List<SHTabItem> GetTabs();
        void ApplyBackground(string tabName = "");
        Task<bool> Initialize(MainWindow window);
    }
}
