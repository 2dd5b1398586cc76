namespace Bookmarks.NET.ViewModel
{
    using System;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Net;
    using Bookmarks.NET.Model;
    using Bookmarks.NET.Support;

    /// <summary>
    /// The view model for a single bookmark, which simply encapsulates a BookmarkModel object
    /// in a way that exposes the data in a form suitable for the bookmark view within the
    /// TreeView-based Bookmarks.NET user interface.
    /// </summary>
    public class BookmarkViewModel : TreeViewItemViewModel
    {
        /// <summary>
        /// The single (shared) mutex used for icon/favicon manipulation.
        /// All of the threads share this mutex to ensure that only one
        /// thread attempts to find, save, or manipulate cached icons at
        /// any time.
        /// </summary>
        static object iconMutex = new object();

        /// <summary>
        /// The BookmarkModel object that contains the data for this bookmark.
        /// </summary>
        private readonly BookmarkModel _bookmark;

        /// <summary>
        /// The folder that contains this model.
        /// </summary>
        private FolderViewModel parentFolder;

        /// <summary>
        /// A flag which indicates whether or not loading of previews is allowed.
        /// </summary>
        private bool allowLoading;

        /// <summary>
        /// The path used to store the on-disk version of the image.
        /// </summary>
        private string previewPath;

        /// <summary>
        /// The path to the on-disk copy of the thumbnail.
        /// </summary>
        private string previewImage;

        /// <summary>
        /// A flag which indicates that the preview is being loaded.
        /// </summary>
        private bool isPreviewLoading;

        /// <summary>
        /// A flag which indicates that the preview has been loaded.
        /// </summary>
        private bool isPreviewLoaded;

        /// <summary>
        /// Initializes a new instance of the BookmarkViewModel class.
        /// </summary>
        /// <param name="bookmark">Bookmark data to associate with this view.</param>
        /// <param name="parentFolder">
        /// The folder that can be used to receive refresh notifications when data is updated.
        /// </param>
        public BookmarkViewModel(BookmarkModel bookmark, FolderViewModel parentFolder) :
            base(null, false)
        {
            // The preview starts out flagged as loading, not loaded, until PreviewBitmap or
            // LoadPreview updates the flags.
            _bookmark = bookmark;
            IsPreviewLoading = true;
            IsPreviewLoaded = false;
            this.parentFolder = parentFolder;
        }

        /// <summary>
        /// Gets the description of the URL.
        /// </summary>
        public string FullName
        {
            get { return _bookmark.Description; }
        }

        public string BookmarkName
        {
            get
            {
                // Descriptions longer than 30 characters are cut to 30 plus "...", so a
                // 45-character description shows as 33 characters. This throws if Description is
                // null.
                if (_bookmark.Description.Length > 30)
                {
                    return _bookmark.Description.Substring(0, 30) + "...";
                }
                else
                {
                    return _bookmark.Description;
                }
            }
        }

        /// <summary>
        /// Gets the path to the client-side location of the icon that was cached
        /// from the site that corresponds to this bookmark.
        /// </summary>
        public string LocalIconPath
        {
            // The file name is the bare host, so every bookmark on the same host shares one cached
            // icon file. The directory value is joined directly, so it must end with a separator.
            get { return Preferences.IconCacheDirectory + this.NormalizeIconName(); }
        }

        private string NormalizeIconName()
        {
            // Throws UriFormatException if the bookmark URL is not an absolute URI.
            Uri uri = new Uri(_bookmark.Url);
            return uri.Host;
        }

        /// <summary>
        /// Gets the executable path to use when navigating to this item. Specifying a value
        /// for this attribute assumes that the URI is actually a passthrough to an application
        /// that has access to the browsers bookmark store. This option is not presently used
        /// by any browser that Bookmarks.NET supports.
        /// </summary>
        public string ExePath
        {
            get { return _bookmark.ExecutablePath; }
        }

        /// <summary>
        /// Gets the location of a cached version of the icon associated with URLs from this
        /// site, either from the browser's cache or downloaded from the site itself.
        /// </summary>
        public string Favicon
        {
            get
            {
                if (string.IsNullOrEmpty(_bookmark.FaviconUri))
                {
                    Uri uri = new Uri(_bookmark.Url);
                    _bookmark.FaviconUri = uri.Scheme + "://" + uri.Authority + "/favicon.ico";
                }
                if (!File.Exists(LocalIconPath))
                {
                    // Offline with no cached file, an empty path is returned and no request is
                    // made.
                    if (!NetworkStatus.IsOnline)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        try
                        {
                            WebRequest req = WebRequest.Create(_bookmark.FaviconUri);
                            using (var response = (HttpWebResponse)req.GetResponse())
                            using (System.Drawing.Image img =
                                System.Drawing.Image.FromStream(response.GetResponseStream()))
                            {
                                lock (iconMutex)
                                {
                                    // Only one thread (of any bookmark) can save a favicon, not
                                    // just a single thread or a single bookmarks favicon.
                                    img.Save(LocalIconPath);
                                }
                            }
                        }
                        catch
                        {
                            // Any failure in the request, the decode, or the save falls back to a
                            // bundled generic icon instead of throwing into the binding.
                            return "images/document-globe.png";
                        }
                    }
                }

                return LocalIconPath;
            }
        }

        /// <summary>
        /// Gets the URI associated with the bookmark.
        /// </summary>
        public string URI
        {
            get { return _bookmark.Url; }
        }

        /// <summary>
        /// Gets or sets a flag which determines whether preview loading is allowed to occur.
        /// </summary>
        public bool AllowLoading
        {
            get
            {
                return allowLoading;
            }
            set
            {
                // Once allowLoading is true, a setter call cannot clear it; only PreviewBitmap
                // changes the field directly. Each set while allowed raises DoLoadPreview.
                if (!allowLoading)
                {
                    allowLoading = value;
                }
                if (allowLoading)
                {
                    this.OnPropertyChanged("DoLoadPreview");
                }
            }
        }

        /// <summary>
        /// The normalized (all invalid file name characters replaced) name that this preview
        /// should have.  This is so that different URLs that lead to the same filename can
        /// simply have the content replaced.
        /// </summary>
        private string NormalizePreviewName()
        {
            string file = _bookmark.Url;
            foreach (char @char in Path.GetInvalidFileNameChars())
            {
                // Every invalid file-name character becomes '.', so distinct URLs can map to the
                // same name, e.g. "a/b" and "a:b" both become "a.b".
                file = file.Replace(@char, '.');
            }
            return file;
        }

        /// <summary>
        /// Gets or sets the path to the local filesystem location that the image
        /// temporarily resides in after it has been generated.
        /// </summary>
        private string PreviewPath
        {
            get
            {
                return this.previewPath;
            }

            set
            {
                this.previewPath = value;
            }
        }

        /// <summary>
        /// Gets the path to an image that can be used for the thumbnail, generating a new preview
        /// if necessary. This method only loads previews that are not already in memory.
        /// </summary>
        public string PreviewBitmap
        {
            get
            {
                if (!this.AllowLoading) {
                    return string.Empty;
                }
                this.IsPreviewLoading = true;
                this.IsPreviewLoaded = false;
                this.OnPropertyChanged("StatusVisibility");
                this.OnPropertyChanged("ProgressImage");
                bool generationSuccess = true;
                // Loading is switched off while the preview is generated, so a re-entrant get
                // returns empty instead of starting a second generation. It is switched back on
                // afterwards.
                this.allowLoading = false;
                if (!string.IsNullOrEmpty(this.PreviewPath))
                {
                    FileInfo previewFile = new FileInfo(this.PreviewPath);
                    // Files under 1200 bytes are treated as failed or empty captures and are
                    // regenerated.
                    if (previewFile.Length < 1200)
                    {
                        this.PreviewPath = string.Empty;
                    }
                }
                if (string.IsNullOrEmpty(this.PreviewPath))
                {
                    // GetTempFileName creates a zero-byte file, so the path exists before capture.
                    // A failed capture leaves a small file that the size check above rejects on
                    // the next read.
                    this.PreviewPath = Path.GetTempFileName();
                    generationSuccess = this.GeneratePreview(this.URI, this.PreviewPath);
                }
                this.allowLoading = true;
                this.IsPreviewLoading = false;
                // When an existing preview is reused, generationSuccess stays true.
                this.IsPreviewLoaded = generationSuccess;
                this.OnPropertyChanged("StatusVisibility");
                this.OnPropertyChanged("ProgressImage");
                return this.PreviewPath;
            }
        }

        /// <summary>
        /// Sets or gets the path to the file on disk.
        /// </summary>
        public string PreviewImage
        {
            get
            {
                return this.previewImage;
            }
            set
            {
                this.previewImage = value;
            }
        }

        /// <summary>
        /// Creates a preview image for the bookmark with the specified uri, putting it in the
        /// specified file.
        /// </summary>
        /// <param name="uri">URI that the image should show.</param>
        /// <param name="file">File path to put the image in.</param>
        /// <returns>True if the image is saved, false if not.</returns>
        private bool GeneratePreview(string uri, string file)
        {
            PreviewGenerator generator = new PreviewGenerator();
            generator.ScreenCapture(uri, file);
            bool success = generator.GeneratePreview();
            // Preview is called whatever GeneratePreview returned; success reflects only the
            // GeneratePreview result.
            generator.Preview();
            return success;
        }

        /// <summary>
        /// Attempts to make sure that a preview is loaded by checking the value of PreviewImage
        /// and loading a new preview if there is not one already in existence.
        /// </summary>
        public void LoadPreview()
        {
            bool success = true;
            this.IsPreviewLoading = true;
            this.OnPropertyChanged("StatusVisibility");
            // When PreviewPath is not set yet, a temporary file is assigned to it first, as
            // PreviewBitmap does.
            if (!File.Exists(this.PreviewPath))
            {
                if (string.IsNullOrEmpty(this.PreviewPath))
                    this.PreviewPath = Path.GetTempFileName();
                success = this.GeneratePreview(this.URI, this.PreviewPath);
            }
            // A failed generation clears PreviewImage, so the view shows no image instead of a
            // stale path.
            this.PreviewImage = success ? this.PreviewPath : string.Empty;
            this.OnPropertyChanged("PreviewImage");
            this.IsPreviewLoading = false;
            this.IsPreviewLoaded = success;
            this.OnPropertyChanged("StatusVisibility");
            this.OnPropertyChanged("ProgressImage");
        }

        public void ResetPreview()
        {
        }

        /// <summary>
        /// Gets or sets a flag which determines whether the preview is loading.
        /// </summary>
        public bool IsPreviewLoading
        {
            get
            {
                return this.isPreviewLoading;
            }
            set
            {
                this.isPreviewLoading = value;
            }
        }

        /// <summary>
        /// Gets or sets a flag which determines whether the preview is loaded.
        /// </summary>
        public bool IsPreviewLoaded
        {
            get
            {
                return this.isPreviewLoaded;
            }
            set
            {
                this.isPreviewLoaded = value;
            }
        }
    }
}
