/*
 * Fills the about window's serial label from the registration state and its version label from the
 * executing assembly's version. A left click closes the window unless it is in splash mode. A
 * valid registration shows the stored key; otherwise the string returned by
 * Registration.GetOrAssignNagCount chooses the text.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Bookmarks.NET.Properties;
using Bookmarks.NET.Support;

namespace Bookmarks.NET.Windows
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public sealed partial class About
    {
        private bool _isRegistered;
        public About()
        {
            InitializeComponent();
            _isRegistered = Registration.IsValidRegistrationInfo();
            if (_isRegistered)
            {
                Serial.Content = "Your copy is Registered to " +
                                 Settings.Default.RegistrationKey;
            }
            else
            {
                string nagState = Registration.GetOrAssignNagCount();

                // Only the exact value "Expired" selects the purchase message; any other returned
                // value shows the register prompt.
                if (nagState == "Expired")
                {
                    Serial.Content = "Expired use -- purchase to continue";
                }
                else
                {
                    Serial.Content = "Left lock -- click here to register";                    
                }
            }

            Version.Content = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }

        internal AboutMode Mode { get; set; }

        private void About_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Mode != AboutMode.Splash)
            {
                Close();
            }
        }
    }
}
