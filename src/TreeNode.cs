using System.Collections.Generic;

/// <summary>
/// A folder of the collected bookmark tree. Children and items stay null until set.
/// </summary>
public sealed class TreeNode
{
    private string title;
    private List<TreeNode> children;
    private List<Element> items;

    public string GetTitle()
    {
        return this.title;
    }

    public void SetTitle(string title)
    {
        this.title = title;
    }

    public List<TreeNode> GetChildren()
    {
        return this.children;
    }

    public void SetChildren(List<TreeNode> children)
    {
        this.children = children;
    }

    public List<Element> GetItems()
    {
        return this.items;
    }

    public void SetItems(List<Element> items)
    {
        this.items = items;
    }
}
