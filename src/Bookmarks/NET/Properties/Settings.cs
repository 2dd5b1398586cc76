/*
 * Declares the per-user settings reached through Settings.Default. Each property reads and writes
 * its value by name through the ApplicationSettingsBase indexer and casts it to the declared type.
 * The attribute defaults apply until a value is saved.
 */
namespace Bookmarks.NET.Properties
{
    using System.Configuration;

    /// <summary>
    /// The user's stored settings: registration, theme, snapshot sizes and the start of the trial.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one shared instance so that reads and writes from several threads
        /// are serialised.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// An empty name fails the registration check even when the key matches.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RegistrationName
        {
            get { return (string)this["RegistrationName"]; }
            set { this["RegistrationName"] = value; }
        }

        /// <summary>
        /// Compared exactly, case included, with the serial generated from this machine's user
        /// code.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RegistrationKey
        {
            get { return (string)this["RegistrationKey"]; }
            set { this["RegistrationKey"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Theme
        {
            get { return (string)this["Theme"]; }
            set { this["Theme"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1024")]
        public int MainBitmapWidth
        {
            get { return (int)this["MainBitmapWidth"]; }
            set { this["MainBitmapWidth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("768")]
        public int MainBitmapHeight
        {
            get { return (int)this["MainBitmapHeight"]; }
            set { this["MainBitmapHeight"] = value; }
        }

        /// <summary>
        /// The 256 by 192 defaults are the preview size that the preview test expects.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("256")]
        public int PreviewBitmapWidth
        {
            get { return (int)this["PreviewBitmapWidth"]; }
            set { this["PreviewBitmapWidth"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("192")]
        public int PreviewBitmapHeight
        {
            get { return (int)this["PreviewBitmapHeight"]; }
            set { this["PreviewBitmapHeight"] = value; }
        }

        /// <summary>
        /// The day the trial began, as yyyy-MM-dd; empty until the trial is first checked.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string TrialStart
        {
            // Read back with ParseExact in the invariant culture, so a value in any other format
            // makes the trial check throw.
            get { return (string)this["TrialStart"]; }
            set { this["TrialStart"] = value; }
        }
    }
}
