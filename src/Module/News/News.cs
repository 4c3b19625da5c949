/*
 * Registers the News module at order 20. On initialization it stores the main window and, on the
 * UI thread, adds a tab holding the shared news view when the module is enabled, or an empty
 * control otherwise.
 */
using MiroTro.Attribute;
using MiroTro.Interface;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace MiroTro.Module.News
{
    [ModuleName("News"), ModuleOrder(20)]
    class News : BaseModule, IModule
    {
        public async Task<bool> Initialize(MainWindow window)
        {
            mainWindow = window;
            mainWindow.Dispatcher.Invoke(() =>
            {
                AddTab("NEWS_TAB_TITLE", IsEnabled() ? Views.NewsView.GetInstace(this) : new UserControl(), false);
            });

            return true;
        }
    }
}
