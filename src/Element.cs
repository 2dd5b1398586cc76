/// <summary>
/// A bookmark of the collected tree: its address, title, the date it was added and the program
/// that opens it.
/// </summary>
public sealed class Element
{
    private string url;
    private string title;
    private string dateAdded;
    private string applicationPath;

    public string GetUrl()
    {
        return this.url;
    }

    public void SetUrl(string url)
    {
        this.url = url;
    }

    public string GetTitle()
    {
        return this.title;
    }

    public void SetTitle(string title)
    {
        this.title = title;
    }

    public void SetDateAdded(string dateAdded)
    {
        this.dateAdded = dateAdded;
    }

    public string GetApplicationPath()
    {
        return this.applicationPath;
    }

    public void SetApplicationPath(string path)
    {
        this.applicationPath = path;
    }
}
