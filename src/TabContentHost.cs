/*
 * A TabControl that keeps one ContentPresenter per visited tab inside a template panel and
 * switches their Visibility, so content of unselected tabs stays in the visual tree instead of
 * being rebuilt. Presenters are created when a tab is first selected, removed with their items,
 * and cleared on a reset. UpdateSelectedItem ties this together and runs after the template is
 * applied, on selection and item changes, and once after containers are first generated.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

[TemplatePart(Name = "PART_ItemsHolder", Type = typeof(Panel))]
public sealed class TabContentHost : TabControl
{
    Panel itemsHolder;

    public TabContentHost()
        : base()
    {
        this.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
    }

    private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
    {
        if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
        {
            // Unsubscribing means only the first generation pass triggers an update, which is the
            // one where ContainerFromIndex can first return a container for a bound item.
            this.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            UpdateSelectedItem();
        }
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Without a matching Panel, itemsHolder stays null and every method below returns early.
        this.itemsHolder = this.GetTemplateChild(ResourceStrings.GetString(2008559353)) as Panel;
        UpdateSelectedItem();
    }

    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);
        if (null == this.itemsHolder)
            return;
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Reset:
                itemsHolder.Children.Clear();
                break;

            case NotifyCollectionChangedAction.Add:
            case NotifyCollectionChangedAction.Remove:
                // Add shares this branch; its OldItems is null, so an add only updates the
                // selection.
                if (e.OldItems != null)
                {
                    foreach (object o in e.OldItems)
                    {
                        var presenter = FindChildContentPresenter(o);
                        if(null!=presenter)
                            itemsHolder.Children.Remove(presenter);
                    }
                }
                UpdateSelectedItem();
                break;

            case NotifyCollectionChangedAction.Replace:
                // Replacing an item throws.
                throw new NotImplementedException(ResourceStrings.GetString(2008559342));

            case NotifyCollectionChangedAction.Move:
                // A move keeps presenters, since they are matched by content and not by position.
                break;
        }
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        this.UpdateSelectedItem();
    }

    private void UpdateSelectedItem()
    {
        if (null == this.itemsHolder)
            return;
        var selected = this.GetSelectedContainer();
        if (null != selected)
            this.CreateChildContentPresenter(selected);
        foreach (ContentPresenter presenter in itemsHolder.Children)
            presenter.Visibility = (presenter.Tag as TabItem).IsSelected ? Visibility.Visible : Visibility.Collapsed;
    }

    private ContentPresenter CreateChildContentPresenter(object item)
    {
        if (null == item)
            return null;
        ContentPresenter presenter;
        presenter = FindChildContentPresenter(item);
        if (null != presenter)
            return presenter;
        presenter = new ContentPresenter();
        // A TabItem's Content is shown; any other item is shown as itself.
        presenter.Content = item is TabItem ? (item as TabItem).Content : item;
        // The templates are copied only at creation, so later changes to the Selected properties
        // do not reach existing presenters.
        presenter.ContentTemplate = this.SelectedContentTemplate;
        presenter.ContentTemplateSelector = this.SelectedContentTemplateSelector;
        presenter.ContentStringFormat = this.SelectedContentStringFormat;
        // The presenter starts collapsed; the loop in UpdateSelectedItem makes it visible.
        presenter.Visibility = Visibility.Collapsed;
        // The Tag stores the container so UpdateSelectedItem can read IsSelected.
        presenter.Tag = item is TabItem ? item : this.ItemContainerGenerator.ContainerFromItem(item);
        itemsHolder.Children.Add(presenter);
        return presenter;
    }

    private ContentPresenter FindChildContentPresenter(object data)
    {
        if (data is TabItem)
            data = (data as TabItem).Content;
        if (null == data)
            return null;
        if (null == this.itemsHolder)
            return null;
        // Presenters are matched by reference equality on Content, and the first match wins.
        foreach (ContentPresenter presenter in itemsHolder.Children)
        {
            if (presenter.Content == data)
                return presenter;
        }
        return null;
    }

    protected TabItem GetSelectedContainer()
    {
        object o = this.SelectedItem;
        if (null == o)
            return null;
        TabItem item = o as TabItem;
        // For data-bound items SelectedItem is the data, so the container is looked up by
        // SelectedIndex and may be null before generation.
        if (null == item)
            item = this.ItemContainerGenerator.ContainerFromIndex(this.SelectedIndex) as TabItem;
        return item;
    }
}
