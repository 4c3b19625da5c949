/*
 * Wraps two settings stores behind static helpers: per-user values in a JSON file next to the
 * executable, and the .NET application settings. The module has the default order 0, so its
 * Initialize creates the JSON store before later modules run. User works only after that, while
 * App and Save work at any time.
 */
using RestSharp;
using MiroTro.Attribute;
using MiroTro.Controls;
using MiroTro.Extensions;
using MiroTro.Interface;
using MiroTro.Module.Settings.Helper;
using MiroTro.Properties;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace MiroTro.Module.Settings
{
    [ModuleName("Settings")]
    [ModuleOrder]
    class SettingStorage : BaseModule, IModule
    {
        /// <summary>
        /// Shared by all callers, and null until Initialize runs.
        /// </summary>
        protected static JsonSettings userSettings;

        public static string User(string key, string value = null, bool remove = false)
        {
            if (!remove)
            {
                if (value != null)
                {
                    // A non-null value is written and saved at once, then read back.
                    userSettings[key] = value;
                    userSettings.Save();
                }

                return userSettings[key];
            }
            // Removal ignores value and always returns null.
            userSettings.RemoveSetting(key);
            userSettings.Save();
            return null;
        }

        public static string App(string key, string value = null)
        {
            // Dotted keys map to setting names, so "url.api" becomes "url_api".
            key = key.Replace('.', '_');
            // Any failure, such as an unknown key, returns null instead of throwing.
            try
            {
                if (value != null)
                {
                    Properties.Settings.Default[key] = value;
                    Properties.Settings.Default.Save();
                }

                return Properties.Settings.Default[key].ToString();
            }
            catch
            {

            }

            return null;
        }

        public static void Save()
        {
            // This check lets a close that happens before the Settings module initialized still
            // save the app settings.
            if (userSettings != null)
            {
                userSettings.Save();
            }
            Properties.Settings.Default.Save();
        }

        public async Task<bool> Initialize(MainWindow window)
        {
            this.mainWindow = window;
            // The file name follows the executable, so Launcher.exe gives Launcher.json in the
            // base directory.
            userSettings = new JsonSettings(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName.Replace(".exe", ".json")));
            return true;
        }
    }
}
