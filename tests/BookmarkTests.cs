/*
 * Exercises BookmarkViewModel against live resources. A local HTTP listener serves a favicon to
 * check icon caching and the fallback image, and an about:blank page checks preview capture.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Bookmarks.NET.Data;
using Bookmarks.NET.ViewModel;
using Xunit;

public sealed class BookmarkTests
{
    static BookmarkViewModel Bookmark(string url)
    {
        return new BookmarkViewModel(new Bookmark(ViewModelTests.Item("Page", url)), null);
    }

    static int FreePort()
    {
        // Binding to port 0 makes the system choose an unused port, which is read back and then
        // released.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    [Fact]
    public void FaviconIsCachedPerHostOrFallsBack()
    {
        int port = FreePort();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task serving = Task.Run(() =>
        {
            HttpListenerContext context = listener.GetContext();
            // Only the favicon path gets status 200, but a PNG body is written either way, and the
            // task serves exactly one request.
            context.Response.StatusCode = context.Request.Url.AbsolutePath == "/favicon.ico" ? 200 : 404;
            using (var icon = new Bitmap(16, 16))
                icon.Save(context.Response.OutputStream, ImageFormat.Png);
            context.Response.Close();
        });

        BookmarkViewModel served = Bookmark("http://127.0.0.1:" + port + "/page");
        // Removing any cached file first keeps a file left from an earlier run from satisfying the
        // assertion.
        File.Delete(served.LocalIconPath);
        Assert.Equal(served.LocalIconPath, served.Favicon);
        serving.Wait();
        listener.Stop();
        using (Image cached = Image.FromFile(served.LocalIconPath))
            Assert.Equal(16, cached.Width);

        // Nothing listens on this fresh port, so the icon fetch fails and Favicon falls back to
        // the built-in globe image.
        BookmarkViewModel refused = Bookmark("http://localhost:" + FreePort() + "/page");
        File.Delete(refused.LocalIconPath);
        Assert.Equal("images/document-globe.png", refused.Favicon);
    }

    [Fact]
    public void PreviewIsCapturedOnlyWhenLoadingIsAllowed()
    {
        BookmarkViewModel bookmark = Bookmark("about:blank");
        // Before AllowLoading is set, PreviewBitmap gives an empty string and no capture takes
        // place.
        Assert.Equal(string.Empty, bookmark.PreviewBitmap);

        bookmark.AllowLoading = true;
        string path = bookmark.PreviewBitmap;
        using (Image preview = Image.FromFile(path))
            Assert.Equal(new Size(256, 192), preview.Size);
        // Reading PreviewBitmap finishes the capture before it returns, so loading is already over
        // here.
        Assert.False(bookmark.IsPreviewLoading);
        File.Delete(path);

        BookmarkViewModel loaded = Bookmark("about:blank");
        loaded.LoadPreview();
        using (Image preview = Image.FromFile(loaded.PreviewImage))
            Assert.Equal(new Size(256, 192), preview.Size);
        File.Delete(loaded.PreviewImage);
    }
}
