namespace MiroTro.Module.Settings.Struct
{
    /// <summary>
    /// Keys of the per-user values that SettingStorage.User reads and writes.
    /// </summary>
    public static class SettingUser
    {
        public const string GameShExeVersion = "GameShExeVersion";
        public const string BaseGameBuildVersion = "BaseGameBuildVersion";
    }
}
