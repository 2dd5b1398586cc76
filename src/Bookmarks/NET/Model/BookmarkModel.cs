namespace Bookmarks.NET.Model
{
    /// <summary>
    /// The data of one bookmark: its description, address, the program that opens it and the
    /// address of its site's icon.
    /// </summary>
    public class BookmarkModel
    {
        public string Description { get; set; }

        public string Url { get; set; }

        public string ExecutablePath { get; set; }

        public string FaviconUri { get; set; }
    }
}
