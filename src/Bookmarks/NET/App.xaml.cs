/*
 * Sets up the WPF application and logs UI-thread failures instead of letting them end the process.
 * The constructor hooks an unhandled-exception handler and sets the start page from a resource
 * string. OnStartup refuses to run a second copy, then calls PathProvider.GetAppDataFolder before
 * normal startup continues.
 */
namespace Bookmarks.NET
{
    using System;
    using System.Windows;
    using System.Windows.Threading;
    using System.IO;
    using System.Diagnostics;
    using Bookmarks.NET.Properties;
    public sealed partial class App : Application
    {
        /// <summary>
        /// Each unhandled exception is appended to the errors file as message with timestamp, then
        /// stack trace, then the inner exception's message and trace if one exists, then blank
        /// lines; setting Handled keeps the application running afterwards.
        /// </summary>
        public App() { this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler((Object sender, DispatcherUnhandledExceptionEventArgs e) => { File.AppendAllText(GetErrorsFilePath(), string.Format(ResourceStrings.GetString(2008559007), e.Exception.Message, DateTime.Now.ToString())); File.AppendAllText(GetErrorsFilePath(), Environment.NewLine); File.AppendAllText(GetErrorsFilePath(), string.Format(ResourceStrings.GetString(2008559229), e.Exception.StackTrace)); File.AppendAllText(GetErrorsFilePath(), Environment.NewLine); if (e.Exception.InnerException != null) { File.AppendAllText(GetErrorsFilePath(), ResourceStrings.GetString(2008559187)); File.AppendAllText(GetErrorsFilePath(), Environment.NewLine); File.AppendAllText(GetErrorsFilePath(), string.Format(ResourceStrings.GetString(2008559007), e.Exception.InnerException.Message, DateTime.Now.ToString())); File.AppendAllText(GetErrorsFilePath(), Environment.NewLine); File.AppendAllText(GetErrorsFilePath(), string.Format(ResourceStrings.GetString(2008559176), e.Exception.InnerException.StackTrace)); } File.AppendAllText(GetErrorsFilePath(), Environment.NewLine); File.AppendAllText(GetErrorsFilePath(), Environment.NewLine); e.Handled = true; }); StartupUri = new Uri(ResourceStrings.GetString(2008559107), UriKind.Relative); }
        /// <summary>
        /// The file name is appended directly to the folder string, with no separator added here.
        /// </summary>
        private static string GetErrorsFilePath() { return PathProvider.GetErrorsFolder() + ResourceStrings.GetString(2008559018); }
        private void App_Startup(object sender, StartupEventArgs e) { }
        /// <summary>
        /// The result includes the current process, so a count above one means another process with
        /// this name is running; the user is told and the process exits with code 0.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e) { Process currentProcess = Process.GetCurrentProcess(); if (Process.GetProcessesByName(currentProcess.ProcessName).Length > 1) { MessageBox.Show(ResourceStrings.GetString(2008559162), ResourceStrings.GetString(2008556212), MessageBoxButton.OK, MessageBoxImage.Information); Environment.Exit(0); } PathProvider.GetAppDataFolder(); base.OnStartup(e); }
    }
}
