/*
 * Finds the platform-support and extension folders by searching upward from the application's base
 * directory. If the platform-support folder is not found, it falls back to a per-user developer
 * folder. Both folders are resolved once in the static constructor and then reused by the
 * per-platform helpers, which append a platform folder name and subfolders such as Resources or
 * Apps.
 */
using Ahsoka.Utility;

namespace Ahsoka.System.Hardware;

public static class PlatformSupportPathInfo
{
    public const string ExtensionSupportFolderName = ".extensions";
    public const string PlatformSupportRootFolderName = "PlatformSupport";
    public const string PlatformSupportRootFolderName_App = ".platform_support";
    private static readonly string platformSupportFolder;
    private static readonly string extensionSupportFolder;

    public static string PlatformSupportRootFolder => platformSupportFolder;
    /// <summary>
    /// Runs once before first use; at each level the app name .platform_support is tried before
    /// PlatformSupport.
    /// </summary>
    static PlatformSupportPathInfo()
    {
        var appPath = AppContext.BaseDirectory;
        platformSupportFolder = FindPlatformSupportPath(appPath, PlatformSupportRootFolderName_App, PlatformSupportRootFolderName);
        extensionSupportFolder = FindPlatformSupportPath(appPath, ExtensionSupportFolderName);
    }

    /// <summary>
    /// Walks from rootPath up to the filesystem root. At each level it returns the path itself if
    /// its text ends with either name; otherwise it returns an existing child named folderName,
    /// then one named alternate, before moving to the parent. The suffix test is on the raw string,
    /// so a folder named MyPlatformSupport also matches.
    /// </summary>
    public static string FindPlatformSupportPath(string rootPath, string folderName, string alternate = "UnknownTarget")
    {
        while (!string.IsNullOrEmpty(rootPath))
        {
            if (rootPath != null)
            {
                if (rootPath.EndsWith(folderName) || rootPath.EndsWith(alternate))
                {
                    return rootPath;
                }
                var prodPath = Path.Combine(rootPath, folderName);
                var devPath = Path.Combine(rootPath, alternate);
                if (Directory.Exists(prodPath))
                {
                    return prodPath;
                }
                if (Directory.Exists(devPath))
                {
                    return devPath;
                }
                var dir = new DirectoryInfo(rootPath);
                rootPath = dir.Parent?.FullName;
            }
        }

        // The loop only ends once rootPath is null or empty, so this test depends only on the
        // folder name: .platform_support falls back to the developer path, while .extensions
        // yields an empty string.
        if (string.IsNullOrEmpty(rootPath) && folderName.ToLower().Contains("support"))
        {
            return GetDeveloperPlatformSupportPath();
        }
        return string.Empty;
    }

    /// <summary>
    /// For example, OpenViewLinux gives OpenViewLinux_TargetSupport.
    /// </summary>
    public static string GetPlatformFolderName(PlatformFamily platform) => $"{platform}_TargetSupport";
    public static string GetPlatformSupportPath(PlatformFamily platform)
    {
        if (!Directory.Exists(platformSupportFolder))
        {
            throw new ApplicationException("The path to the PlatformSupport folder could not be found relative to " + AppContext.BaseDirectory + ".   Platform Support Not Supported");
        }
        return Path.Combine(platformSupportFolder, GetPlatformFolderName(platform));
    }

    public static string GetPlatformResourcePath(PlatformFamily platform)
    {
        return Path.Combine(GetPlatformSupportPath(platform), "Resources");
    }

    public static string GetPlatformAppsPath(PlatformFamily platform)
    {
        return Path.Combine(GetPlatformSupportPath(platform), "Apps");
    }

    public static string GetDeveloperToolRootPath()
    {
        // macOS is checked first because .NET also reports it as PlatformID.Unix; other Unix
        // systems get a hidden .AhsokaData folder.
        if (OperatingSystem.IsMacOS())
        {
            var appData = Environment.GetEnvironmentVariable("HOME");
            return Path.Combine(appData, "Library", "Application Support", "AhsokaData");
        }

        if(Environment.OSVersion.Platform == PlatformID.Unix)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ".AhsokaData");
        }
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AhsokaData");
    }

    public static string GetDeveloperVersionRootPath ()
    {
        var toolRoot = GetDeveloperToolRootPath();
        var version = VersionUtility.GetAppVersion();

        // Only the major version is used, so versions 3.2 and 3.7 share the folder 3.0.
        return Path.Combine(toolRoot, $"{version.Major}.0");
    }

    public static string GetDeveloperPlatformSupportPath ()
    {
        return Path.Combine(GetDeveloperVersionRootPath(), PlatformSupportRootFolderName);
    }
}
