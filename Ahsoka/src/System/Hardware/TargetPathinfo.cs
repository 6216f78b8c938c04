
namespace Ahsoka.System.Hardware;

/// <summary>
/// Provides information about paths at runtime
/// </summary>
public class TargetPathInfo
{
    private readonly HardwareInfo hardwareInformation;

    internal TargetPathInfo(HardwareInfo hardwareInfo) => hardwareInformation = hardwareInfo;

    /// <summary>
    /// Gets the path to an Ahsoka directory
    /// </summary>
    /// <param name="path">the Ahsoka path to get</param>
    public string GetRootPaths(RootPaths path)
    {
        // Every root is <RootPath>/<name>; an unlisted enum value maps to "<RootPath>/unknown"
        // instead of throwing.
        var result = path switch
        {
            RootPaths.CloudRoot => GetAhsokaPath("cloud"),
            RootPaths.ApplicationRoot => GetAhsokaPath("current"),
            RootPaths.BackupRoot => GetAhsokaPath("backup"),
            RootPaths.TempRoot => GetAhsokaPath("tmp"),
            RootPaths.FactoryRoot => GetAhsokaPath("factory"),
            RootPaths.FieldRoot => GetAhsokaPath("field"),
            RootPaths.LogRoot => GetAhsokaPath("log"),
            RootPaths.ServiceDataRoot => GetAhsokaPath("service"),
            _ => GetAhsokaPath("unknown"),
        };
        return result;
    }

    /// <summary>
    /// Gets the path to install important files
    /// </summary>
    /// <param name="path">the path to locate </param>
    /// <param name="factory">indicates if to locate the path in the Ahsoka factory (true) or field (false) directories</param>
    public string GetInstallerPath(InstallerPaths path, bool factory =  true)
    {
        // The signing key, command line and default paths always resolve under factory; only the
        // installer UI entries honour the factory flag.
        var factoryRoot = GetRootPaths(RootPaths.FactoryRoot);
        var fieldRoot = GetRootPaths(RootPaths.FieldRoot);

        switch (path)
        {
            case InstallerPaths.ApplicationSigningKeyPath:
                return factoryRoot + "/signing_key.appcert";
            case InstallerPaths.WatchFolder:
                // GetAhsokaPath never returns null, so the fallback never applies.
                return GetAhsokaPath("watcher")??"";
            case InstallerPaths.InstallerUIRoot:
            {
                if( factory)
                {
                    return factoryRoot + "/installerui";
                }

                return fieldRoot + "/installerui";
            }
            case InstallerPaths.InstallerUIExecutablePath:
            {

                if (factory)
                {
                    return factoryRoot + "/installerui/Ahsoka.Installer.UI";
                }

                return fieldRoot + "/installerui/Ahsoka.Installer.UI";
            }
            case InstallerPaths.CommandLineRoot: return factoryRoot + "/commandline";
            case InstallerPaths.CommandLineExecutablePath: return factoryRoot + "/commandline/Ahsoka.CommandLine";
            case InstallerPaths.BootLogoFileName:

                // Windows keeps the splash under the Ahsoka root; everywhere else uses the fixed
                // psplash location.
                if(OperatingSystem.IsWindows())
                {
                    return GetAhsokaPath("logo") + "/splash.png";
                }
                return "/usr/share/psplash/splash.png";
            
            case InstallerPaths.ApplicationVersion: return Path.Combine(GetRootPaths(RootPaths.ApplicationRoot), ".appinfo", "AppVersion.txt");
            case InstallerPaths.ServiceSecurityFile: return Path.Combine(GetRootPaths(RootPaths.ApplicationRoot), ".appinfo", "ServiceKey.info");
            case InstallerPaths.ApplicationDescription: return Path.Combine(GetRootPaths(RootPaths.ApplicationRoot), ".appinfo", "AppDescription.txt");
            case InstallerPaths.ApplicationName: return Path.Combine(GetRootPaths(RootPaths.ApplicationRoot), ".appinfo", "AppName.txt");
            case InstallerPaths.ApplicationType: return Path.Combine(GetRootPaths(RootPaths.ApplicationRoot), ".appinfo", "AppType.txt"); 
            case InstallerPaths.StartConfig: return Path.Combine(GetRootPaths(RootPaths.ApplicationRoot), ".appinfo", "AutoStartServiceConfig.pbuff");
            case InstallerPaths.CoProcessorApplicationPath: return Path.Combine(GetRootPaths(RootPaths.ApplicationRoot), ".coprocessor");

            case InstallerPaths.InstallerVersion:
            {
                if( factory)
                {
                    return factoryRoot + "/installerui/InstallerVersion.txt";
                }
                 return fieldRoot + "/installerui/InstallerVersion.txt";
            }
            // Absolute path, independent of RootPath.
            case InstallerPaths.FirmwareUpgradePath: return "/usr/local/Ahsoka/upgrade";
        }

        // Unhandled values return the factory root.
        return factoryRoot;
    }

