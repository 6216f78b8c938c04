/*
 * Describes OpenView Linux display hardware. It maps install components to Spark-hosted resource
 * paths, downloads and unpacks the display firmware on demand, and builds installs by running the
 * command-line packager bundled in that firmware. Version strings, the firmware folder and the BSP
 * version are cached in static fields shared by every instance, so whichever caller fills them
 * first fills them for all. DownloadIfNeeded sets the firmware folder that OnCreateInstallPackage
 * later builds tool and runtime paths from, so it has to run first, for instance through reading
 * AppVersion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ahsoka.System.Hardware;
using Ahsoka.Installer;
using Ahsoka.System;
using Ahsoka.Utility;
using LanbeTro.Core.Client;
using IxtaTix.Core.Framework;
using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;
using System.Diagnostics;
using System.IO.Compression;
using System.Reflection;
using System.Runtime;
using System.Text;
using PackageType = IxtaTix.Core.NextGenPackage.PackageType;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public abstract class OpenViewHardwareDefinitionBase : DisplayHardwareDefinitionBase
    {

        #region Constants
        /// <summary>
        /// Folder holding the extracted firmware archive; it is empty until DownloadIfNeeded sets
        /// it, and it is shared by every instance because it is static.
        /// </summary>
        static string firmwarePath = string.Empty;
        /// <summary>
        /// Static caches for the version strings; an empty value means not computed yet, so each is
        /// filled on first use and then reused by all instances.
        /// </summary>
        static string ahsokaLibVersion = string.Empty;
        static string ahsokaBSPVersion = string.Empty;
        static string ahsokaPVRuntimeVersion = string.Empty;
        /// <summary>
        /// Fixed host and user handed to the packager as the target connection when a Prep package
        /// is built.
        /// </summary>
        private static readonly string OpvHostName = "192.168.7.1", OpvUserName = "root";

        /// <summary>
        /// Both filenames are read straight from HardwareModel on each access.
        /// </summary>
        protected string BootloaderFilename { get { return HardwareModel.BootloaderFilename; } }
        protected string BootloaderPackage { get { return HardwareModel.BootloaderPackage; } }

        #endregion

        #region Public Properties

        /// <summary>
        /// Each read builds a fresh list: the configuration manifest placed under
        /// /configurationInfo/, followed by whatever AddManifestItems appends.
        /// </summary>
        public override IEnumerable<FileDefinition> AdditionalInstallFiles
        {
            get
            {
                var files = new List<FileDefinition>();
                var manifestFile = new FileDefinition
                {
                    FileName = "configuration.manifest",
                    TarPath = "/configurationInfo/",
                    File = HardwareDefinitionBase.CreateManifestData(SerializerFormats.LargeDeviceFormat).ToArray()
                };
                files.Add(manifestFile);
                AddManifestItems(files);
                return files;
            }
        }
        /// <summary>
        /// The loader version is the minimum BSP version cached by OnPrepareDefinition, so it stays
        /// empty until that has run once.
        /// </summary>
        public override string LoaderVersion { get { return ahsokaBSPVersion; } }
        /// <summary>
        /// AppVersion and InternalControllerFirmwareVersion both come from the firmware's version
        /// file, which can trigger a firmware download on first read; OSVersion comes from the
        /// loaded Ahsoka.Core assembly.
        /// </summary>
        public override string AppVersion { get { return GetAhsokaRuntimeVersion(); } }
        public override string OSVersion { get { return GetAhsokaSDKVersion(); } }
        public override string TouchVersion
        {
            get
            {
                // The touch version is the text that follows the "Touch: " label in the version
                // resource.
                var versionString = GetVersionResource(HardwareModel.VersionResourceInfo);
                return HardwareDefinitionBase.ExtractVersion("Touch: ", versionString);
            }
        }
        public override string InternalControllerFirmwareVersion { get { return GetAhsokaRuntimeVersion(); } }

        #endregion

        /// <summary>
        /// Maps each component type to its resource descriptor string from the hardware message;
        /// GetSparkResource resolves the entries through GetResource.
        /// </summary>
        private Dictionary<ComponentType, string> ResourceLocation { get; set; }

        /// <summary>
        /// Constructs an openview hardware definition based on an H.D. Message.
        /// </summary>
        /// <param name="hardwareDefinition">Hardware Definition</param>
        public OpenViewHardwareDefinitionBase(HardwareDefinition hardwareDefinition) : base(hardwareDefinition)
        {
            // The definition name is registered in the M2 hardware list before the resource map is
            // built.
            HardwareApplication.AddM2HardwareList(hardwareDefinition.DefinitionName);
            ResourceLocation = new();
            foreach (var installComponentReference in hardwareDefinition.ResourceLocations)
            {
                // Dictionary.Add throws ArgumentException if the message lists the same component
                // type twice.
                ResourceLocation.Add(installComponentReference.ComponentType, installComponentReference.ResourceLocation);
            }
        }
        private string GetAhsokaRuntimeVersion()
        {
            // Only the first call reads the file; later calls return the cached string, unless the
            // file content trimmed to nothing.
            if (ahsokaPVRuntimeVersion == string.Empty)
            {
                // The version file exists only after the firmware archive has been extracted, so
                // extraction has to happen before the file is read.
                DownloadIfNeeded();
                var versionFile = GetResource(HardwareModel.VersionResourceInfo);
                ahsokaPVRuntimeVersion = Encoding.UTF8.GetString(File.ReadAllBytes(versionFile)).Trim();
                string[] versionComponents = ahsokaPVRuntimeVersion.Split('.', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                if (versionComponents.Length >= 4)
                {
                    ahsokaPVRuntimeVersion = $"{versionComponents[0]}.{versionComponents[1]}.{versionComponents[3]}";
                }
            }
            return ahsokaPVRuntimeVersion;
        }
        internal override void DownloadIfNeeded()
        {
            // firmwarePath is set on every call, before the early return, so later tool and
            // runtime paths resolve even when nothing needs downloading.
            firmwarePath = Path.GetDirectoryName(GetSparkResource(ComponentType.LocomotiveFirmware));
            var versionFile = GetResource(HardwareModel.VersionResourceInfo);
            // An existing version file is taken to mean the archive is already extracted.
            if (File.Exists(versionFile))
            {
                return;
            }
            // The release is fetched only when the Spark service reports that it is needed, with
            // download progress forwarded to the status display.
            if (IxtaTixSparkService.FirmwareNeedsDownload("OpenView Display Firmware"))
            {
                var progress = new Progress<ProgressStatusInfo>(progress =>
                {
                    ConfigurationService.DisplayStatus(progress.Percent, progress.Description);
                });
                IxtaTixSparkService.DownloadFirmwareRelease("OpenView Display Firmware", progress);
            }
            // The archive is unpacked into its own folder, which is where the version file and the
            // later runtime and tool paths are looked up.
            ZipFile.ExtractToDirectory(GetSparkResource(ComponentType.LocomotiveFirmware), firmwarePath);
        }
        private static string GetAhsokaSDKVersion()
        {
            // Scans every loaded assembly without breaking, so the last match prefixed Ahsoka.Core
            // wins; if none is loaded, the cache stays empty and the scan repeats on the next
            // call.
            if (ahsokaLibVersion == string.Empty)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var name = assembly.GetName();
                    if (name.Name.StartsWith("Ahsoka.Core"))
                    {
                        ahsokaLibVersion = name.Version.ToString();
                        string[] versionComponents = ahsokaLibVersion.Split('.', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                        if (versionComponents.Length >= 4)
                        {
                            ahsokaLibVersion = $"{versionComponents[0]}.{versionComponents[1]}.{versionComponents[3]}";
                        }
                    }
                }
            }
            return ahsokaLibVersion;
        }

        protected override void OnPrepareDefinition()
        {
            base.OnPrepareDefinition();
            // Only the OpenPV conduit is offered: the conduit list is cleared and given that
            // single entry, and it becomes the selected conduit that LoadInstall later sends
            // through.
            CommunicationConduit conduit = CommunicationConduit.Conduits[ConduitTypes.OpenPVConduit];
            Conduits.Clear();
            Conduits.Add(conduit);
            SelectedCommuncationConduit = conduit;

            // The BSP minimum version is read once from the OpenView Linux firmware prerequisites
            // and cached statically.
            if (ahsokaBSPVersion == string.Empty)
            {
                ahsokaBSPVersion = Ahsoka.FirmwarePreRequisites.GetBSPInfo(PlatformFamily.OpenViewLinux)!.MinVersion;
            }
            // The RS485 choices are the standard rates from 2400 to 115200 baud, each shown as
            // text and stored as its numeric value.
            CommunicationCapabilities.SupportedRS485BaudRates = new ConfigListItemCollection()
            {
                { "2400", 2400 }, { "4800", 4800 }, { "9600", 9600 }, { "19200", 19200 }, { "38400", 38400 }, { "57600", 57600 }, { "115200", 115200 }
            };
        }

        internal override void UpdateIPDefaults()
        {
            // Resets the configuration's TCP/IP setup to the OpenView default address with a
            // 24-bit subnet mask.
            ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigIPAddress = "192.168.7.1";
            ConfigurationService.CurrentConfiguration.ConfigurationInformation.TcpipSetupData.ConfigSubnetMask = "255.255.255.0";
        }

        /// <summary>
        /// Called before an open view configuration is saved for open view Spark Installation.
        /// </summary>
        /// <param name="configuration"></param>
        public override void VerifyConfiguration(ConfigurationRoot configuration)
        {
            // Walks the configuration held by ConfigurationService. For every application action
            // named Process, each event or state action that refers to it by GUID is detached, and
            // only then does the base verification run.
            foreach (var app in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications)
            {
                foreach (var action in app.AppActions)
                {
                    if (action.ActionName == "Process")
                    {
                        // Grab the configuration event action that is in this application action
                        // then remove it from which ever configuration event it's living in.
                        var configurationEventActions = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<ConfigurationEventAction>();
                        foreach (var configurationEventAction in configurationEventActions)
                        {
                            // Event actions refer to application actions by GUID string; a match
                            // is removed from whichever parent it has, an event or an action
                            // activity, and the null-conditional calls skip the kind of parent it
                            // lacks.
                            if (configurationEventAction.ActionName == action.GuidAsString)
                            {
                                configurationEventAction.GetParent<ConfigurationEventBase>()?.EventActions.Remove(configurationEventAction);
                                configurationEventAction.GetParent<ActionActivity>()?.EventActions.Remove(configurationEventAction);
                            }
                        }
                        var stateActions = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<StateAction>();
                        foreach (var stateAction in stateActions)
                        {
                            // State actions that match the GUID are removed from their owning
                            // state.
                            if (stateAction.ActionName == action.GuidAsString)
                            {
                                stateAction.GetParent<State>()!.StateActions.Remove(stateAction);
                            }
                        }
                    }
                }
            }
            base.VerifyConfiguration(configuration);
        }

        /// <summary>
        /// This will be called when the user collects a configuration prior
        /// to Spark installing.
        /// </summary>
        /// <param name="validationItems">Pass items to ALERT the user.</param>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource? cancellationTokenSource = null)
        {
            if (ConfigurationService.CurrentConfiguration.DeviceConfiguration != null)
            {
                return;
            }
        }

        #region Install Definitions

        /// <summary>
        /// The install types for this hardware definition
        /// </summary>
        public static List<InstallComponentInfo> FullInstallComponentTypes
        {
            get
            {
                // Each getter returns a new list, so callers may change it without affecting later
                // reads; a Full install carries only the locomotive firmware file.
                return [
                    new InstallComponentInfo()
                    {
                        ComponentType = ComponentType.LocomotiveFirmware,
                        DataType = ComponentDataType.File
                    }
                ];
            }
        }

        /// <summary>
        /// The install types for this hardware definition
        /// </summary>
        public static List<InstallComponentInfo> PrepComponentTypes
        {
            get
            {
                return [
                    new InstallComponentInfo()
                    {
                        // A Prep install carries only the prep archive file.
                        ComponentType = ComponentType.PrepArchive,
                        DataType = ComponentDataType.File
                    }
                ];
            }
        }

        /// <summary>
        /// The install types for this hardware definition
        /// </summary>
        public static List<InstallComponentInfo> CustomComponentTypes { get { return []; } }


        public override List<IxtaTixPackageTypes> TargetPackageTypes
        {
            get
            {
                List<IxtaTixPackageTypes> packages = new();
                // Full and Prep are always targeted; the bootloader package is added only when the
                // installation is both an all-install and internal.
                if (ConfigurationService.IsAllInstallation && ConfigurationService.IsInternal)
                {
                    packages.Add(IxtaTixPackageTypes.Full);
                    packages.Add(IxtaTixPackageTypes.Prep);
                    packages.Add(IxtaTixPackageTypes.BootLoader);
                }
                else
                {
                    packages.Add(IxtaTixPackageTypes.Full);
                    packages.Add(IxtaTixPackageTypes.Prep);
                }
                return packages;
            }
        }


        public override List<PackageType> SupportedInstallPackageTypes
        {
            get
            {
                // ToughTouch25V2 hardware gets every package type except the bootloader package;
                // all other families get every PackageType value.
                if (HardwareModel.OTP.OtpHardwareFamily == HardwareFamilyType.ToughTouch25V2)
                {
                    return ((PackageType[])Enum.GetValues(typeof(PackageType))).Where(x => x != PackageType.BootLoaderPackage).ToList();                    
                }
                else
                {
                    return ((PackageType[])Enum.GetValues(typeof(PackageType))).ToList();
                }
            }
        }


        protected override bool OnPrepareInstallFiles(IxtaTixPackageTypes installType)
        {
            Progress<ProgressStatusInfo> progress = new(progress =>
            {
                ConfigurationService.DisplayStatus(progress.Percent, progress.Description);
            });

            // Every install type triggers the same firmware release download, and its result
            // decides whether preparation succeeded.
            return IxtaTixSparkService.DownloadFirmwareRelease("OpenView Display Firmware", progress);
        }

        /// <summary>
        /// Creates the install package of the given type at the output path.
        /// </summary>
        /// <param name="outputPath"></param>
        /// <param name="cancellationTokenSource">The token source to check for task cancellation.</param>
        /// <exception cref="OperationCanceledException"></exception>
        /// <exception cref="ApplicationException"></exception>
        protected override void OnCreateInstallPackage(IxtaTixPackageTypes installType, string outputPath, CancellationTokenSource? cancellationTokenSource = null)
        {
            Progress<string> progress = new(progress => ConfigurationService.DisplayStatus(0, progress));
            // First throws if no SystemData entity is gathered; its disabled production components
            // filter the custom component list.
            var systemData = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<SystemData>(true, false).First();

            // Compact the large object heap so the firmware file can be cached in a space big enough.
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            // GC.Collect forces the blocking full collection in which the one-time compaction mode
            // takes effect, after which the runtime resets the mode.
            GC.Collect();
            List<InstallComponentInfo> componentList = new();
            if (installType == IxtaTixPackageTypes.Full)
            {
                foreach (var componentInfo in FullInstallComponentTypes)
                {
                    componentList.Add(componentInfo);
                }
            }
            else if (installType == IxtaTixPackageTypes.Prep)
            {
                foreach (var componentInfo in PrepComponentTypes)
                {
                    componentList.Add(componentInfo);
                }
            }
            else
            {
                foreach (var componentInfo in CustomComponentTypes)
                {
                    if (componentInfo.Required || !systemData.DisabledProductionComponents.Any(x => (int)x.ComponentType == (int)componentInfo.ComponentType))
                    {
                        componentList.Add(componentInfo);
                    }
                }
            }

            // Without a token source, the processes run with CancellationToken.None, which can
            // never be cancelled.
            var cancellationToken = cancellationTokenSource?.Token ?? CancellationToken.None;

            if (installType == IxtaTixPackageTypes.Prep)
            {
                // The Prep path hands the packager two JSON temp files: the target connection for
                // OpenView Linux under this definition's name, and the current Spark
                // authorization.
                var targetConnectionInfo = new TargetConnectionInfo
                {
                    PlatformFamily = PlatformFamily.OpenViewLinux,
                    PlatformQualifier = DefinitionName,
                    HostName = OpvHostName,
                    UserName = OpvUserName,
                };
                var targetInfoJson = JsonUtility.Serialize(targetConnectionInfo);
                var targetInfoTempFile = Path.GetTempFileName();
                File.WriteAllText(targetInfoTempFile, targetInfoJson);

                var sparkConnectionInfo = new Ahsoka.Spark.SparkConnectionInfo
                {
                    CurrentAuthorization = SparkAccountClient.SharedSparkClient.CurrentAuthorization,
                    Url = "device-cloud.example"
                };
                var sparkConnectionInfoJson = JsonUtility.Serialize(sparkConnectionInfo);
                var sparkTempFile = Path.GetTempFileName();
                File.WriteAllText(sparkTempFile, sparkConnectionInfoJson);

                // The packager executable lives inside the extracted firmware, so firmwarePath
                // must already have been set by DownloadIfNeeded.
                var exe = Path.Combine(firmwarePath, @"PlatformSupport\Windows64_TargetSupport\CommandLine\Ahsoka.CommandLine.exe");
                var args = $"--Prep \"{targetInfoTempFile}\" \"{sparkTempFile}\"";
                var tempConfigFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                var folder = Path.Combine(tempConfigFolder, "configuration");
                Directory.CreateDirectory(tempConfigFolder);
                Directory.CreateDirectory(folder);

                // Each output line from the tool is shown at a fixed 50 percent.
                IProgress<CommandOutput> outputProgress = new Progress<CommandOutput>(info => ConfigurationService.DisplayStatus(50, info.Data));
                // The packager runs to completion before the temp files below are deleted.
                ProcessUtility.RunProcessAsync(exe, args, tempConfigFolder, outputProgress, cancellationToken).GetAwaiter().GetResult();
                File.Delete(sparkTempFile);
                File.Delete(targetInfoTempFile);
            }
            if (installType == IxtaTixPackageTypes.Full)
            {
                // The staging folder holds configuration files under configuration, runtime
                // binaries under application, and the package info file at its root.
                var tempConfigFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                var folder = Path.Combine(tempConfigFolder, "configuration");
                Directory.CreateDirectory(tempConfigFolder);
                Directory.CreateDirectory(folder);

                ConfigurationService.DisplayStatus(10, "Generating Application");
                var tempfile = Framework.Utility.ConfigurationPath.GetTempFileName();
                var filestream = new FileStream(tempfile, FileMode.Create);
                // The configuration is generated as a tar.gz into a temp file stream, which is
                // rewound so that extraction reads it from the beginning.
                TarFileGenerator.CreateTarFile(filestream, IxtaTixPackageTypes.Invalid, cancellationTokenSource: cancellationTokenSource);
                filestream.Seek(0, SeekOrigin.Begin);
                ConfigurationService.DisplayStatus(20, "Extracting to Ahsoka Work Area");
                // Extraction yields relative paths mapped to file bytes; each is written below the
                // configuration folder, with any missing subfolders created first.
                var items = TarUtilities.ExtractTARGZFileToDictionary(filestream, cancellationTokenSource: cancellationTokenSource);

                foreach (var item in items)
                {
                    var fullFile = Path.Combine(folder, item.Key);
                    var directory = Path.GetDirectoryName(fullFile);
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory!);
                    }
                    File.WriteAllBytes(fullFile, item.Value);
                }

                //Add the firmware
                ConfigurationService.DisplayStatus(30, "Adding Runtime Binaries");
                var runtimeFiles = Path.Combine(firmwarePath, "RuntimeBinary");
                var runtimeFolder = Path.Combine(tempConfigFolder, "application");
                Directory.CreateDirectory(runtimeFolder);
                // The whole RuntimeBinary folder from the firmware is copied into application with
                // overwriting, and copy messages go to the status display at 0 percent.
                FileUtilities.CopyDirectory(runtimeFiles, runtimeFolder, true, progress, "");

                ConfigurationService.DisplayStatus(40, "Generating OpenPV Application Package");
                // The package info template shipped with the runtime binaries is loaded, filled
                // with this configuration's platform, folders, name and version, then written to
                // the staging root.
                var packageInfoFile = Path.Combine(runtimeFiles, "OpenLinuxST.PackageInfo.json");
                var packageInfoJson = JsonUtility.Deserialize<PackageInformation>(File.ReadAllText(packageInfoFile));
                packageInfoJson.PlatformFamily = PlatformFamily.OpenViewLinux;
                packageInfoJson.PlatformQualifier = DefinitionName;
                packageInfoJson.PackageApplicationFolder = tempConfigFolder;
                // Output directory and package name are split from outputPath, e.g.
                // out/Cfg.Full.pkg gives folder out and name Cfg.Full, so the tool is expected to
                // write back to outputPath, which is checked afterwards.
                packageInfoJson.PackageOutputDirectory = Path.GetDirectoryName(outputPath)!;
                packageInfoJson.PackageName = Path.GetFileNameWithoutExtension(outputPath);
                packageInfoJson.ApplicationVersion = ConfigurationService.CurrentConfiguration.ConfigurationVersion.ToString();
                // ExecCommand gets an application/ prefix because the runtime binaries were copied
                // into the application subfolder.
                packageInfoJson.ExecCommand = $"application/{packageInfoJson.ExecCommand}";

                // Write the logo to the package so we keep it.
                if (ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.DeviceBootImageInstance != IxtaTix.ObjectModel.Framework.ImageInstance.Empty)
                {
                    File.WriteAllBytes(Path.Combine(tempConfigFolder, "logo.png"), ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.DeviceBootImageInstance.GetProcessedImageData());
                }
                packageInfoFile = Path.Combine(tempConfigFolder, "OpenLinuxST.PackageInfo.json");
                File.WriteAllText(packageInfoFile, JsonUtility.Serialize(packageInfoJson));

                var exe = Path.Combine(firmwarePath, @"PlatformSupport\Windows64_TargetSupport\CommandLine\Ahsoka.CommandLine.exe");
                var args = $"--Package \"{tempConfigFolder}\" \"{packageInfoFile}\"";

                IProgress<CommandOutput> outputProgress = new Progress<CommandOutput>(info => ConfigurationService.DisplayStatus(50, info.Data));
                ProcessUtility.RunProcessAsync(exe, args, tempConfigFolder, outputProgress, cancellationToken).GetAwaiter().GetResult();

                // Cancellation is checked after the packager exits and surfaces as
                // OperationCanceledException.
                if (cancellationTokenSource is { Token.IsCancellationRequested: true })
                {
                    throw new OperationCanceledException(cancellationTokenSource.Token);
                }

                // The staging folder is deleted before the output is checked, so a missing package
                // is reported as an ApplicationException that points to the log.
                Directory.Delete(tempConfigFolder, true);
                //Next we need to verify some files exist.
                if (!File.Exists(outputPath))
                {
                    throw new ApplicationException("The configuration was not generated, see log for information about the failure.");
                }
            }
        }


        /// <summary>
        /// Uploads the install to the gauge.
        /// </summary>
        /// <param name="fileStream"></param>
        public override void LoadInstall(Stream fileStream)
        {
            ConfigurationService.DisplayStatus(0, "Beginning Package Upload...");
            // The upload goes through the selected conduit, which OnPrepareDefinition sets to the
            // OpenPV conduit.
            ConfigurationService.CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit!.SendInstall(fileStream);
        }

        /// <summary>
        /// Gets a writeable path for an install to exist.
        /// </summary>
        /// <param name="installType"></param>
        /// <returns></returns>
        protected override string OnGetInstallWorkingFilePath(IxtaTixPackageTypes installType)
        {
            var path = ConfigurationPath.GetPackageDirectory(ConfigurationService.CurrentConfiguration.FileNameWithoutExtension);
            // The extension is always the FullPackage one, and the install type goes into the
            // name: configuration Cfg with Prep gives Cfg.Prep plus that extension, under the
            // package folder for the configuration's file name.
            var extension = PackageTypeExtensions.GetFileExtension(PackageType.FullPackage);
            return Path.Combine(path, $"{ConfigurationService.CurrentConfiguration.ConfigurationName}.{installType}{extension}");
        }

        #endregion


        public override PackageInformation CreateOpenPVPackageInfo()
        {
            // Describes a software package for OpenView Linux with no application folder, no
            // security, structure version 1 and output in the current directory, using the
            // application version for both version fields.
            var packageInfoFile = new PackageInformation
            {
                Version = ConfigurationService.ApplicationVersion,
                ApplicationType = ApplicationType.NotApplicable,
                PackageApplicationFolder = "",
                PackageOutputDirectory = ".",
                PackageType = Ahsoka.Installer.PackageType.Software,
                ExecCommand = "",
                PackageName = ConfigurationService.CurrentConfiguration.ConfigurationName,
                ApplicationVersion = ConfigurationService.ApplicationVersion,
                DotNetInfo = null,
                PackageStructureVersion = 1,
                PlatformFamily = PlatformFamily.OpenViewLinux,
                PlatformQualifier = ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName,
                SecurityMode = Ahsoka.Installer.SecurityModes.None,
                Components = null
            };
            return packageInfoFile;
        }


        public string GetSparkResource(ComponentType component)
        {
            // TryGetValue leaves location null for an unmapped component, and GetResource then
            // throws when it splits that null.
            ResourceLocation.TryGetValue(component, out string? location);
            return GetResource(location);
        }

        internal static string GetResource(string? infoString)
        {
            // The descriptor is comma separated as kind, file name, subfolder; for example
            // "SparkBinary,fw.zip,Releases" resolves to Releases/fw.zip under the OpenView
            // firmware channel's local path.
            string[] resources = infoString!.Split(',');
            // The kind is parsed case-insensitively; an unknown name makes Enum.Parse throw, and
            // any kind other than SparkBinary raises ApplicationException.
            var location = (ResourceLocationType)Enum.Parse(typeof(ResourceLocationType), resources[0], true);
            if (location == ResourceLocationType.SparkBinary)
            {
                return Path.Combine(IxtaTixSparkService.GetChannelLocalPath("OpenView Display Firmware"), resources[2], resources[1]);
            }
            else
            {
                throw new ApplicationException("Resources for OpenView must be located in a Spark Binary Package");
            }
        }
    }
}
