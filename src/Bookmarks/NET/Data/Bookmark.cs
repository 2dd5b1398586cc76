/*
 * Wraps a collected Element as bookmark data, copying its title, address and opening program, and
 * gives the title and address back under display names.
 */
namespace Bookmarks.NET.Data
{
    using Bookmarks.NET.Model;

    /// <summary>
    /// A bookmark read from a browser profile.
    /// </summary>
    public class Bookmark : BookmarkModel
    {
        public Bookmark(Element element)
        {
            Description = element.GetTitle();
            Url = element.GetUrl();
            ExecutablePath = element.GetApplicationPath();
        }

        public string FullName
        {
            get { return Description; }
        }

        public string URI
        {
            get { return Url; }
        }
    }
}
