/*
 * Installs the game and keeps it current. If the game executable is missing, it downloads and
 * extracts a base archive. It then checks a separate executable and a build-info file against
 * version headers from HEAD requests and stores the matched versions in user settings. Downloads
 * run asynchronously through WebClient events that resume the chain and enable Play when done.
 * After the first check, a one-minute timer repeats the build-info check, and a newer build raises
 * an overlay whose action kills the game and forces the update. Each check also merges the patch
 * config and tests the data folder size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using RestSharp;
using MiroTro.Attribute;
using MiroTro.Extensions;
using MiroTro.Interface;
using MiroTro.Module.AddOns;
using MiroTro.Module.AddOns.Service;
using MiroTro.Module.Settings;
using MiroTro.Module.Settings.Struct;

namespace MiroTro.Module.GameUpdate
{
    [ModuleName("GameUpdate"), ModuleOrder(5)]
    class GameUpdate : BaseModule, IModule
    {
        /// <summary>
        /// The game install folder sits under the application directory; gameShPath is a subfolder
        /// of it named by the BaseGameName app setting and is created in Initialize if missing.
        /// </summary>
        private string gamePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Loca.GGamePath);
        private string gameShPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Loca.GGamePath, SettingStorage.App(SettingApp.BaseGameName));

        // Strings
        private const string GameProcessName = "Zaldevel";
        private const string BaseGameName = "BaseGame.zip";
        private const string UpdateFaildText = "Die Verbindung zum Update-Server konnte nicht hergestellt werden.";
        private const string DelayedPlayStartText = "Der Spielstart könnte sich verzögern, da noch benötigte Spieldaten heruntergeladen werden müssen.";
        private const string DelayedPlayStartAfterUpdateText = "Ein Update wurde eingespielt, der Spielstart könnte sich verzögern.";
        private const string OverlayTitle = "Update verfügbar!";
        private const string OverlayText = "Eine neue Zaldevel Version ist verfügbar. Klicke auf \"Weiter\" um das Spiel zu aktulaliseren, dabei wird das Spiel beendet.";

        // Const
        private const long OkGameSizeMB = 3072; // size equals 3GB
        private const string PlayableText = "Es werden während dem spielen Spieldaten heruntergeladen. Dies könnte die Spiel Performance beeinflussen.";

        // Objects
        private RestClient client = new RestClient(SettingStorage.App(SettingApp.BaseGameUrl));
        /// <summary>
        /// System.Timers.Timer ticks on a thread-pool thread, so its handler invokes the
        /// dispatcher; the timer stays off until the first DefaultChecks.
        /// </summary>
        private System.Timers.Timer checkForPatchInterval = new System.Timers.Timer() { Enabled = false, Interval = TimeSpan.FromMinutes(1).TotalMilliseconds};
        public async Task<bool> Initialize(MainWindow window)
        {
            mainWindow = window;
            // Only certificates with no SSL policy errors are accepted.
            client.RemoteCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) =>
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            };

            if (!Directory.Exists(gameShPath))
            {
                Directory.CreateDirectory(gameShPath);
            }

            // Check reads and sets window controls, so it runs through the window's dispatcher.
            await mainWindow.Dispatcher.Invoke(async () =>
            {
                await Check();
            });
            return true;
        }

        private async Task<bool> Check()
        {
            // If the install is missing, CheckExecutable is not called here but from
            // InstallCompleted after extraction; Play is enabled here only when both are already
            // current, and otherwise the download callbacks enable it.
            if (CheckInstall() && CheckExecutable())
            {
                DefaultChecks();
                mainWindow.Play.IsEnabled = true;
            }
            return true;
        }

        private void StartCheckForPatchInterval()
        {
            // Removing the handler before adding it keeps it subscribed once, even if this method
            // runs repeatedly.
            checkForPatchInterval.Elapsed -= CheckForPatchInterval_Elapsed;
            checkForPatchInterval.Elapsed += CheckForPatchInterval_Elapsed;
            checkForPatchInterval.Start();
        }

        private void CheckForPatchInterval_Elapsed(object sender, ElapsedEventArgs e)
        {
            mainWindow.Dispatcher.Invoke(() =>
            {
                // Timer ticks pass true, so a newer build only raises the overlay instead of being
                // downloaded.
                UpdateBuildInfo(true);
            });
        }

        private void DefaultChecks(bool forceUpdate = false)
        {
            // Normal checks notify the user of a newer build; forced ones (after an install or
            // update, or from the overlay action) download it directly.
            UpdateBuildInfo(!forceUpdate);
            UpdateGameConfig();
            CheckDataFolder();

            // The Enabled test avoids restarting a running timer; after NotifyUser stops it, the
            // next DefaultChecks starts it again.
            if (!checkForPatchInterval.Enabled)
            {
                StartCheckForPatchInterval();
            }
        }

        private bool CheckInstall()
        {
            // A missing game executable triggers the base-archive download and returns false;
            // InstallCompleted continues the chain when the download finishes.
            if (!File.Exists(Path.Combine(gamePath, Loca.GGameExe)))
            {
                using (WebClient wc = new WebClient())
                {
                    mainWindow.FooterLine.Visibility = Visibility.Hidden;
                    mainWindow.ProgressText.Visibility = Visibility.Visible;
                    mainWindow.Progress.Visibility = Visibility.Visible;
                    mainWindow.Progress.Value = 0;

                    wc.DownloadFileCompleted += InstallCompleted;
                    wc.DownloadProgressChanged += InstallUpdateProgressChanged;

                    // The archive is saved beside the application, not in the game folder, and is
                    // deleted after extraction.
                    wc.DownloadFileAsync(new Uri(SettingStorage.App(SettingApp.BaseGameUrl) + Loca.GBaseGameFileName), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Loca.GBaseGameFileName));
                }

                return false;
            }

            return true;
        }

        private void InstallUpdateProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Shared by both downloads: the bar shows the percent, and the text shows received and
            // total bytes through SizeSuffix(1).
            mainWindow.Progress.Value = e.ProgressPercentage;
            mainWindow.ProgressText.Content = String.Format(Loca.GBaseGameDonwload, e.BytesReceived.SizeSuffix(1), e.TotalBytesToReceive.SizeSuffix(1));
        }

        private void InstallCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A failed download only shows a warning; the progress bar stays visible and Play
            // stays disabled.
            if (e.Error != null)
            {
                mainWindow.ShowProgressWarining(Loca.GUpdateFailed);
                return;
            }

            if (!e.Cancelled)
            {
                mainWindow.ShowProgressWarining(Loca.GExtractinMessage);
                // Extracts into gamePath and then removes the archive; the executable check that
                // follows may start its own download instead of enabling Play.
                ZipFile.ExtractToDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Loca.GBaseGameFileName), gamePath);
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Loca.GBaseGameFileName));

                if (CheckExecutable())
                {
                    mainWindow.FooterLine.Visibility = Visibility.Visible;
                    mainWindow.Progress.Visibility = Visibility.Hidden;
                    mainWindow.ProgressText.Visibility = Visibility.Hidden;
                    mainWindow.ProgressText.Content = Loca.GPlayDelayText;

                    DefaultChecks(true);
                    mainWindow.Play.IsEnabled = true;
                }
            }
        }

        private bool CheckExecutable()
        {
            string exeName = Loca.GGameShExe;
            string downloadURL = Loca.GGameURl;

            string filePath = Path.Combine(gameShPath, exeName);
            var request = new RestRequest(exeName);

            if (File.Exists(filePath))
            {
                // A HEAD request compares the server's version header, with surrounding double
                // quotes trimmed (a quoted 7 becomes 7), to the stored GameShExeVersion; a match
                // returns true without downloading.
                var response = client.Head(request);

                // A non-OK HEAD response shows a warning and returns false without downloading, so
                // Play stays disabled.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    mainWindow.ShowProgressWarining(Loca.GUpdateFailed);
                    return false;
                }

                Parameter p = response.Headers.FirstOrDefault(h => h.Name.Equals(Loca.GBaseGameHeaderKey, StringComparison.OrdinalIgnoreCase));
                if (p != null && p.Value.ToString().Trim('\"') == SettingStorage.User(SettingUser.GameShExeVersion, null, false))
                {
                    return true;
                }
            }

            // Reached when the file is missing, the header is absent or the versions differ;
            // running game processes are killed before the file is replaced.
            KillGame();

            using (WebClient wc = new WebClient())
            {
                mainWindow.FooterLine.Visibility = Visibility.Hidden;
                mainWindow.ProgressText.Visibility = Visibility.Visible;
                mainWindow.Progress.Visibility = Visibility.Visible;
                mainWindow.Progress.Value = 0;

                wc.DownloadFileCompleted += UpdateExecutableCompleted;
                wc.DownloadProgressChanged += InstallUpdateProgressChanged;

                // Downloads straight over filePath; UpdateExecutableCompleted stores the new
                // version and finishes the update.
                wc.DownloadFileAsync(new Uri(SettingStorage.App(SettingApp.BaseGameUrl) + downloadURL), filePath);
            }

            return false;
        }

        private void UpdateExecutableCompleted(object sender, AsyncCompletedEventArgs e)
        {
            WebClient webClient = (WebClient)sender;
            if (e.Error != null)
            {
                mainWindow.ShowProgressWarining(Loca.GUpdateFailed);
                return;
            }

            // A cancelled download, or one without response headers, leaves the UI in its progress
            // state.
            if (!e.Cancelled && webClient.ResponseHeaders != null)
            {
                string[] versions = webClient.ResponseHeaders.GetValues(Loca.GBaseGameHeaderKey);
                if (versions != null)
                {
                    // Only the first value of the version header is stored, with quotes trimmed;
                    // without the header, the stored version is left unchanged.
                    SettingStorage.User(SettingUser.GameShExeVersion, versions.First().Trim('\"'), false);
                }

                DefaultChecks(true);
                UpdateRemoveCache();
                mainWindow.ShowProgressWarining(Loca.GPlayUpdatedMessage);
                mainWindow.Play.IsEnabled = true;

                mainWindow.FooterLine.Visibility = Visibility.Visible;
                mainWindow.Progress.Visibility = Visibility.Hidden;
                mainWindow.ProgressText.Visibility = Visibility.Hidden;
                mainWindow.ProgressText.Content = Loca.GPlayDelayText;
            }
        }

        private bool UpdateBuildInfo(bool notifyUser = false)
        {
            string buildFile = Loca.GBuildInfoFileName;
            string buildFilePath = Path.Combine(gamePath, buildFile);
            var request = new RestRequest(buildFile);

            // Applies the same HEAD version test as CheckExecutable, against the stored
            // BaseGameBuildVersion; a missing local file skips the test and goes straight to the
            // GET.
            if (File.Exists(buildFilePath))
            {
                var response = client.Head(request);
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    mainWindow.ShowProgressWarining(Loca.GUpdateFailed);
                    return false;
                }

                Parameter p = response.Headers.FirstOrDefault(h => h.Name.Equals(Loca.GBaseGameHeaderKey, StringComparison.OrdinalIgnoreCase));
                if (p != null && p.Value.ToString().Trim('\"') == SettingStorage.User(SettingUser.BaseGameBuildVersion, null, false))
                {
                    return true;
                }
            }

            // The full GET runs even when only notifying, but its content is discarded in that
            // case, and a failed GET returns false without a warning.
            var buildInfo = client.Get(request);
            if (buildInfo.StatusCode != HttpStatusCode.OK)
            {
                return false;
            }

            if (notifyUser)
            {
                NotifyUser();
                return false;
            }

            var headerVersion = buildInfo.Headers.FirstOrDefault(h => h.Name.Equals(Loca.GBaseGameHeaderKey, StringComparison.OrdinalIgnoreCase));
            // The build file is written before the version is stored; without a version header,
            // the old stored version remains.
            File.WriteAllText(buildFilePath, buildInfo.Content);

            if (headerVersion != null)
            {
                SettingStorage.User(SettingUser.BaseGameBuildVersion, headerVersion.Value.ToString().Trim('\"'), false);
            }

            UpdateRemoveCache();
            mainWindow.ShowProgressWarining(Loca.GPlayUpdatedMessage);

            return true;
        }

        private void UpdateRemoveCache()
        {
            // Remove the "Scripts" folder, to make sure the game loads the updated scripts
            string scriptFolder = Path.Combine(gameShPath, "Scripts");
            if (Directory.Exists(scriptFolder))
            {
                Directory.Delete(scriptFolder, true);
            }

            // Remove the book manifest, to make sure the game is loading the patch book
            string bookManifest = Path.Combine(gameShPath, "Config", "BookManifest.dat");
            if (File.Exists(bookManifest))
            {
                File.Delete(bookManifest);
            }
        }

        private void UpdateGameConfig()
        {
            string configFolder = Path.Combine(gameShPath, "Config");
            if (!Directory.Exists(configFolder))
            {
                Directory.CreateDirectory(configFolder);
            }

            string configFilePath = Path.Combine(configFolder, "Patches");
            if (!File.Exists(configFilePath))
            {
                // A missing Patches file is created from the BaseGamePatches app setting as is.
                File.WriteAllText(configFilePath, SettingStorage.App(SettingApp.BaseGamePatches));
            }
            else
            {

                // A line with fewer than two words, or a key repeated within one source, throws
                // here; the catch then overwrites the file with the app defaults.
                try
                {
                    // Each line is keyed by its second space-separated word and stored trimmed,
                    // e.g. "p A 1" has key A.
                    Dictionary<string, string> configPatches = SettingStorage.App(SettingApp.BaseGamePatches).Trim().Split('\n').ToDictionary(c => c.Split(' ')[1], c => c.Trim());
                    Dictionary<string, string> currentConfigPatches = File.ReadAllText(configFilePath).Trim().Split('\n').ToDictionary(c => c.Split(' ')[1], c => c.Trim());

                    // The app defaults come first, so GroupBy plus First keeps the app line for a
                    // key found in both sources, while lines only in the local file survive; e.g.
                    // app "p A 1", "p B 2" and local "p B 9", "p C 3" yield "p A 1", "p B 2", "p C
                    // 3".
                    IEnumerable<KeyValuePair<string, string>> items = new List<Dictionary<string, string>>() { configPatches, currentConfigPatches }.SelectMany(dict => dict);
                    currentConfigPatches = items.GroupBy(d => d.Key).ToDictionary(x => x.Key, y => y.First().Value);

                    File.WriteAllText(configFilePath, String.Join(Helper.NewLine, currentConfigPatches.Values));
                }
                catch(Exception)
                {
                    // just to make sure
                    File.WriteAllText(configFilePath, SettingStorage.App(SettingApp.BaseGamePatches));
                }
            }
        }

        /// <summary>
        /// This method is async void, so callers do not wait for it; the recursive file-size sum
        /// runs on a worker thread.
        /// </summary>
        private async void CheckDataFolder()
        {
            string searchFolder = Path.Combine(gamePath, Loca.GDataFolder);
            if (!Directory.Exists(searchFolder))
            {
                // A missing data folder shows the extracting message and skips the size test.
                mainWindow.ShowProgressWarining(Loca.GExtractinMessage);
                return;
            }

            DirectoryInfo dirInfo = new DirectoryInfo(searchFolder);
            long bytes = await Task.Run(() =>
            {
                return dirInfo.EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Length);
            });

            // Integer division truncates to whole MB: 3,221,225,471 bytes gives 3071 MB, which is
            // under the limit, so the download warning shows.
            if (bytes / 1024/ 1024 < OkGameSizeMB)
            {
                mainWindow.ShowProgressWarining(Loca.GPLayDownload);
            }
        }

        private void NotifyUser()
        {
            // Stopping the timer keeps further ticks from reopening the overlay while it is shown;
            // ClonseGameAndUpdate restarts it.
            checkForPatchInterval.Stop();
            mainWindow.ShowOverlay(OverlayTitle, OverlayText, ClonseGameAndUpdate, true);
            mainWindow.WindowState = WindowState.Normal;
            mainWindow.BringIntoView();
        }

        private void ClonseGameAndUpdate()
        {
            // Kills the game, then forces the checks so the new build info is written without
            // another prompt.
            KillGame();
            DefaultChecks(true);
            mainWindow.HideOverlay();
            checkForPatchInterval.Start();
        }

        private void KillGame()
        {
            // Kills every process with the GameProcessName name, including ones not started by
            // this launcher.
            foreach (Process process in Process.GetProcessesByName(GameProcessName))
            {
                process.Kill();
            }
        }
    }
}