    /// <summary>
    /// Gets the path to a cloud service on the system
    /// </summary>
    /// <param name="path">the cloud path to get</param>
    public string GetCloudPath(CloudPaths path)
    {
        var root = GetRootPaths(RootPaths.CloudRoot);
        switch (path)
        {
            case CloudPaths.SparkSubscriptionFile: return root + "/SparkSubscription.json";
            case CloudPaths.FactorySubscriptionFile: return root + "/SparkFactorySubscription.json";
        }
        return root;
    }

    /// <summary>
    /// Gets the path to a factory file stored on the system
    /// </summary>
    /// <param name="path">the required factory path</param>
    public string GetFactoryPath(FactoryPaths path)
    {
        var rootFactoryPath = GetRootPaths(RootPaths.FactoryRoot);
        // Hardware files sit under <RootPath>/factory/hardware, for example
        // ".../factory/hardware/Manifest.sig".
        var rootHardwarePath = rootFactoryPath + "/hardware";
        var result = path switch
        {
            FactoryPaths.HardwareRoot => rootHardwarePath,
            FactoryPaths.HardwareInformationFile => rootHardwarePath + "/" + "HardwareConfiguration.json",
            FactoryPaths.HardwareDeviceSigningKeyPEMFile => rootHardwarePath + "/" + "DeviceKeyPEM.cert.enc",
            FactoryPaths.HardwareDeviceSigningPublicKeyPEMFile => rootHardwarePath + "/" + "DevicePublicKeyPEM.cert.enc",
            FactoryPaths.HardwareManifestFile => rootHardwarePath + "/" + "Manifest.info",
            FactoryPaths.HardwareManifestSignatureFile => rootHardwarePath + "/" + "Manifest.sig",
            FactoryPaths.ModuleLicenseFile => rootHardwarePath + "/" + "ModuleLicenseInfo.pbuff",

            FactoryPaths.HardwareDeviceSigningXmlKeyFile => rootHardwarePath + "/" + "DeviceKey.cert",
            FactoryPaths.HardwareDeviceSigningXmlPublicKeyFile => rootHardwarePath + "/" + "DevicePublicKey.cert",
            _ => rootFactoryPath
        };
        return result;
    }

    /// <summary>
    /// Gets the path to a runtime service data file
    /// </summary>
    /// <param name="path">the required service data path</param>
    public string GetServiceDataPath(ServiceDataPaths path)
    {
        var root = (GetAhsokaPath("service") ?? "");
        var result = path switch
        {
            ServiceDataPaths.NetworkProfileFolder => root + "/network/profiles",
            _ => root
        };

        return result;
    }

    /// <summary>
    /// Gets the path to a service data folder using the service name
    /// </summary>
    /// <param name="serviceName">the application service name without the dot extension</param>

    public string GetServiceDataPath(string serviceName)
    {
        var root = (GetAhsokaPath("service") ?? "");
        var folderPath = root + "/"+ serviceName;
        // Creates the folder as a side effect, so callers can write to it straight away.
        if(!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }
        return folderPath;
    }

    /// <summary>
    /// Gets a unique non-temporary file name 
    /// </summary>
    public string GetTempFileName()
    {
        var tempRoot = GetRootPaths(RootPaths.TempRoot);
        if(!Directory.Exists(tempRoot))
        {
            Directory.CreateDirectory(tempRoot);
        }
        // Uses only the first 8 hex characters of a GUID, so names are short but not guaranteed
        // unique.
        return Path.Combine(tempRoot, Guid.NewGuid().ToString().Substring(0,8));
    }

    /// <summary>
    /// Gets the root path on the target platform 
    /// </summary>
    /// <param name="path">the path on the platform</param>

    public string GetAhsokaPath(string path)
    {
        // RootPath may contain environment variables such as %HOME%; a null RootPath makes this
        // throw.
        var expanded = Environment.ExpandEnvironmentVariables(hardwareInformation.FactoryInfo.RootPath);
        return expanded + "/" + path;
    }
}
