/*
 * Renders a web page into a small image file. CaptureOnStaThread runs GenerateBitmapFile on a new
 * single-threaded-apartment thread and blocks the caller until it finishes. GenerateBitmapFile
 * loads the URL into an off-screen WebBrowser sized from settings and pumps messages until the
 * page completes or ten seconds pass. It then draws the control into a full-size bitmap, scales
 * that to the preview size and saves it to Path.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Bookmarks.NET.Properties;

public sealed class PageSnapshotter
{
    private string Url = string.Empty, Path = string.Empty;
    private int BitmapWidth = 1024, BitmapHeight = 768;
    public PageSnapshotter(string url, string path) { Url = url; Path = path; }
    public void CaptureOnStaThread()
    {
        System.Threading.Thread thread = new System.Threading.Thread(delegate() {
            // An existing file at Path counts as already captured, so a snapshot is never
            // regenerated or overwritten.
            if (File.Exists(Path)) return;
            GenerateBitmapFile();
        });
        thread.SetApartmentState(System.Threading.ApartmentState.STA);
        thread.Start();
        // Polls every 25 ms, so the calling thread stays blocked for the whole capture.
        while (thread.IsAlive)
            System.Threading.Thread.Sleep(25);
    }
    private void GenerateBitmapFile()
    {
        Stopwatch sw;
        WebBrowser wb = new WebBrowser();
        wb.ScrollBarsEnabled = false;
        wb.Size = new Size(Bookmarks.NET.Properties.Settings.Default.MainBitmapWidth, Bookmarks.NET.Properties.Settings.Default.MainBitmapHeight);
        wb.ScriptErrorsSuppressed = true;
        // Cancels pop-up windows so the page cannot open new browser windows during capture.
        wb.NewWindow += new System.ComponentModel.CancelEventHandler(OnNewWindow);
        // After each document loads, script errors on its window are marked handled so they do not
        // interrupt the capture.
        wb.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(delegate(Object o, WebBrowserDocumentCompletedEventArgs e)
        {
            (o as WebBrowser).Document.Window.Error += new HtmlElementErrorEventHandler(delegate(object o1, HtmlElementErrorEventArgs e1)
            {
                e1.Handled = true;
            });
        });
        wb.Navigate(Url);
        sw = new Stopwatch(); sw.Start();
        // DoEvents lets the control process navigation on this thread. After 10000 ms the loop
        // stops and whatever has rendered by then is drawn.
        while (wb.ReadyState != WebBrowserReadyState.Complete && sw.ElapsedMilliseconds < 10000)
            Application.DoEvents();
        sw.Stop();
        Bitmap bmp = new Bitmap(Bookmarks.NET.Properties.Settings.Default.MainBitmapWidth, Bookmarks.NET.Properties.Settings.Default.MainBitmapHeight);
        Rectangle rect = new Rectangle(0, 0, Bookmarks.NET.Properties.Settings.Default.MainBitmapWidth, Bookmarks.NET.Properties.Settings.Default.MainBitmapHeight);
        wb.DrawToBitmap(bmp, rect);
        wb.NewWindow -= new System.ComponentModel.CancelEventHandler(OnNewWindow);
        wb.Dispose();
        Bitmap previewBitmap = new Bitmap(Bookmarks.NET.Properties.Settings.Default.PreviewBitmapWidth, Bookmarks.NET.Properties.Settings.Default.PreviewBitmapHeight);
        using (Graphics g = Graphics.FromImage(previewBitmap))
        {
            // Scales the whole main-size bitmap into the preview rectangle, so a 1024x768 image
            // drawn into 256x192 is reduced to a quarter on each axis; differing aspect ratios
            // stretch the image.
            g.DrawImage(bmp, new Rectangle(0, 0, Bookmarks.NET.Properties.Settings.Default.PreviewBitmapWidth, Bookmarks.NET.Properties.Settings.Default.PreviewBitmapHeight), new Rectangle(0, 0, Bookmarks.NET.Properties.Settings.Default.MainBitmapWidth, Bookmarks.NET.Properties.Settings.Default.MainBitmapHeight), GraphicsUnit.Pixel);
        }
        previewBitmap.Save(Path);
        previewBitmap.Dispose();
        bmp.Dispose();
    }
    private void OnNewWindow(Object o, CancelEventArgs e)
    {
        e.Cancel = true;
    }
    public int GetWidth() { return BitmapWidth; }
    public void SetWidth(int width) { BitmapWidth = width; }
    public int GetHeight() { return BitmapHeight; }
    public void SetHeight(int height) { BitmapHeight = height; }
}
