/*
 * Keeps a list of add-ons published by the configured remote server and mirrors their install
 * state on disk under AddOnDir. The lazily created Instance creates that folder and fetches
 * Server/AddOns/index.json into the static addOnListCache. HydrateAddonList then marks each entry
 * installed and up to date from the local folders and .mod files. The query methods read the cache
 * without refreshing it, so GetAddOns must run again before they reflect a Download or Delete.
 * Download extracts a fetched zip into AddOnDir, Delete removes an add-on's folders, and both
 * confine their file work to AddOnDir through IsInsideAddOnDir.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using RestSharp;
using MiroTro.Module.AddOns.Struct;
using System.Text.RegularExpressions;
using MiroTro.Module.Settings;
using System.Web.Script.Serialization;

using System.Windows.Controls;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows;
using ICSharpCode.SharpZipLib.Core;

namespace MiroTro.Module.AddOns.Service
{
    public class AddOnApi
    {

        /// <summary>
        /// Resolves to base directory/AddOns/remote host/Server/AddOns, so each remote keeps its
        /// own add-on tree. The path is computed once, when the class is first used.
        /// </summary>
        public static string AddOnDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddOns", new Uri(SettingStorage.App("defaultRemote")).Host, "Server", "AddOns");
        /// <summary>
        /// Keyed by add-on key. RefreshAddOns replaces it wholesale, and GetAddOns rehydrates it in
        /// place.
        /// </summary>
        private static Dictionary<string, AddOn> addOnListCache = new Dictionary<string, AddOn>();

        private static AddOnApi instance;
        public static AddOnApi Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AddOnApi();
                    // Initialize runs before the instance is returned, so the folder exists and
                    // the cache is filled before any caller uses it.
                    instance.Initialize();
                }

                return instance;
            }
        }

        private RestClient client = new RestClient(SettingStorage.App("defaultRemote"));

        private AddOnApi()
        {
        }

        private void Initialize()
        {
		    if (!Directory.Exists(AddOnDir)) {
			    Directory.CreateDirectory(AddOnDir);
		    }
		    this.RefreshAddOns();
        }

        public Dictionary<string, AddOn> GetAddOns(bool forceRefresh = false)
        {
            if (forceRefresh) {
			    this.RefreshAddOns();
		    }
		    else {
			    // Without a refresh, only the local install state is recomputed; the server's
			    // version data stays as last fetched.
			    addOnListCache = this.HydrateAddonList(addOnListCache);
		    }
		    return addOnListCache;
        }

        public List<string> CheckRequiredAddons()
        {
            List<string> items = new List<string>();
		    // Collects the keys of required add-ons that are missing or not up to date, as set by
		    // the last hydration.
		    foreach (KeyValuePair<string, AddOn> entry in addOnListCache)
		    {
			    if (entry.Value.required)
                {
                    if (!entry.Value.installed || !entry.Value.uptodate)
				    {
					    items.Add(entry.Key);
				    }
			    }
		    }
		    return items;
        }

        public async void Download(AddOn addOn, MainWindow mainWindow, ProgressBar progressBar = null, Action callback = null)
        {
            // The bar first shows download percentage on a 0 to 100 scale. During extraction it is
            // rescaled to the number of zip entries.
            if (progressBar != null) {
                progressBar.Minimum = 0;
                progressBar.Maximum = 100;
                progressBar.Visibility = Visibility.Visible;
            }
            using (var client = new WebClient())
            {
                string downloadPath = Path.Combine(AddOnDir, addOn.key + ".zip");
                client.DownloadFileAsync(new Uri(string.Format("{0}/{1}.zip", SettingStorage.App("defaultRemote"), addOn.key)), downloadPath);
                if (progressBar != null) {
                    client.DownloadProgressChanged += (sender, e) =>{
						if (!progressBar.IsVisible) {
							progressBar.Visibility = Visibility.Visible;
							progressBar.Maximum = 100;
						}
						progressBar.Value = e.ProgressPercentage;
					};
                }
                client.DownloadFileCompleted += (sender, e) =>{
                    // A failed download hides the bar, reports the error and returns before
                    // extraction, so the callback does not run.
                    if (e.Error != null) {
                        if (progressBar != null) {
                            progressBar.Visibility = Visibility.Hidden;
                        }
                        mainWindow.ShowOverlay("Error", String.Format("Unable to download/update {0}.\r\n{1}", addOn.name, e.Error.Message));
                        return;
                    }
                    ZipFile zip = new ZipFile(downloadPath);
					double val = 0;
					if (progressBar != null) {
						// Example: a zip with 20 entries sets Maximum to 20, and the value
						// advances by one per entry, directories included.
						progressBar.Maximum = zip.Count;
						progressBar.Value = 0;
					}
					foreach(ZipEntry f in zip){
						if (progressBar != null) {
							if (!progressBar.IsVisible) {
								progressBar.Visibility = Visibility.Visible;
								progressBar.Maximum = zip.Count;
							}
							progressBar.Value = val++;
						}
						if (f.IsFile){ // Entry is a file
							string filePath = f.Name;
							byte[] buffer = new byte[4096]; // Data chunk to write

							string localPath = Path.Combine(AddOnDir, filePath);
							// Entries whose resolved path leaves AddOnDir, such as names
							// containing ../ segments, are skipped rather than written.
							if (!IsInsideAddOnDir(localPath)) {
								continue;
							}

							Stream zipStream = zip.GetInputStream(f);
							string directoryPath = Path.GetDirectoryName(localPath);
                            // Creates any missing parent folders the entry needs before its file
                            // is written.
                            if (directoryPath.Length > 0)
                            {
                                Directory.CreateDirectory(directoryPath);
                            }

                            try {
								using (FileStream streamWriter = File.Create(localPath))
								{
									StreamUtils.Copy(zipStream, streamWriter, buffer);
								}
							}catch (Exception ee){
								mainWindow.ShowOverlay("Error", String.Format("Unable to download/update {0}.\r\n{1}", addOn.name, ee.Message));
							}
						}
					}
					zip.Close();

                    // The downloaded zip is removed after extraction, leaving only the extracted
                    // files.
                    File.Delete(downloadPath);
                    if (progressBar != null) {
                        progressBar.Visibility = Visibility.Hidden;
                    }
                    if (callback != null) {
                        callback();
                    }
                };
            }
        }

        public void Delete(AddOn addOn, MainWindow mainWindow, Action callback = null)
        {
			// Each listed folder under AddOnDir is emptied and then removed. The first exception
			// ends the loop, is reported, and skips the callback, so folders deleted before it
			// stay deleted.
			try{
				foreach(string p in addOn.folder){
					string folder = Path.Combine(AddOnDir, p);
					// Folders that resolve outside AddOnDir or no longer exist are skipped without
					// a message.
					if (IsInsideAddOnDir(folder) && Directory.Exists(folder))
					{
						DirectoryInfo directory = new DirectoryInfo(folder);

						foreach (FileInfo file in directory.EnumerateFiles())
						{
							file.Delete();
						}
						foreach (DirectoryInfo subDirectory in directory.EnumerateDirectories())
						{
							subDirectory.Delete(true);
						}
						directory.Delete();
					}
				}
				if (callback != null) {
					callback();
				}
			}catch (Exception e){
				mainWindow.ShowOverlay("Error", String.Format("Unable to delete {0}.\r\n{1}", addOn.name, e.Message));
			}
        }

        private static bool IsInsideAddOnDir(string path)
        {
            // GetFullPath resolves .. segments, and the trailing separator keeps a sibling such as
            // AddOnsOld from passing the prefix test. The comparison ignores case.
            string basePath = Path.GetFullPath(AddOnDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        private void RefreshAddOns()
        {
            var request = new RestRequest("Server/AddOns/index.json");
            IRestResponse response = client.Get(request);
            // Any non-OK response leaves the existing cache untouched, so a failed fetch at
            // startup leaves the cache empty.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return;
            }
            JavaScriptSerializer oJS = new JavaScriptSerializer();
            // The JSON object is read as a map from each add-on key to its fields.
            Dictionary<string, AddOn> addOns = oJS.Deserialize<Dictionary<string, AddOn>>(response.Content);

            // Handle local addon states
            addOnListCache = this.HydrateAddonList(addOns);
        }

        private Dictionary<string, AddOn> HydrateAddonList(Dictionary<string, AddOn> addOns)
        {
            foreach (KeyValuePair<string, AddOn> addOn in addOns) {
			    // An add-on counts as installed only if every listed folder exists; the first
			    // missing folder clears localVersion and stops the check. With an empty folder
			    // list, installed keeps its previous value.
			    foreach (string folder in addOn.Value.folder) {
				    if (Directory.Exists(Path.Combine(AddOnDir, folder))) {
					    addOn.Value.installed = true;
				    }else{
					    addOn.Value.installed = false;
                        addOn.Value.localVersion = null;
					    break;
				    }
			    }
                if (addOn.Value.installed) {
				    try {
						// Reads key/key.mod and keeps the last Version match. For example,
						// Version: 1.2.3 sets localVersion to 1.2.3, which must equal the server
						// version string exactly to count as up to date.
						Regex rx = new Regex(@"(Version):.*?([0-9]*\.[0-9]*\.[0-9]*)", RegexOptions.IgnoreCase);
						foreach (Match m in rx.Matches(File.ReadAllText(Path.Combine(AddOnDir, addOn.Key, addOn.Key + ".mod")))) {
							if (m.Groups[1].Value.Equals("Version", StringComparison.OrdinalIgnoreCase)){
								addOn.Value.localVersion = m.Groups[2].Value;
							}
						}
						addOn.Value.uptodate = addOn.Value.version == addOn.Value.localVersion;
					}catch (Exception) {
						addOn.Value.uptodate = false;
					}
                }else{
                    addOn.Value.uptodate = false;
                }
            }
            return addOns;
        }

        public List<AddOn> GetOutdatedAddOns()
        {
            List<AddOn> items = new List<AddOn>();
			foreach (KeyValuePair<string, AddOn> entry in addOnListCache)
			{
				// Only optional add-ons with a known local version count as outdated; uninstalled
				// ones, whose localVersion was cleared, are excluded.
				if (!entry.Value.required && !String.IsNullOrEmpty(entry.Value.localVersion) && entry.Value.version != entry.Value.localVersion)
				{
					items.Add(entry.Value);
				}
			}
			return items;
        }

        public List<AddOn> GetRequiredAddOns()
        {
            List<AddOn> items = new List<AddOn>();
			foreach (KeyValuePair<string, AddOn> entry in addOnListCache)
			{
				if (entry.Value.required)
                {
                    // Unlike CheckRequiredAddons, this returns the entries themselves and compares
                    // the version strings directly instead of reading uptodate.
                    if (!entry.Value.installed || entry.Value.version != entry.Value.localVersion)
					{
						items.Add(entry.Value);
					}
				}
			}
			return items;
        }
    }
}
