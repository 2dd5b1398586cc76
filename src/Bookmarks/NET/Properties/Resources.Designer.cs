namespace Bookmarks.NET.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// A strongly-typed resource class for looking up the strings in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("Bookmarks.NET.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>Looks up a localized string similar to Registration.</summary>
        internal static string Register_Confirmation
        {
            get { return ResourceManager.GetString("Register_Confirmation", resourceCulture); }
        }

        /// <summary>Looks up a localized string similar to Thank you for registering.</summary>
        internal static string Register_Validate_Confirmation
        {
            get { return ResourceManager.GetString("Register_Validate_Confirmation", resourceCulture); }
        }

        /// <summary>Looks up a localized string similar to The serial number is not valid.</summary>
        internal static string Register_Validate_InvalidSerial
        {
            get { return ResourceManager.GetString("Register_Validate_InvalidSerial", resourceCulture); }
        }

        /// <summary>Looks up the address of the order page.</summary>
        internal static string NET_helpPurchaseLink
        {
            get { return ResourceManager.GetString("NET_helpPurchaseLink", resourceCulture); }
        }

        /// <summary>Looks up a localized string similar to {0} {1} left in your trial.</summary>
        internal static string Registration_RestDays
        {
            get { return ResourceManager.GetString("Registration_RestDays", resourceCulture); }
        }

        /// <summary>Looks up a localized string similar to day.</summary>
        internal static string Plural_Day
        {
            get { return ResourceManager.GetString("Plural_Day", resourceCulture); }
        }

        /// <summary>Looks up a localized string similar to days.</summary>
        internal static string Plural_Days
        {
            get { return ResourceManager.GetString("Plural_Days", resourceCulture); }
        }
    }
}
