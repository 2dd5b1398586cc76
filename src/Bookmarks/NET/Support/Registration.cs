namespace Bookmarks.NET.Support
{
    using System;
    using System.Globalization;
    using System.Security.Cryptography;
    using System.Text;
    using Bookmarks.NET.Properties;

    /// <summary>
    /// The registration and trial check. A copy is registered when a name is stored together with
    /// the serial that belongs to this machine's user code; otherwise it runs a 30-day trial that
    /// starts the first time the trial is checked.
    /// </summary>
    public static class Registration
    {
        private const int TrialDays = 30;
        private const string DateFormat = "yyyy-MM-dd";
        private const string Secret = "7f3c9a41e0d25b68";

        /// <summary>
        /// A short upper-case code for this machine and user, the same on every call.
        /// </summary>
        public static string GetUserCode()
        {
            return Hash(Environment.MachineName + "\\" + Environment.UserName).Substring(0, 8);
        }

        /// <summary>
        /// The serial for a user code: four dash-separated groups of a one-way hash of the code and
        /// the secret.
        /// </summary>
        public static string GenerateKey(string userCode)
        {
            string hash = Hash(userCode + Secret);
            return string.Join("-", hash.Substring(0, 5), hash.Substring(5, 5), hash.Substring(10, 5), hash.Substring(15, 5));
        }

        public static bool IsValidRegistrationInfo()
        {
            return !string.IsNullOrEmpty(Settings.Default.RegistrationName)
                && Settings.Default.RegistrationKey == GenerateKey(GetUserCode());
        }

        /// <summary>
        /// Days left of the trial counted from the stored start, between 0 and 30. A trial that has
        /// not begun yet has all its days left.
        /// </summary>
        public static int DaysLeftForTrial()
        {
            string start = Settings.Default.TrialStart;
            DateTime begun = string.IsNullOrEmpty(start) ? DateTime.Today : DateTime.ParseExact(start, DateFormat, CultureInfo.InvariantCulture);
            return Math.Max(0, Math.Min(TrialDays, TrialDays - (DateTime.Today - begun).Days));
        }

        /// <summary>
        /// Starts the trial today when it has not begun, then returns "Expired" when no day is
        /// left, else the number of days left.
        /// </summary>
        public static string GetOrAssignNagCount()
        {
            if (string.IsNullOrEmpty(Settings.Default.TrialStart))
            {
                Settings.Default.TrialStart = DateTime.Today.ToString(DateFormat, CultureInfo.InvariantCulture);
                Settings.Default.Save();
            }
            int daysLeft = DaysLeftForTrial();
            return daysLeft == 0 ? "Expired" : daysLeft.ToString(CultureInfo.InvariantCulture);
        }

        private static string Hash(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] digest = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                return BitConverter.ToString(digest).Replace("-", string.Empty);
            }
        }
    }
}
