namespace Bookmarks.NET.Data
{
    using System.Collections.Generic;

    /// <summary>
    /// A bookmark folder built from the tree that a data source collects. Folders and Bookmarks
    /// stay null when the tree gave none.
    /// </summary>
    public class Folder
    {
        public Folder(TreeNode node)
        {
            FolderName = node.GetTitle();
            if (node.GetChildren() != null)
                Folders = node.GetChildren().ConvertAll(child => new Folder(child));
            if (node.GetItems() != null)
                Bookmarks = node.GetItems().ConvertAll(item => new Bookmark(item));
        }

        public string FolderName { get; private set; }

        public List<Folder> Folders { get; private set; }

        public List<Bookmark> Bookmarks { get; private set; }
    }
}
