namespace Bookmarks.NET.Support
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The ThemeManager class provides helper methods to facilitate the creation of themeable
    /// WPF applications. The ThemeManager can change the active "theme" of the application,
    /// enabling your App to look different without needing to change any of the App code. Various
    /// brushes and fonts used by the controls are defined in a special resource
    /// dictionary. By simply merging a different resource dictionary into the App.Resources
    /// dictionary the appearance of the App can change without requiring any changes to the
    /// App.xaml code.
    /// </summary>
    public static class ThemeManager
    {
        /// <summary>
        /// A property that represents the current theme. By adding this property to the
        /// Application.Resources linked to a resource dictionary containing the ThemeManager.
        /// We can listen for changes to this attribute in the value by attaching to the
        /// DependencyPropertyChanged event that gets triggered when the CurrentTheme property changes.
        /// </summary>
        internal static readonly DependencyProperty CurrentThemeProperty =
            DependencyProperty.RegisterAttached(
                "CurrentTheme",
                typeof(string),
                typeof(ThemeManager),
                new FrameworkPropertyMetadata(
                    string.Empty,
                    new PropertyChangedCallback(OnThemeChanged)));

        /// <summary>
        /// A helper method that takes as input the name of a theme and returns a
        /// ResourceDictionary object representing the theme.
        /// </summary>
        /// <param name="theme">name of a theme, like 'dark' or 'shinyred'</param>
        /// <returns>A resource dictionary containing the definition of the theme.</returns>
        internal static ResourceDictionary GetTheme(string theme)
        {
            // The theme argument is never used in the path: the format string has no placeholder,
            // so every named theme loads the same styles.xaml. A null or empty name, the registered
            // default, returns null and leaves the current resources in place.
            return
                !string.IsNullOrEmpty(theme) ?
                Application.LoadComponent(
                new Uri(string.Format("App;component/styles.xaml", theme),
                UriKind.Relative)) as ResourceDictionary :
                null;
        }


        /// <summary>
        /// This is an extension method that adds a convient "SetTheme" method to application.
        /// It can be called as follows:
        ///    App.SetTheme("SomeTheme")
        /// </summary>
        /// <param name="app">The application extension variable</param>
        /// <param name="theme">A string to represent the theme.</param>
        internal static void SetTheme(this Application app, string theme)
        {
            // A null dictionary means no theme was given; the current merged dictionaries are kept
            // rather than cleared.
            ResourceDictionary resources = GetTheme(theme);
            if (resources != null)
            {
                // Clearing first keeps a single theme dictionary merged, so resources from an
                // earlier theme cannot linger and shadow the new one.
                app.Resources.MergedDictionaries.Clear();
                app.Resources.MergedDictionaries.Add(resources);
            }
        }

        /// <summary>
        /// An ContentControl extension method that allows a ContentControl object to call
        /// SetTheme on itself to change the theme.
        /// </summary>
        /// <param name="content">ContentControl to be themed.</param>
        /// <param name="theme">The theme to be used.</param>
        internal static void SetTheme(this ContentControl content, string theme)
        {
            ResourceDictionary resources = GetTheme(theme);
            if (resources != null)
            {
                // Clearing affects only this control's own resources; application-level
                // dictionaries stay as they are.
                content.Resources.MergedDictionaries.Clear();
                content.Resources.MergedDictionaries.Add(resources);
            }
        }

        /// <summary>
        /// A helper method to connect the ThemeProperty to
        /// other dependency properties.
        /// </summary>
        /// <param name="obj">object that the theme should be added to.</param>
        /// <returns>The value of the theme property.</returns>
        internal static string GetTheme(DependencyObject obj)
        {
            return (string)obj.GetValue(CurrentThemeProperty);
        }

        /// <summary>
        /// A helper method to connect the ThemeProperty to other
        /// dependency properties.
        /// </summary>
        /// <param name="obj">object that the theme should be added to.</param>
        /// <param name="value">theme value to add to the dependency property</param>
        internal static void SetTheme(DependencyObject obj, string @value)
        {
            obj.SetValue(CurrentThemeProperty, @value);
        }

        /// <summary>
        /// The method that will be triggered when there is a change
        /// to the CurrentTheme dependency property.
        /// </summary>
        /// <param name="obj">DependencyObject that is changing theme.</param>
        /// <param name="e">Event arguments explaning the change.</param>
        static void OnThemeChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue as string;
            // The registered default is the empty string, so clearing the property or reading the
            // default triggers no theme load. A null value is not caught here and reaches
            // SetTheme, where GetTheme returns null and nothing changes.
            if (newValue == string.Empty)
            {
                return;
            }

            // Only ContentControl targets are themed; on any other DependencyObject the value is
            // stored but has no visual effect.
            var cc = obj as ContentControl;
            if (cc != null)
            {
                cc.SetTheme(newValue);
            }
        }
    }
}
