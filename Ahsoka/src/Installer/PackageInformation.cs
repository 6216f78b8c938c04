using LanbeTro.Core.DataTransferObjects;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Serialization;
using Ahsoka.Services.Device;
using Ahsoka.Services.Install;
using Ahsoka.Services.LayerManager;
using Ahsoka.System;
using Ahsoka.Utility;

namespace Ahsoka.Installer
{
    public class PackageInformation : PackageHeader
    {
        private string originalFilePath;

        /// <summary>
        /// The name of the package that will be used when generating the file along with the extension
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// A description of the application
        /// </summary>
        public string PackageDescription { get; set; }

        /// <summary>
        /// Required. The type of application contained in the package.
        /// </summary>
        public ApplicationType ApplicationType { get; set; } = ApplicationType.Dotnet;

        /// <summary>
        /// Required. This is the application version as displayed in /system to help developers and users keep track of changes.
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// This is the relative path to the package library
        /// </summary>
        public string PackageApplicationFolder { get; set; }

        /// <summary>
        /// This is an optional relative path that identifies where to put the package if it is different than the PackageApplicationFolder
        /// </summary>
        public string PackageOutputDirectory { get; set; }

        /// <summary>
        /// Optional. The name of the package signing certificate in the local certificate folder.
        /// </summary>
        public string PackageSigningCertFile { get; set; }

        /// <summary>
        /// Required. A Command line used to launch the application from the application directory
        /// </summary>
        public string ExecCommand { get; set; }

        /// <summary>
        /// True if the service manager should extract all components into the opvhost application directory
        /// </summary>
        public bool OptimizedServiceManager { get; set; } = true;


        public List<ModuleLicense> Licenses { get; set; } = new List<ModuleLicense>();

        /// <summary>
        /// Optional parameters for dot net applications
        /// </summary>
        public DotNetInformation DotNetInfo { get; set; }

        /// <summary>
        /// Optional parameters for native applications
        /// </summary>
        public CppInformation CppInfo { get; set; }


        /// <summary>
        /// Optional platform specific parameters for upgrade packages.
        /// </summary>
        public CustomPackageInfo CustomPackageInfo { get; set; } = new CustomPackageInfo();

        /// <summary>
        /// Required. A specific service configuration
        /// </summary>
        public ServiceInfo ServiceInfo { get; set; } = new ServiceInfo();

        /// <summary>
        /// Required. Layer configuration available for developers on hardware running applications
        /// </summary>
        public LayerManagerConfiguration ScreenConfiguration { get; set; } = new LayerManagerConfiguration();

        /// <summary>
        /// Version string assigned when the package information is loaded
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Required if UxComponents exist
        /// </summary>
        public HardwareConfiguration HardwareConfiguration { get; set; } = new HardwareConfiguration();

        /// <summary>
        /// Load a packageinformation from a json definition file
        /// </summary>
        /// <param name="path">The file path to the package information file</param>
        /// <returns>A loaded PackageInformation</returns>
        public static PackageInformation LoadPackageInformation(string path)
        {
            PackageInformation info = null;

            //Open archive as a zip to extract the file
            if (path.ToLower().EndsWith("opvpackage"))
            {
                using (FileStream stream = new FileStream(path, FileMode.Open))
                using (ZipArchive zipArchive = new ZipArchive(stream))
                {
                    var entry = zipArchive.Entries.FirstOrDefault(x => x.Name.ToLower().EndsWith("packageinfo.json"));
                    string temp = Path.GetTempFileName();

                    entry.ExtractToFile(temp, true);

                    info = ConfigurationFileLoader.LoadFile<PackageInformation>(temp);
                    File.Delete(temp);
                }
            }
            else
            {
                info = ConfigurationFileLoader.LoadFile<PackageInformation>(path);
            }


            info.Version = VersionUtility.GetAppVersionString();
            info.originalFilePath = Path.GetFullPath(path);
            return info;
        }

        /// <summary>
        /// Generates a full path to the package application file
        /// </summary>
        /// <returns></returns>
        public string GetApplicationFullPath()
        {
            var architectureFolder = PackageApplicationFolder;
            string path;

            //Use the file location to assume that the tooling is colocated with its source code target
            var pathForExe = Path.GetDirectoryName(originalFilePath);
            path = Path.Combine(pathForExe, architectureFolder);

            path = Path.GetFullPath(path);

            return path;
        }
        /// <summary>
        /// Generates the full path to the package file
        /// </summary>
        /// <returns></returns>
        public string GetOutputFullPath(bool isCustomPackage = false)
        {
            if (PackageOutputDirectory == null) return string.Empty;

            var cwd = Path.GetDirectoryName(originalFilePath);

            var architectureFolder = PackageOutputDirectory;
            var path = Path.Combine(cwd, architectureFolder);

            if (isCustomPackage)
                return Path.Combine(path, $"{PackageName}.custom{PackageType.GetFileExtension()}");
            else
                return Path.Combine(path, $"{PackageName}{PackageType.GetFileExtension()}");
        }
        /// <summary>
        /// Generates the package output file path relative to the directory of the package information file
        /// </summary>
        /// <returns></returns>
        public string GetOutputRelativePath(bool isCustomPackage = false) => PackageOutputDirectory == null ? string.Empty : Path.GetRelativePath(Path.GetDirectoryName(originalFilePath), GetOutputFullPath(isCustomPackage));

