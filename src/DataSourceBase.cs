/// <summary>
/// A source of bookmarks: finds a browser's profile and collects its bookmark tree.
/// </summary>
public abstract class DataSourceBase
{
    private string applicationPath;
    private string profilePath;

    protected DataSourceBase()
    {
    }

    public abstract bool IsAvailable();

    public abstract TreeNode CollectTree();

    public string GetApplicationPath()
    {
        return this.applicationPath;
    }

    public void SetApplicationPath(string path)
    {
        this.applicationPath = path;
    }

    public void SetProfilePath(string path)
    {
        this.profilePath = path;
    }
}
