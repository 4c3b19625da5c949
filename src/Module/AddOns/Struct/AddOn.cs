/*
 * Holds one add-on's data; the list view hides entries with required set and sorts the rest by
 * comparing localVersion with version.
 */
using System.Collections.Generic;

namespace MiroTro.Module.AddOns.Struct
{
    public class AddOn
    {
        public string key { get; set; }
        public string name { get; set; }
        public string author { get; set; }
        public string note { get; set; }
        public string version { get; set; }
        public string category { get; set; }
        public bool required { get; set; }
        public List<string> folder { get; set; }
        public int filesize { get; set; }
        public bool installed { get; set; }
        public bool uptodate { get; set; }
        /// <summary>
        /// An empty value sorts the add-on after the installed ones.
        /// </summary>
        public string localVersion { get; set; }
    }
}
