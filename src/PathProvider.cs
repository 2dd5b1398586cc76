using System;
using System.IO;
using System.Reflection;

/// <summary>
/// The program's folders under the user's application data, created when missing. The paths
/// end without a separator.
/// </summary>
public static class PathProvider
{
    public static string GetAppDataFolder()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Assembly.GetExecutingAssembly().GetName().Name);
        return Directory.CreateDirectory(folder).FullName;
    }

    public static string GetDataFolder()
    {
        return Directory.CreateDirectory(Path.Combine(GetAppDataFolder(), "Data")).FullName;
    }

    public static string GetErrorsFolder()
    {
        return Directory.CreateDirectory(Path.Combine(GetAppDataFolder(), "Errors")).FullName;
    }
}
