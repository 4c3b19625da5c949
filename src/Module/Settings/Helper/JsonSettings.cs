/*
 * The per-user settings store: string values by key in a JSON file. The file is read when the
 * store is created and written only by Save.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace MiroTro.Module.Settings.Helper
{
    public class JsonSettings
    {
        private readonly string filePath;
        private Dictionary<string, string> settings = new Dictionary<string, string>();

        public JsonSettings(string filePath)
        {
            this.filePath = filePath;

            if (File.Exists(filePath))
            {
                settings = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(filePath));
            }
        }

        /// <summary>
        /// A key that was never set reads null.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value;
                return settings.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                settings[key] = value;
            }
        }

        public void RemoveSetting(string key)
        {
            settings.Remove(key);
        }

        public void Save()
        {
            File.WriteAllText(filePath, JsonConvert.SerializeObject(settings, Formatting.Indented));
        }
    }
}
