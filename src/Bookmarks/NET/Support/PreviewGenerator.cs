namespace Bookmarks.NET.Support
{
    using System;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// Captures a preview image of a page into a file through a PageSnapshotter.
    /// </summary>
    public class PreviewGenerator
    {
        private PageSnapshotter snapshotter;
        private string file;

        /// <summary>
        /// Prepares the capture of a page into a file. PageSnapshotter keeps any existing file, so
        /// an empty one, as made by Path.GetTempFileName, is removed first.
        /// </summary>
        public void ScreenCapture(string uri, string file)
        {
            if (File.Exists(file) && new FileInfo(file).Length == 0)
                File.Delete(file);
            this.file = file;
            this.snapshotter = new PageSnapshotter(uri, file);
        }

        /// <summary>
        /// Runs the capture and returns whether the file now holds an image.
        /// </summary>
        public bool GeneratePreview()
        {
            this.snapshotter.CaptureOnStaThread();
            try
            {
                using (Image.FromFile(this.file))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Ends the capture.
        /// </summary>
        public void Preview()
        {
            this.snapshotter = null;
        }
    }
}
