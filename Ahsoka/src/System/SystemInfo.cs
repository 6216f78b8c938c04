using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Hosting.Systemd;
using Ahsoka.Utility;
using Ahsoka.ServiceFramework;
using Ahsoka.Properties;
using Ahsoka.System.Hardware;
using System.Security.Principal;
using static Ahsoka.Services.System.SystemService;

namespace Ahsoka.System
{
    /// <summary>
    /// A class used to get system information
    /// </summary>
    public static class SystemInfo
    {
        private static List<LicenseInfo> licenseInfos;

        private static readonly object syncRoot = new();

        ///<summary>
        /// Gets a list of all open source licenses
        ///</summary>
        public static List<LicenseInfo> LicenseInfos
        {
            get
            {
                // The list is built on first access under the lock and then reused. Callers share
                // this same List instance.
                lock (syncRoot)
                {
                    if (licenseInfos == null)
                    {
                        licenseInfos = LoadLicenseInfo();
                    }

                    return licenseInfos;
                }
            }
        }

        private static HardwareInfo hardwareInformation;

        ///<summary>
        /// Gets the current Systems hardware information
        ///</summary>
        public static HardwareInfo HardwareInfo
        {
            get
            {
                lock (syncRoot)
                {
                    if (hardwareInformation == null)
                    {
                        // Loaded once and cached, including the directory creation below, so later
                        // callers do not touch the disk again.
                        hardwareInformation = LoadHardwareInformation();
                        // The temp, log and service data roots must exist before anything writes
                        // to them; CreateDirectory also creates missing parent folders.
                        if (!Directory.Exists(hardwareInformation.TargetPathInfo.GetRootPaths(RootPaths.TempRoot)))
                        {
                            Directory.CreateDirectory(hardwareInformation.TargetPathInfo.GetRootPaths(RootPaths.TempRoot));
                        }
                        if (!Directory.Exists(hardwareInformation.TargetPathInfo.GetRootPaths(RootPaths.LogRoot)))
                        {
                            Directory.CreateDirectory(hardwareInformation.TargetPathInfo.GetRootPaths(RootPaths.LogRoot));
                        }
                        if (!Directory.Exists(hardwareInformation.TargetPathInfo.GetRootPaths(RootPaths.ServiceDataRoot)))
                        {
                            Directory.CreateDirectory(hardwareInformation.TargetPathInfo.GetRootPaths(RootPaths.ServiceDataRoot));
                        }
                    }
                }

                // Reads after the lock is released; once set, the field is never replaced, so
                // every caller gets the same instance.
                return hardwareInformation;
            }
        }

        private static readonly PlatformFamily currentPlatform;

        ///<summary>
        /// Gets the current Platform family
        ///</summary>
        public static PlatformFamily CurrentPlatform
        {
            get
            {
                return currentPlatform;
            }
        }

        static SystemInfo()
        {
            lock (syncRoot)
            {
                // Computed once when the type initializes; CurrentPlatform then returns this value
                // without further checks.
                currentPlatform = DeterminePlatform();
            }
        }

        ///<summary>
        /// Returns applications display info
        ///</summary>
        ///<param name="applicationName">Application name, run from content root</param>
        ///<param name="applicationDescription">Description</param>
        ///<param name="applicationVersion">Version</param>
        ///<param name="sdkVersion">used sdk</param>
        ///<returns>The application install directory</returns>
        public static string GetApplicationInfo(out string applicationName, out string applicationDescription, out string applicationVersion, out string sdkVersion)
        {
            // On Windows the process file name carries ".exe", which is removed so the name
            // matches other platforms. This value is a fallback if no installer name file exists.
            applicationName = Path.GetFileName(Environment.ProcessPath).Replace(".exe", "");
            var installDirectory = HardwareInfo.TargetPathInfo.GetRootPaths(RootPaths.ApplicationRoot);

            sdkVersion = VersionUtility.GetAppVersionString();
            // Version and description stay empty unless the matching installer file exists.
            applicationVersion = applicationDescription = string.Empty;

            // Installer metadata is only read when the process runs from inside the application
            // install root. The comparison ignores case, so for example "C:\Apps\X.exe" matches an
            // install root of "c:\apps".
            if (Environment.ProcessPath.ToLower().StartsWith(installDirectory.ToLower()))
            {
                var installerFile = HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.ApplicationName, true);
                if (File.Exists(installerFile))
                {
                    applicationName = File.ReadAllText(installerFile);
                }

                installerFile = HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.ApplicationVersion, true);
                if (File.Exists(installerFile))
                {
                    applicationVersion = File.ReadAllText(installerFile);
                }

