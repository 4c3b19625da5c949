/*
 * Required self-update module that runs first at order 1. It checks for administrator rights,
 * makes sure a current updater executable is present, and compares the launcher's server ETag with
 * the stored `LauncherVersion`. When the versions differ or the ETag is missing, it starts the
 * updater and closes the main window. `Initialize` returns true only when the launcher is current.
 * The checks must run in this order, because `CheckUpdateExecutable` sets `SelfUpdaterPath` before
 * `Check` starts that file.
 */
using Newtonsoft.Json;
using RestSharp;
using MiroTro.Attribute;
using MiroTro.Controls;
using MiroTro.Extensions;
using MiroTro.Interface;
using MiroTro.Module.Settings;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;

namespace MiroTro.Module.SelfUpdate
{
    [ModuleOrder(1), ModuleName("SelfUpdate"), ModuleRequiered(true)]
    class SelfUpdate : BaseModule, IModule
    {
        #region Module Initialize
        RestClient client = new RestClient(SettingStorage.App(nameof(Properties.Settings.url_launcher)));
        private const string UpdateFailedText = "Die Verbindung zum Launcher-Server konnte nicht hergestellt werden.";

        /// <summary>
        /// `Dispatcher.Invoke` returns the task of the async lambda. Awaiting it ensures `success`
        /// is assigned before it is returned.
        /// </summary>
        public async Task<bool> Initialize(MainWindow window)
        {
            bool success = false;
            mainWindow = window;
            await mainWindow.Dispatcher.Invoke(async () =>
            {
                success =  await Check();
            });

            return success;
        }
        #endregion

        #region Self Updater
        private async Task<bool> Check()
        {
            if (CheckAdminRights() == false)
            {
                return false;
            }

            if ( CheckUpdateExecutable() == false)
            {
                return false;
            }

            // Uses the process name without ".exe" as the server resource. For example,
            // "Launcher.exe" becomes "Launcher".
            var name = AppDomain.CurrentDomain.FriendlyName.Replace(".exe", "");

            var headResponse = client.Head(new RestRequest(name));
            if (headResponse.StatusCode != HttpStatusCode.OK)
            {
                mainWindow.ShowProgressWarining(UpdateFailedText);
                return false;
            }

            var newestLauncherHeader = headResponse.Headers.FirstOrDefault(h => h.Name.Equals("Etag", StringComparison.OrdinalIgnoreCase));
            // Server ETags are quoted, so the quotes are trimmed before comparing. A missing ETag
            // never matches and leads to an update.
            if (newestLauncherHeader != null && newestLauncherHeader.Value.ToString().Trim('"') == SettingStorage.User("LauncherVersion"))
            {
                return true;
            }

            // Hands over to the updater and closes the window; returning false marks the module as
            // failed.
            Process.Start(SelfUpdaterPath);
            mainWindow.OnClosing(null,null);
            return false;
        }
        #endregion

        /// <summary>
        /// Set by `CheckUpdateExecutable` and read by `Check` when starting the updater.
        /// </summary>
        string SelfUpdaterPath;
        private bool CheckUpdateExecutable()
        {
            var updateExeName = "MiroTro.Updater";
            SelfUpdaterPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, updateExeName + ".exe");
            var request = new RestRequest(updateExeName);
            
            // An existing updater is only checked with a HEAD request. A missing file skips
            // straight to the download below.
            if ( File.Exists(SelfUpdaterPath))
            {
                var updaterHeadResponse = client.Head(request);
                if (updaterHeadResponse.StatusCode != HttpStatusCode.OK)
                {
                    mainWindow.ShowProgressWarining(UpdateFailedText);
                    return false;
                }

                var newestUpdaterHeader = updaterHeadResponse.Headers.FirstOrDefault(h => h.Name.Equals("Etag", StringComparison.OrdinalIgnoreCase));
                if (newestUpdaterHeader != null && newestUpdaterHeader.Value.ToString().Trim('"') == SettingStorage.User("UpdaterVersion"))
                {
                    return true;
                }
            }

            // Reached when the file is missing, when its ETag differs from `UpdaterVersion`, or
            // when the server sends none.
            var getResponse = client.Get(request);
            if (getResponse.StatusCode != HttpStatusCode.OK)
            {
                mainWindow.ShowProgressWarining(UpdateFailedText);
                return false;
            }

            var newestUpdaterGetHeader = getResponse.Headers.FirstOrDefault(h => h.Name.Equals("Etag", StringComparison.OrdinalIgnoreCase));
            // Overwrites any existing updater with the downloaded bytes.
            File.WriteAllBytes(SelfUpdaterPath, getResponse.RawBytes);

            // Stores the version only when an ETag came back. Without one, the HEAD check never
            // matches and the updater is downloaded again on each start.
            if ( newestUpdaterGetHeader != null)
            {
                SettingStorage.User("UpdaterVersion", newestUpdaterGetHeader.Value.ToString().Trim('"'));
            }

            return true;
        }

        /// <summary>
        /// Without administrator rights it shows a warning and closes the main window, so no update
        /// check or download happens.
        /// </summary>
        private bool CheckAdminRights()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                if (principal.IsInRole(WindowsBuiltInRole.Administrator) == false)
                {
                    MessageBox.Show("Sie besitzen keine Administratoren Rechte um ein Client Update zuzulassen. \nBitte starten Sie den Launcher als Administrator", mainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    mainWindow.OnClosing(null, null);
                    return false;
                }
            }
            return true;
        }
    }
}
