/*
 * Finds a locally installed application through a registry key's default value and a profile
 * folder under the roaming application data directory, then reads a SQLite database from that
 * profile into a tree of folder nodes and bookmark elements. IsAvailable stores the profile path,
 * the database path and the application path as it succeeds. CollectTree calls it first, copies
 * the database to a working copy in the data folder, and ReadFolder walks that copy recursively.
 * Each folder level opens two connections to the copy, one for subfolders and one for entries.
 */
using System.Collections.Generic;
using System.IO;

public sealed class ProfileReader : DataSourceBase
{
    private string localPath;
    private string workingCopyPath = PathProvider.GetDataFolder() + ResourceStrings.GetString(2008556966);

    public ProfileReader()
        : base()
    {
    }

    public override bool IsAvailable()
    {
        // An application path stored earlier returns true at once, so the registry and folder scan
        // are skipped and the paths set on that earlier pass stay in use.
        if (!string.IsNullOrEmpty(this.GetApplicationPath()))
        {
            return true;
        }
        // OpenSubKey returns null when the key is missing, and the method then falls through to
        // false.
        var appPathKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceStrings.GetString(2008556497));
        if (null != appPathKey)
        {
            var appPath = appPathKey.GetValue(string.Empty);
            if (null != appPath && Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + ResourceStrings.GetString(2008556441)))
            {
                DirectoryInfo profilesFolder = new DirectoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + ResourceStrings.GetString(2008556441));
                if (null != profilesFolder)
                {
                    // The first folder in the order GetDirectories returns that contains the
                    // database file is used, and later matches are ignored.
                    DirectoryInfo[] profileFolders = profilesFolder.GetDirectories(ResourceStrings.GetString(2008556666));
                    if (profileFolders.Length > 0)
                    {
                        foreach (DirectoryInfo dir in profileFolders)
                        {
                            if (File.Exists(dir.FullName + ResourceStrings.GetString(2008556650)))
                            {

                                // All three paths are set before returning true, because
                                // CollectTree and ReadFolder read them right after this call.
                                this.SetProfilePath(dir.FullName);
                                this.SetLocalPath(dir.FullName + ResourceStrings.GetString(2008556650));
                                this.SetApplicationPath(appPath.ToString());
                                return true;
                            }
                        }
                    }
                }
            }

        }
        // Returning false leaves any previously stored paths unchanged.
        return false;
    }

    public string GetLocalPath()
    {
        return this.localPath;
    }

    public void SetLocalPath(string path)
    {
        this.localPath = path;
    }

    public override TreeNode CollectTree()
    {
        // Callers get null rather than an empty tree when nothing is found.
        if (!this.IsAvailable())
            return null;
        TreeNode root = new TreeNode();
        root.SetTitle(ResourceStrings.GetString(2008556609));
        // The copy overwrites any earlier working copy, and every query below runs against it
        // rather than the profile's file; a failed copy throws before anything is read.
        File.Copy(this.GetLocalPath(), this.workingCopyPath, true);
        this.ReadFolder(2, root);
        return root;
    }

    /// <summary>
    /// Recursion depth follows folder nesting. Children and Items lists are created only when a row
    /// arrives, so an empty folder keeps both as null.
    /// </summary>
    private void ReadFolder(int parentId, TreeNode node)
    {
        // The id is appended to the query text, so parent id 5 yields the stored text followed by
        // "5".
        string foldersQuery = ResourceStrings.GetString(2008556599) + parentId.ToString();
        string bookmarksQuery = ResourceStrings.GetString(2008556760) + parentId;
        List<int> folderIds = new List<int>();
        // Folder ids are only collected here; recursion waits until both connections are disposed,
        // so at most two connections exist per level while it reads.
        using (var conn = new System.Data.SQLite.SQLiteConnection(ResourceStrings.GetString(2008557028) + workingCopyPath + ResourceStrings.GetString(2008557017)))
        {
            var cmd = new System.Data.SQLite.SQLiteCommand(conn);
            cmd.CommandText = foldersQuery;
            conn.Open();
            var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Column 0 is the folder id and column 1 its title. The order of folderIds matches
                // the order of the children, so index i pairs them below.
                folderIds.Add(reader.GetInt32(0));
                var subfolder = new TreeNode();
                subfolder.SetTitle(reader[1].ToString());
                if (null == node.GetChildren())
                    node.SetChildren(new List<TreeNode>());

                node.GetChildren().Add(subfolder);

            }
            reader.Close();
        }


        using (var conn = new System.Data.SQLite.SQLiteConnection(ResourceStrings.GetString(2008557028) + workingCopyPath + ResourceStrings.GetString(2008557017)))
        {
            var cmd = new System.Data.SQLite.SQLiteCommand(conn);
            cmd.CommandText = bookmarksQuery;
            conn.Open();

            var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Each row gives column 0 as the URL, column 1 as the title and column 2 as the
                // date added, all kept as text, plus the application path found by IsAvailable.
                Element bookmark = new Element();
                bookmark.SetApplicationPath(GetApplicationPath());
                bookmark.SetUrl(reader[0].ToString());
                bookmark.SetTitle(reader[1].ToString());
                bookmark.SetDateAdded(reader[2].ToString());
                if (null == node.GetItems())
                    node.SetItems(new List<Element>());
                node.GetItems().Add(bookmark);
            }

            reader.Close();
        }

        for (int i = 0; i < folderIds.Count; i++)
        {
            // Index i pairs ids with the children added above, which holds because each node's
            // child list starts out empty: rows 7 and 9 give children[0] and children[1], then
            // ReadFolder(7, children[0]) and ReadFolder(9, children[1]).
            this.ReadFolder(folderIds[i], node.GetChildren()[i]);
        }
    }
}