                installerFile = HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.ApplicationDescription, true);
                if (File.Exists(installerFile))
                {
                    applicationDescription = File.ReadAllText(installerFile);
                }
            }

            return installDirectory;
        }

        /// <summary>
        /// Verifies all known hardware files against the signed manifest. doesn't check every file on
        /// the platform.  this will tamper proof the actual firmware inputs.
        /// It does NOT check the application or anything other than hardware information.
        /// </summary>
        /// <returns>True if the manifest signature and all listed file checksums are valid</returns>
        public static bool ValidatePlatform()
        {
            try
            {
                // The manifest is kept as raw text because the signature is checked against these
                // exact characters.
                var factoryManifest = File.ReadAllText(HardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareManifestFile));
                var factorySignature = File.ReadAllBytes(HardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareManifestSignatureFile));
                var jsonManifest = JsonUtility.Deserialize<FactoryManifest>(factoryManifest);

                // The signature covers the UTF-8 bytes of the manifest text exactly as read from
                // disk, so re-serializing the parsed manifest would not verify. Any mismatch
                // returns false before any checksum is read.
                var val = RSAEncryption.VerifyDataSignature(factorySignature, Encoding.UTF8.GetBytes(factoryManifest), Resources.UntrustedPrivateKeyPEM, 2048);
                if (!val)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Failed Signature Check");
                    return false;
                }

                // Runs only after the signature check passes. Each listed path is resolved under
                // the factory hardware root, and the first mismatch ends the check with false.
                foreach (var fileInfo in jsonManifest.FileInfo)
                {
                    var path = Path.Combine(HardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareRoot), fileInfo.Path);
                    // A listed file that is missing or cannot be opened throws, and the catch
                    // below turns that into false.
                    using (var fileStream = new FileStream(path, FileMode.Open))
                    {
                        var checkSum = RSAEncryption.GetChecksum(fileStream);
                        if (checkSum != fileInfo.CheckSum)
                        {
                            AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Failed Checksum on {fileInfo.Path} - {checkSum}");
                            return false;
                        }
                    }
                }
            }
            catch { return false; }

            return true;
        }

        /// <summary>
        /// Checks if the platforms is a desktop or linux platform.
        /// </summary>
        /// <returns>True if desktop or regular Linux, False if embedded Openview (arm) or S50(xscale)</returns>
        public static bool IsDesktop()
        {
            // Linux counts as desktop only when the OS description names Ubuntu or Debian (the
            // development hosts); any other Linux is treated as embedded.
            return OperatingSystem.IsWindows() || OperatingSystem.IsMacOS() || (OperatingSystem.IsLinux() && (RuntimeInformation.OSDescription.Contains("Ubuntu") || RuntimeInformation.OSDescription.Contains("Debian")));
        }

        private static HardwareInfo LoadHardwareInformation()
        {
            using (var stopWatch = new AhsokaStopwatch("LoadHardwareInformation"))
            {
                HardwareInfo hardwareInfo = null;
                var platformJson = string.Empty;

                // Each platform reads HardwareConfiguration.json from its factory folder. If the
                // file is missing, a default desktop configuration for that platform is used.
                if (OperatingSystem.IsWindows())
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Selecting Windows Configuration");
                    var applicationPath = Environment.ExpandEnvironmentVariables("%USERPROFILE%/Ahsoka/factory/hardware/HardwareConfiguration.json");
                    hardwareInfo = File.Exists(applicationPath) ? JsonUtility.Deserialize<HardwareInfo>(File.ReadAllText(applicationPath)) : HardwareInfo.GetHardwareInfo(PlatformFamily.Windows64, "Desktop");
                }

                if (OperatingSystem.IsMacOS())
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Selecting MacOS Configuration");
                    var applicationPath = Environment.ExpandEnvironmentVariables("/usr/local/Ahsoka/factory/hardware/HardwareConfiguration.json");
                    hardwareInfo = File.Exists(applicationPath) ? JsonUtility.Deserialize<HardwareInfo>(File.ReadAllText(applicationPath)) : HardwareInfo.GetHardwareInfo(PlatformFamily.MacosArm64, "Desktop");
                }
                else if (OperatingSystem.IsLinux() && !Environment.Is64BitProcess)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Selecting ST Configuration");
                    // This path is read as is; the ExpandEnvironmentVariables calls elsewhere
                    // leave paths with no %VAR% unchanged.
                    var hardwareConfigurationPath = "/usr/local/Ahsoka/factory/hardware/HardwareConfiguration.json";
                    var hardwareInfoReturn = File.Exists(hardwareConfigurationPath) ? JsonUtility.Deserialize<HardwareInfo>(File.ReadAllText(hardwareConfigurationPath)) : null;
                    hardwareInfo = hardwareInfoReturn ?? HardwareInfo.GetHardwareInfo(PlatformFamily.OpenViewLinux, "S50");
                }
                else if (OperatingSystem.IsLinux() && Environment.Is64BitProcess)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Selecting Ubuntu Configuration");
                    // The factory information Prep pushes to <root>/factory/hardware, under the desktop definition's root.
                    var hardwareInformationPath = HardwareInfo.GetHardwareInfo(PlatformFamily.Ubuntu64, "Desktop")?.TargetPathInfo.GetFactoryPath(FactoryPaths.HardwareInformationFile) ?? "/usr/local/Ahsoka/factory/hardware/HardwareConfiguration.json";
                    hardwareInfo = File.Exists(hardwareInformationPath) ? JsonUtility.Deserialize<HardwareInfo>(File.ReadAllText(hardwareInformationPath)) : HardwareInfo.GetHardwareInfo(PlatformFamily.Ubuntu64, "Desktop");
                }

                stopWatch.ResetTiming("HardwareInfo Loaded");
                // Runs after every branch and reads hardwareInfo.FactoryInfo, so each branch must
                // have produced a configuration.
                SetOtpValues(hardwareInfo);
                stopWatch.StopTiming("OTP Loaded");

                return hardwareInfo;
            }
        }

        private static void SetOtpValues(HardwareInfo hardwareInfo)
        {
            // The expected device id is built from the configured platform family and the serial
            // number reported by the hardware interop.
            var deviceId = FactoryInfo.CreateDeviceId(hardwareInfo.FactoryInfo.PlatformFamily, GetInterop().GetHardwareSerialNumber());

            // Device Id's are not known for windows due to the fact they are dynamic
            if (OperatingSystem.IsWindows())
            {
                hardwareInfo.FactoryInfo.DeviceId = deviceId;
            }
            else
            {
                if (hardwareInfo.FactoryInfo.DeviceId != deviceId)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Warning, Hardware Serial Number Mismatch {hardwareInfo.FactoryInfo.DeviceId} - {deviceId}");
                }
            }
        }

        private static PlatformFamily DeterminePlatform()
        {
            // Check for Windows
            if (OperatingSystem.IsWindows())
            {
                return PlatformFamily.Windows64;
            }
            else if (OperatingSystem.IsLinux())
            {
                // 32-bit Linux always maps to OpenViewLinux. 64-bit Linux is split by the OS
                // description text.
                if (Environment.Is64BitProcess)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Determine Platform: " + RuntimeInformation.OSDescription);
                    // This is a big hack, but there is no way in .net to determine what type linux of linux we are running.
                    if (RuntimeInformation.OSDescription.Contains("Ubuntu") || RuntimeInformation.OSDescription.Contains("Debian"))
                    {
                        return PlatformFamily.Ubuntu64;
                    }
                    else
                    {
                        // Any 64-bit Linux that is not Ubuntu or Debian is assumed to be OpenViewLinuxPro.
                        return PlatformFamily.OpenViewLinuxPro;
                    }
                }
                else
                {
                    return PlatformFamily.OpenViewLinux;
                }
            }
            else if (OperatingSystem.IsMacOS())
            {
                return PlatformFamily.MacosArm64;
            }
            else
            {
                // Any other operating system falls back to Any.
                return PlatformFamily.Any;
            }
        }

        /// <summary>
        /// Combines the generated license list with the static one and drops packages whose names
        /// start with "Ahsoka.", so only third-party entries are listed. The order is kept:
        /// generated entries first, then static ones. Duplicates across the two lists are not
        /// removed.
        /// </summary>
        private static List<LicenseInfo> LoadLicenseInfo()
        {
            var returnList = new List<LicenseInfo>();
            var licenseFile = Resources.Licenses;
            var staticLicenseFile = Resources.StaticLicenses;
            var list = JsonUtility.Deserialize<List<LicenseInfo>>(licenseFile);
            foreach (var licenseInfo in list)
            {
                // The prefix check is case-sensitive, and a null PackageName would throw here.
                if (!licenseInfo.PackageName.StartsWith("Ahsoka."))
                {
                    returnList.Add(licenseInfo);
                }
            }

            list = JsonUtility.Deserialize<List<LicenseInfo>>(staticLicenseFile);
            foreach (var licenseInfo in list)
            {
                if (!licenseInfo.PackageName.StartsWith("Ahsoka."))
                {
                    returnList.Add(licenseInfo);
                }
            }

            return returnList;
        }
    }

    ///<summary>
    /// License information class
    ///</summary>
    public class LicenseInfo
    {
        ///<summary>
        ///Gets or sets the PackageName property
        ///</summary>
        public string PackageName { get; set; }

        ///<summary>
        ///Gets or sets the PackageVersion property
        ///</summary>
        public string PackageVersion { get; set; }

        ///<summary>
        ///Gets or sets the LicenseUrl property
        ///</summary>
        public string LicenseUrl { get; set; }

        ///<summary>
        ///Gets or sets the LicenseType property
        ///</summary>
        public string LicenseType { get; set; }

        ///<summary>
        ///Gets or sets the Copyright property
        ///</summary>
        public string Copyright { get; set; }
    }

    ///<summary>
    /// Extension info
    ///</summary>
    public class ExtensionInfo
    {
        ///<summary>
        ///Gets or sets the extension name
        ///</summary>
        public string ExtensionName { get; set; }

        ///<summary>
        /// Gets or sets. This is the extension version
        ///</summary>
        public string SpecificVersion { get; set; }

        ///<summary>
        ///Gets or sets the configuration file
        ///</summary>
        public string ConfigurationFile { get; set; }
    }

    ///<summary>
    /// Key file info
    ///</summary>
    public class KeyFileInfo
    {
        ///<summary>
        /// Gets the config path
        ///</summary>
        public string ConfigPath { get; init; }

        ///<summary>
        /// Gets the name
        ///</summary>
        public string Name { get; init; }

        ///<summary>
        /// Gets the path to the private key file
        ///</summary>
        public string PrivateKeyPath { get; init; }

        ///<summary>
        /// Gets the path to the public key
        ///</summary>
        public string PublicKeyPath => PrivateKeyPath + ".pub";

        ///<summary>
        /// Gets the local key exists status
        ///</summary>
        public bool IsLocal => File.Exists(PrivateKeyPath) && File.Exists(PublicKeyPath);
    }
}
