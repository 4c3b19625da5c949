namespace MiroTro.Module
{
    static class Helper
    {
        /// <summary>
        /// The line break of the game's config files.
        /// </summary>
        public const string NewLine = "\r\n";
    }
}
