namespace Bookmarks.NET.Support
{
    using System.IO;

    /// <summary>
    /// Where the program keeps its files.
    /// </summary>
    public static class Preferences
    {
        /// <summary>
        /// The folder of cached site icons, created when missing. It ends with a separator, so a
        /// file name can be appended directly.
        /// </summary>
        public static string IconCacheDirectory
        {
            get { return Directory.CreateDirectory(Path.Combine(PathProvider.GetAppDataFolder(), "Icons")).FullName + Path.DirectorySeparatorChar; }
        }
    }
}
