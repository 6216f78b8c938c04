namespace Ahsoka.Installer.InstallEngine
{
    using global::System;
    using global::System.IO;
    using Ahsoka.System;
    using Ahsoka.System.Hardware;

    /// <summary>
    /// Installer Paths.
    /// </summary>
    public class InstallerToolPaths
    {

        /// <summary>
        /// Holds the folder name only. The paths below are built from PlatformSupportPathInfo and
        /// do not use this constant.
        /// </summary>
        private const string toolRootFolderName = "PlatformSupport";

        /// <summary>
        /// Path to Installer UI Package
        /// </summary>        
        public static string GetInstallerUIPackagePath(PlatformFamily family) => Path.Combine(GetTargetRootPath(family), "InstallerUI");
        /// <summary>
        /// Path to Installer Command Line Packages
        /// </summary>      
        public static string GetInstallerPackagePath(PlatformFamily family) => Path.Combine(GetTargetRootPath(family), "CommandLine");
        /// <summary>
        /// Return Platform Support Path.
        /// </summary>
        public static string GetTargetRootPath(PlatformFamily family) => PlatformSupportPathInfo.GetPlatformSupportPath(family);
    }
}
