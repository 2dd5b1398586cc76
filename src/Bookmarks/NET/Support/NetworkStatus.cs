namespace Bookmarks.NET.Support
{
    using System.Net.NetworkInformation;

    /// <summary>
    /// Tells whether any network connection is available.
    /// </summary>
    public static class NetworkStatus
    {
        public static bool IsOnline
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }
    }
}
