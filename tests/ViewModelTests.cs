/*
 * Builds small bookmark trees from TreeNode and Element, loads them into a MainViewModel and
 * checks the resulting view-model tree. The checks cover order, shortened names, the folder icon,
 * change notification, filtering and how a reload merges. Load always gives a root Bookmarks
 * folder holding a News subfolder with one bookmark, followed by the items the test passes in.
 */
using System.Collections.Generic;
using System.Linq;
using Bookmarks.NET.Data;
using Bookmarks.NET.ViewModel;
using Xunit;

public sealed class ViewModelTests
{
    /// <summary>
    /// Leaves the date and program unset, so the resulting bookmark has no executable path.
    /// </summary>
    internal static Element Item(string title, string url)
    {
        var element = new Element();
        element.SetTitle(title);
        element.SetUrl(url);
        return element;
    }

    /// <summary>
    /// Builds a folder node as ProfileReader does: lists are set only when they get an entry.
    /// </summary>
    static TreeNode Node(string title, TreeNode[] children, params Element[] items)
    {
        var node = new TreeNode();
        node.SetTitle(title);
        if (children.Length > 0)
            node.SetChildren(new List<TreeNode>(children));
        if (items.Length > 0)
            node.SetItems(new List<Element>(items));
        return node;
    }

    static MainViewModel Load(params Element[] items)
    {
        TreeNode news = Node("News", new TreeNode[0], Item("Daily news", "http://news.test/"));
        return new MainViewModel(new[] { new Folder(Node("Bookmarks", new[] { news }, items)) }, false);
    }

    static string Names(FolderViewModel folder)
    {
        // Lists the child display names in order, using FolderName for folders and the shortened
        // BookmarkName for bookmarks.
        return string.Join(",", folder.Children.Select(c => c is FolderViewModel ? ((FolderViewModel)c).FolderName : ((BookmarkViewModel)c).BookmarkName));
    }

    [Fact]
    public void TreeBecomesFoldersThenBookmarks()
    {
        FolderViewModel top = Load(Item("A very long title that goes on past the cut", "http://long.test/"), Item("Search", "http://search.test/")).Folders.Single();

        Assert.Equal("Bookmarks", top.FolderName);
        Assert.Equal("/BookMarks.NET;component/Images/folder_16.png", top.IconPath);
        // The News subfolder comes first, and the long title comes back shortened with a trailing
        // ellipsis.
        Assert.Equal("News,A very long title that goes on...,Search", Names(top));
        Assert.Equal("Daily news", ((BookmarkViewModel)top.Children[0].Children.Single()).FullName);

        var changed = new List<string>();
        top.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
        top.IsExpanded = true;
        Assert.Contains("IsExpanded", changed);
    }

    [Fact]
    public void FilterMatchesNameOrUrlAndHidesEmptyFolders()
    {
        MainViewModel model = Load(Item("Search", "http://search.test/"));
        FolderViewModel top = model.Folders.Single();

        model.ApplyFilter("SEARCH");
        // Matching ignores case and checks names and addresses. SEARCH shows only the Search
        // bookmark and hides News, whose one bookmark does not match.
        Assert.Equal(new[] { false, true }, top.Children.Select(c => c.IsVisible));

        model.ApplyFilter("NEWS.test");
        // NEWS.test matches only the address inside News, which keeps that folder visible.
        Assert.Equal(new[] { true, false }, top.Children.Select(c => c.IsVisible));

        model.ApplyFilter("nothing matches this");
        Assert.DoesNotContain(top.Children.Concat(top.Children[0].Children), c => c.IsVisible);
    }

    [Fact]
    public void ReloadInsertsNewFlagsGoneAndIgnoresOtherFolders()
    {
        MainViewModel model = Load(Item("Alpha", "http://alpha.test/"), Item("Search", "http://search.test/"));
        FolderViewModel top = model.Folders.Single();
        TreeViewItemViewModel alpha = top.Children[1];

        // A reload whose root title differs from the loaded Bookmarks folder leaves that folder
        // unchanged.
        model.Reload(new Folder(Node("Other", new TreeNode[0], Item("Zed", "http://zed.test/"))));
        Assert.Equal("News,Alpha,Search", Names(top));

        TreeNode news = Node("News", new TreeNode[0], Item("Daily news", "http://news.test/"));
        model.Reload(new Folder(Node("Bookmarks", new[] { news }, Item("Search", "http://search.test/"), Item("Mail", "http://mail.test/"))));
        // Mail is new and is inserted. Alpha is missing from the reload but stays in place, marked
        // removed and hidden.
        Assert.Equal("News,Alpha,Mail,Search", Names(top));
        Assert.True(alpha.IsRemoved);
        Assert.False(alpha.IsVisible);
        Assert.DoesNotContain(top.Children.Where(c => c != alpha), c => c.IsRemoved);
    }
}
