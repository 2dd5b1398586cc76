/*
 * Shows Help.htm in the embedded browser, resolving it three folders above the executable's
 * folder, and disposes the browser when the window closes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace Bookmarks.NET.Windows
{
    /// <summary>
    /// Interaction logic for Help.xaml
    /// </summary>
    public sealed partial class Help
    {
        public Help()
        {
            InitializeComponent();

                string path = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                // For an executable in a/b/c/d, the path resolves to a/Help/Help.htm.
                Browser.Navigate(new Uri(Path.GetFullPath(Path.Combine(path, @"../../../Help/Help.htm"))));
        }

        protected override void OnClosed(EventArgs e)
        {
            Browser.Dispose();
            base.OnClosed(e);
        }      
    }
}
