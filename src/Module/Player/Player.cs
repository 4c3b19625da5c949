/*
 * Registers the Player module at order 10. On initialization it stores the main window and, on the
 * UI thread, adds a tab with the shared player view when enabled, or an empty control otherwise.
 */
using MiroTro.Attribute;
using MiroTro.Interface;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace MiroTro.Module.Player
{
    [ModuleName("Player"), ModuleOrder(10)]
    class Player : BaseModule, IModule
    {
        public async Task<bool> Initialize(MainWindow window)
        {
            mainWindow = window;
            mainWindow.Dispatcher.Invoke(() =>
            {
                AddTab("PLAYER_TAB_TITLE", IsEnabled() ? Views.PlayerView.GetInstace(this) : new UserControl(), true);
            });

            return true;
        }
    }
}
