/*
 * Module at order 3 that listens for a key sequence on the main window and shows a message box
 * when the sequence mapped as KonamiCode is entered.
 */
using CheetNET.Wpf;
using MiroTro.Attribute;
using MiroTro.Controls;
using MiroTro.Extensions;
using MiroTro.Interface;
using MiroTro.Module.Settings;
using MiroTro.Module.Settings.Helper;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace MiroTro.Module.EasterEggs
{
    [ModuleName("EasterEggs")]
    [ModuleOrder(3)]
    class EasterEggs : BaseModule, IModule
    {

        public async Task<bool> Initialize(MainWindow window)
        {
            this.mainWindow = window;
            // This runs on the dispatcher because the window's events and the Cheet listener
            // belong to the UI thread.
            await this.mainWindow.Dispatcher.Invoke(async () =>
            {
                Cheet cheet = new Cheet();
                // PreviewKeyDown sees keys before focused controls handle them, so the sequence is
                // caught anywhere in the window.
                window.PreviewKeyDown += cheet.OnKeyDown;
                cheet.Map("KonamiCode", () => { KonamiCode(); });
            });
            return true;
        }

        private void KonamiCode()
        {
            MessageBox.Show("Konami Code, Karl!");
        }
    }
}
