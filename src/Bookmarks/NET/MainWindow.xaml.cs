/*
 * Loads the collected bookmark tree into a MainViewModel, checks the trial and registration when
 * the window loads, and passes filter text, reloads and menu commands on to the model or to owned
 * dialogs. The selected field links the tree's selection, the selected bookmark's property events
 * and the busy indicator. A selected bookmark may load its preview, and its change events are
 * moved to the UI thread to show or hide the indicator.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bookmarks.NET.Data;
using Bookmarks.NET.Support;
using Bookmarks.NET.ViewModel;
using Bookmarks.NET.Windows;

namespace Bookmarks.NET
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow
    {
        private readonly MainViewModel model;
        private BookmarkViewModel selected;

        public MainWindow()
        {
            InitializeComponent();
            TreeNode tree = new ProfileReader().CollectTree();
            // When the reader finds no tree it returns null, and the model is still built, just
            // with no folders; otherwise the one collected root becomes the single top folder.
            model = new MainViewModel(tree == null ? new Folder[0] : new[] { new Folder(tree) }, false);
            DataContext = model;
        }

        /// <summary>
        /// An unregistered copy shows the days left of its trial; once the trial has expired the
        /// window closes unless the copy is registered there and then.
        /// </summary>
        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // A registered copy skips every dialog; otherwise the nag count is fetched first,
            // which also stores the trial start on the first run.
            if (Registration.IsValidRegistrationInfo())
                return;
            string nagCount = Registration.GetOrAssignNagCount();
            ShowOwned(new Restdays());
            if (nagCount == "Expired")
            {
                ShowOwned(new Register());
                // The register dialog may just have stored a valid name and key, so the check is
                // repeated and a successful registration keeps the window open.
                if (!Registration.IsValidRegistrationInfo())
                    Close();
            }
        }

        private void ShowOwned(Window window)
        {
            window.Owner = this;
            window.ShowDialog();
        }

        private void Filter_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            model.ApplyFilter(Filter.Text);
        }

        private void Reload_OnClick(object sender, RoutedEventArgs e)
        {
            TreeNode tree = new ProfileReader().CollectTree();
            if (tree != null)
                model.Reload(new Folder(tree));
        }

        private void Register_OnClick(object sender, RoutedEventArgs e)
        {
            ShowOwned(new Register());
        }

        private void About_OnClick(object sender, RoutedEventArgs e)
        {
            ShowOwned(new About());
        }

        private void Help_OnClick(object sender, RoutedEventArgs e)
        {
            ShowOwned(new Help());
        }

        private void Tree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Unsubscribing from the previous bookmark first stops its later preview events from
            // driving the indicator for a different selection.
            if (selected != null)
                selected.PropertyChanged -= Selected_OnPropertyChanged;
            // Selecting a folder gives null here, which clears the preview panel and hides the
            // indicator.
            selected = e.NewValue as BookmarkViewModel;
            if (selected != null)
            {
                selected.AllowLoading = true;
                selected.PropertyChanged += Selected_OnPropertyChanged;
            }
            ShowPreviewLoading();
            PreviewPanel.DataContext = selected;
        }

        /// <summary>
        /// The bookmark announces each change of IsPreviewLoading as "StatusVisibility", from the
        /// thread that reads its preview.
        /// </summary>
        private void Selected_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The event may come from a worker thread, so the indicator update is queued on the
            // window's dispatcher rather than touching the controls directly.
            if (e.PropertyName == "StatusVisibility")
                Dispatcher.BeginInvoke(new Action(ShowPreviewLoading));
        }

        private void ShowPreviewLoading()
        {
            bool loading = selected != null && selected.IsPreviewLoading;
            Indicator.IsRunning = loading;
            Indicator.Visibility = loading ? Visibility.Visible : Visibility.Hidden;
        }

        private void Tree_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BookmarkViewModel bookmark = ((TreeView)sender).SelectedItem as BookmarkViewModel;
            if (bookmark == null)
                return;
            // With a stored program the address is passed to it as the argument; otherwise the
            // address itself is started and the shell picks its handler.
            if (!string.IsNullOrEmpty(bookmark.ExePath))
                Process.Start(bookmark.ExePath, bookmark.URI);
            else
                Process.Start(bookmark.URI);
        }
    }
}
