namespace MiroTro.Module.Settings.Struct
{
    /// <summary>
    /// Names of the application settings that SettingStorage.App reads.
    /// </summary>
    public static class SettingApp
    {
        /// <summary>
        /// The game's subfolder inside the game directory, which holds the patch file.
        /// </summary>
        public const string BaseGameName = "gameDir";
        public const string BaseGameUrl = "url_patch";
        /// <summary>
        /// The "SET name value" lines written to the game's Config/Patches file.
        /// </summary>
        public const string BaseGamePatches = "config_shconf";
    }
}
