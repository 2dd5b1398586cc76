namespace Bookmarks.NET.Windows
{
    /// <summary>
    /// How the About window was opened. Only a splash screen ignores a click.
    /// </summary>
    internal enum AboutMode
    {
        Normal,
        Splash
    }
}
