/*
 * Shows how many trial days remain, both as formatted text and as the progress bar value, using
 * the theme from settings.
 */
using System.Windows;
using Bookmarks.NET.Properties;
using Bookmarks.NET.Support;

namespace Bookmarks.NET.Windows
{
    /// <summary>
    /// Interaction logic for Restdays.xaml
    /// </summary>
    public sealed partial class Restdays
    {
        public Restdays()
        {
            InitializeComponent();
            ThemeManager.SetTheme(this, Settings.Default.Theme);
            int restdaysLeft = Registration.DaysLeftForTrial();
            // Only counts above 1 take the plural word: 2 gives the plural, while 1, 0 or a
            // negative count gives the singular.
            TrialDaysLeft.Text = string.Format(Properties.Resources.Registration_RestDays, restdaysLeft, restdaysLeft > 1 ? Properties.Resources.Plural_Days : Properties.Resources.Plural_Day);
            ProgressBar.Value = restdaysLeft;
        }

        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
