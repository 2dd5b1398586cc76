using System.Collections.Generic;
using System.IO;

/// <summary>
/// Finds the browser profile and builds a bookmark tree from a copy of its database.
/// </summary>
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
        // A path that is already set skips the registry and folder scan.
        if (!string.IsNullOrEmpty(this.GetApplicationPath()))
        {
            return true;
        }
        var regKey1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceStrings.GetString(2008556497));
        if (null != regKey1)
        {
            // The key's default value becomes the application path.
            var regValue1 = regKey1.GetValue(string.Empty);
            if (null != regValue1 && Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + ResourceStrings.GetString(2008556441)))
            {
                DirectoryInfo dir1 = new DirectoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + ResourceStrings.GetString(2008556441));
                if (null != dir1)
                {
                    DirectoryInfo[] opers = dir1.GetDirectories(ResourceStrings.GetString(2008556666));
                    if (opers.Length > 0)
                    {
                        // The first matching folder that holds the database file wins, and later
                        // ones are ignored.
                        foreach (DirectoryInfo dir in opers)
                        {
                            if (File.Exists(dir.FullName + ResourceStrings.GetString(2008556650)))
                            {

                                this.SetProfilePath(dir.FullName);
                                this.SetLocalPath(dir.FullName + ResourceStrings.GetString(2008556650));
                                this.SetApplicationPath(regValue1.ToString());
                                return true;
                            }
                        }
                    }
                }
            }

        }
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
        if (!this.IsAvailable())
            return null;
        TreeNode preEntry = new TreeNode();
        preEntry.SetTitle(ResourceStrings.GetString(2008556609));
        // Queries run on a copy, leaving the profile's file untouched. Overwrite replaces the copy
        // from an earlier call.
        File.Copy(this.GetLocalPath(), this.workingCopyPath, true);
        // Reading starts at parent id 2. The root node only gets a title, and its contents come
        // from the database.
        this.ReadFolder(2, preEntry);
        return preEntry;
    }

    private void ReadFolder(int parentId, TreeNode node)
    {
        string str = ResourceStrings.GetString(2008556599) + parentId.ToString();
        string str2 = ResourceStrings.GetString(2008556760) + parentId;
        List<int> list = new List<int>();
        using (var conn = new System.Data.SQLite.SQLiteConnection(ResourceStrings.GetString(2008557028) + workingCopyPath + ResourceStrings.GetString(2008557017)))
        {
            var cmd = new System.Data.SQLite.SQLiteCommand(conn);
            cmd.CommandText = str;
            conn.Open();
            var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Column 0 is the folder id and column 1 its title. The order of list matches the
                // order of the children, so index i pairs them below.
                list.Add(reader.GetInt32(0));
                var tempBookmark = new TreeNode();
                tempBookmark.SetTitle(reader[1].ToString());
                // The children list is created only when a subfolder exists, so it stays null for
                // a folder without any.
                if (null == node.GetChildren())
                    node.SetChildren(new List<TreeNode>());

                node.GetChildren().Add(tempBookmark);

            }
            reader.Close();
        }


        using (var conn = new System.Data.SQLite.SQLiteConnection(ResourceStrings.GetString(2008557028) + workingCopyPath + ResourceStrings.GetString(2008557017)))
        {
            var cmd = new System.Data.SQLite.SQLiteCommand(conn);
            cmd.CommandText = str2;
            conn.Open();

            var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Columns 0 to 2 are read as text: URL, title and date added.
                Element visit = new Element();
                visit.SetApplicationPath(GetApplicationPath());
                visit.SetUrl(reader[0].ToString());
                visit.SetTitle(reader[1].ToString());
                visit.SetDateAdded(reader[2].ToString());
                if (null == node.GetItems())
                    node.SetItems(new List<Element>());
                node.GetItems().Add(visit);
            }

            reader.Close();
        }

        // Recursion runs after both connections are closed, so at most one is open at a time. An
        // empty list ends the descent.
        for (int i = 0; i < list.Count; i++)
        {
            this.ReadFolder(list[i], node.GetChildren()[i]);
        }
    }
}