        /// <summary>
        /// Converts this object to a PackageHeader
        /// </summary>
        /// <returns></returns>
        internal PackageHeader CopyAsPackageHeader(string signingKey)
        {
            PackageHeader header = JsonUtility.Deserialize<PackageHeader>(JsonUtility.Serialize(this));

            //Encrypt sensitive data
            if (header.SecurityModelNumber?.Length > 0)
                header.SecurityModelNumberData = RSAEncryption.EncryptWithPEMKey(global::System.Text.Encoding.UTF8.GetBytes(header.SecurityModelNumber), signingKey, 2048);

            if (header.SecurityPassKey?.Length > 0)
                header.SecurityPassKeyData = RSAEncryption.EncryptWithPEMKey(global::System.Text.Encoding.UTF8.GetBytes(header.SecurityPassKey), signingKey, 2048);

            if (header.SecuritySerialNumber?.Length > 0)
                header.SecuritySerialNumberData = RSAEncryption.EncryptWithPEMKey(global::System.Text.Encoding.UTF8.GetBytes(header.SecuritySerialNumber), signingKey, 2048);

            return header;
        }

        /// <summary>
        /// Get package information path
        /// </summary>
        public string GetPackageInfoPath()
        {
            return originalFilePath;
        }

        /// <summary>
        /// Gets the package certificate path for the specified PackageSigningCertFile
        /// </summary>
        public string GetPackageCertPath()
        {
            return GetPackageCertPath(PackageSigningCertFile, KeyTypes.PackageSigningKey);
        }

        /// <summary>
        /// Gets any certificate from the local applicationdata folder
        /// </summary>
        public static string GetPackageCertPath(string keyName, KeyTypes type)
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), //appdata
                "AhsokaData",
                                  "AhsokaCerts",
                                  type == KeyTypes.PackageSigningKey ? $"{keyName}.appcert" : $"{keyName}.servicecert");
        }

        internal string GetPackageExtentionFolder()
        {
            if (ApplicationType == ApplicationType.Dotnet)
                return Path.Combine(Path.GetDirectoryName(GetPackageInfoPath()), "obj", ".extensions");
            return Path.Combine(Path.GetDirectoryName(GetPackageInfoPath()), ".extensions");
        }


        internal bool CanUseOptimizerdServiceManager()
        {
            if (!OperatingSystem.IsWindows())
                return false;
            //Currently we can only use this link with dotnet 8
            string standardOut, standardError;
            ProcessUtility.RunProcess("dotnet", $"--list-sdks", null, out standardOut, out standardError, -1);
            bool isDotnetCapable = standardOut.Contains("8.0.") && OptimizedServiceManager;

            //Only compatible frameworks
            return isDotnetCapable
                && (PlatformFamily == PlatformFamily.Windows64
                || PlatformFamily == PlatformFamily.OpenViewLinux
                || PlatformFamily == PlatformFamily.OpenViewEmbedded32
                );
        }
    }


    /// <summary>
    /// Dot net specific parameters for building 
    /// </summary>
    public class DotNetInformation
    {
        public string ProjectPath { get; set; }

        public string PublishProfile { get; set; }
    }

    /// <summary>
    /// Native specific parameters for building 
    /// </summary>
    public class CppInformation
    {
        public string ProjectPath { get; set; }
        public CPPProjectType ProjectType { get; set; }
    }

    public class ServiceInfo
    {
        public RuntimeConfiguration RuntimeConfiguration { get; set; } = new RuntimeConfiguration();
        public List<StartupEnvironmentValue> EnvironmentValues { get; set; } = new List<StartupEnvironmentValue>();
    }

    public class StartupEnvironmentValue
    {
        public string VariableName { get; set; }
        public string VariableValue { get; set; }
    }

    /// <summary>
    /// Package key information, used to pass key information with keytype
    /// </summary>
    public class DeviceKeyInfo
    {
        public KeyTypes KeyTypes { get; set; }
        public string PublicKey { get; set; }
        public string PrivateKey { get; set; }
    }

    /// <summary>
    /// Specifies packages are built for use with OpenView. Update the properties with the project paths relative to the directory with the PackageInformation.json file.
    /// </summary>
    public class CustomPackageInfo
    {
        /// <summary>
        /// True if the application package should be included a delta (no other package embedded)
        /// </summary>
        public bool IncludeApplication { get; set; }

        /// <summary>
        /// True if the a boot logo should be included in the package.
        /// </summary>
        public bool IncludeBootLogo { get; set; }

        /// <summary>
        /// True if the installer UI should be included in the package.
        /// </summary>
        public bool IncludeInstallerUI { get; set; }

        /// <summary>
        /// True if the firmware update information should be included in the package.
        /// </summary>
        public bool IncludeFirmwareUpdate { get; set; }

        /// <summary>
        /// Required if IncludeFirmwareUpdate is true.
        /// </summary>
        public string FirmwareUpgradePath { get; set; }

        /// <summary>
        /// Required if IncludeInstallerUI is true.
        /// </summary>
        public string InstallerUpgradePath { get; set; }
    }


}
