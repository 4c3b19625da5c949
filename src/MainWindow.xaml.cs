/*
 * Hosts the launcher window. The window stays hidden while a background task finds every module by
 * reflection and initializes them in ModuleOrder order, and it becomes visible only if no required
 * module fails. A timer and the Play handler both re-check the launch conditions. Play is enabled
 * only when no progress bar is shown, the game executable and patch file exist, and fewer than two
 * game processes are running. Modules receive this window in Initialize and use its tab control,
 * overlay and progress warning, and both settings stores are saved when the window closes.
 */
using RestSharp;
using MiroTro.Attribute;
using MiroTro.Controls;
using MiroTro.Extensions;
using MiroTro.Interface;
using MiroTro.Module.Authentication;
using MiroTro.Module.Settings;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace MiroTro
{
    public partial class MainWindow : Window
    {

        public RestClient ApiClient;
        /// <summary>
        /// Fires every 2500 ms (2.5 s) on a thread-pool thread, so its handler has to switch to the
        /// dispatcher before it touches Play.
        /// </summary>
        private Timer checkActiveGamesInterval = new Timer()
        {
            Enabled = false,
            Interval = TimeSpan.FromSeconds(2.5f).TotalMilliseconds,
        };

        private const string GameProcessName = "Zaldevel";
        public MainWindow()
        {
            // Stays hidden until CallModuleAsync finishes without any required module failing.
            this.Visibility = Visibility.Hidden;
            this.InitializeComponent();
            // Module loading runs off the UI thread and the constructor does not wait for it, so
            // InitializeApiClient reads the app settings straight from Properties.Settings instead
            // of depending on the Settings module having run.
            Task.Run(() => { CallModuleAsync(); });
            this.InitializeApiClient();

            checkActiveGamesInterval.Elapsed += CheckActiveGameInterval_Elapsed;
            checkActiveGamesInterval.Start();
        }

        private void CheckActiveGameInterval_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.Play.IsEnabled = this.CanStartNewGame();
            });
        }

        private bool CanStartNewGame()
        {
            // No launch is allowed while a progress bar is showing.
            if (Progress.IsVisible) return false;
            if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Properties.Resources.gameDirectory, Properties.Resources.gameAppWoW))) return false;
            // The patch file sits inside the game directory, in the subfolder named by the gameDir
            // app setting.
            if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Properties.Resources.gameDirectory, SettingStorage.App(nameof(Properties.Settings.gameDir)), Properties.Resources.gamePatchName))) return false;
            // A start is allowed with zero or one running process of this name, and a second
            // running client disables Play.
            return Process.GetProcessesByName(Properties.Resources.SHTproc).Count() < 2;
        }

        protected async void CallModuleAsync()
        {
            var loadException = false;
            // Every concrete IModule type in the loaded assemblies must carry exactly one
            // ModuleOrderAttribute, because Single throws otherwise. Lower Order runs first, so
            // Settings (default 0) comes before EasterEggs (3) and Auth (4).
            foreach (var module in AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes()).Where(typeof(IModule).IsAssignableFrom).Where(i => !i.IsInterface).OrderBy(p =>
    {
        return ((ModuleOrderAttribute)p.GetCustomAttributes(typeof(ModuleOrderAttribute), false).Single()).Order;
    }).Select(c => (IModule)Activator.CreateInstance(c)).ToArray())
            {
                try
                {
                    var runResult = module.Initialize(this);
                    // Result is read only when the task did not fault. A failed optional module is
                    // skipped, and a failed required module stops all further loading.
                    if (runResult.IsFaulted || !runResult.Result)
                    {
                        if (module.IsRequiered())
                        {
                            loadException = true;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                catch (Exceptions.ModuleWarningException)
                {
                    // A ModuleWarningException skips the module whether or not it is required.
                    continue;
                }
            }

            // Any required-module failure leaves the window hidden.
            if (!loadException)
            {
                await this.Dispatcher.Invoke(async () =>
                {
                    this.Visibility = Visibility.Visible;
                });
            }
        }

        protected void InitializeApiClient()
        {
            this.ApiClient = new RestClient(SettingStorage.App(Properties.Resources.SettingsApiNr));
            // A server certificate is accepted only when validation reported no policy errors.
            this.ApiClient.RemoteCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }

        public void OnClosing(object sender = null, CancelEventArgs e = null)
        {
            // Persists both the JSON user settings and the app settings before the application
            // exits.
            SettingStorage.Save();
            Application.Current.Shutdown();
        }

        public void ShowProgressWarining(string text = "")
        {
            this.ProgressWarningText.Content = text;
            // An empty string hides the warning, so calling with no argument clears it.
            this.ProgressWarning.Visibility = text == "" ? Visibility.Hidden : Visibility.Visible;
        }

        private void CloseClick(object sender, MouseButtonEventArgs e)
        {
            this.OnClosing(sender);
        }

        private void MinimizeClick(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is held down.
            if (e.ChangedButton != MouseButton.Left)
                return;

            this.DragMove();
        }

        private void GameClick(object sender, RoutedEventArgs e)
        {
            if (!this.CanStartNewGame()) return;
            // Play is disabled at once so a second click cannot start another client before the
            // process exists. The timer keeps recomputing this state, so Play comes back on while
            // fewer than two clients are running.
            this.Play.IsEnabled = false;
            Task.Run(async () =>
            {
                // The launch arguments are built from a format-string resource filled in with the
                // gameDir app setting.
                var proc = Process.Start(new ProcessStartInfo
                {
                    FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Properties.Resources.gameDirectory, Properties.Resources.gameAppWoW),
                    Arguments = string.Format(Properties.Resources.gameAppWoWArguments, SettingStorage.App(nameof(Properties.Settings.gameDir)))
                });

                // Blocks this worker thread until the game exits, so the continuation below
                // re-evaluates Play only after that.
                proc.WaitForExit();
            }).ContinueWith((Task a) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Play.IsEnabled = this.CanStartNewGame();
                });
            });
        }

        public bool ShowOverlay(string titleContent, string textContent, Action callback = null, bool force = false)
        {
            // Unless forced, a visible overlay is left as it is and the call returns false.
            if (!force && Overlay.IsVisible)
            {
                return false;
            }

            OverlayTitle.Content = titleContent;
            OverlayText.Text = textContent;
            // Clears the handlers from earlier calls so the button runs only this call's action.
            OverlayAction.RemoveAllClickEvents();

            if (callback != null)
            {
                // With a callback, the button does not hide the overlay, so the callback has to
                // call HideOverlay itself.
                OverlayAction.Click += (object sender, RoutedEventArgs args) => { callback.Invoke(); };
            }
            else
            {
                OverlayAction.Click += (object sender, RoutedEventArgs args) =>
                {
                    HideOverlay();
                };
            }

            Overlay.Visibility = Visibility.Visible;
            return true;
        }

        public void HideOverlay()
        {
            Overlay.Visibility = Visibility.Hidden;
            // Resets the children's visibility so a later ShowOverlay shows the title, text and
            // button even if a caller hid one of them.
            OverlayTitle.Visibility = Visibility.Visible;
            OverlayText.Visibility = Visibility.Visible;
            OverlayAction.Visibility = Visibility.Visible;
        }
    }
}
