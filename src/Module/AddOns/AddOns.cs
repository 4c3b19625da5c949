/*
 * Adds the add-on tab to the main window, showing the shared add-on view when the module is
 * enabled and an empty control otherwise.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using MiroTro.Attribute;
using MiroTro.Interface;
using MiroTro.Module.AddOns;
using MiroTro.Module.AddOns.Service;
using MiroTro.Module.AddOns.Views;
using MiroTro.Module.Settings;

namespace MiroTro.Module.AddOns
{
    [ModuleName("AddOns"), ModuleOrder(30)]
    class AddOns : BaseModule, IModule
    {
        public async Task<bool> Initialize(MainWindow window)
        {
            mainWindow = window;

            // The tab's controls are built on the window's UI thread.
            mainWindow.Dispatcher.Invoke(() =>
            {
                AddTab(Loca.ATabTitle, IsEnabled() ? AddOnsView.GetInstace(mainWindow, this) : new UserControl(), false);
            });

            return true;
        }
    }
}
