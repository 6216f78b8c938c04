/*
 * Serves system-level requests: echo, running-service statistics, hardware and version info,
 * application upload, shutdown or reboot, brightness and boot logo. The constructor picks a
 * platform interop object first, because loading settings reads the current brightness through it.
 * It then applies the stored brightness, reads application info and gathers version strings, which
 * are also pushed into the service cache. Incoming requests are routed by transport id to one
 * handler each. Uploads are tracked by FileTransferServiceHelper across the load, data and cancel
 * messages. A finished upload raises AutoLoadReceived. Brightness changes are written to a JSON
 * settings file only when the request asks to persist.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.Services;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using Ahsoka.Installer.Components;
using Ahsoka.Services.System.Platform;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ahsoka.Services.System
{
    [AhsokaService(Name)]
    public class SystemService : AhsokaServiceBase<SystemMessageTypes.Ids>
    {
        internal const string Name = "SystemService";

        /// <summary>
        /// True when the installer UI executable path ends with this application's name; reported
        /// in the hardware info reply.
        /// </summary>
        private bool isInstaller = false;

        /// <summary>
        /// Static, so the signing key is fetched at most once per process and shared by every
        /// instance; it stays null on desktop platforms.
        /// </summary>
        private static string deviceSigningKey = null;

        /// <summary>
        /// Raised after the last chunk of an upload succeeds, with the path inside the installer
        /// watch folder.
        /// </summary>
        public event EventHandler<LoadApplicationCompleteEventArgs> AutoLoadReceived;


        /// <summary>
        /// Platform-specific backend chosen by GetInterop; used for brightness, boot logo,
        /// temperatures, versions, shutdown and reboot.
        /// </summary>
        private readonly IServiceImplementation coreInterop;
        private readonly SystemSettings settings;
        private string currentAppPath;
        private string sdkVersion = null;
        private string applicationName = null;
        private string applicationDescription = null;
        private string applicationVersion = null;



        /// <summary>
        /// Version strings keyed by name; replaced wholesale by GetVersions and copied into every
        /// hardware info reply.
        /// </summary>
        private Dictionary<string, string> platformVersions = new Dictionary<string, string>();

        /// <summary>
        /// Windows, Ubuntu and macOS ARM share the desktop implementation, while the two OpenView
        /// Linux families get their own. Any other platform falls through to the exception.
        /// </summary>
        internal static IServiceImplementation GetInterop()
        {
            switch (SystemInfo.CurrentPlatform)
            {
                case PlatformFamily.Windows64:
                    return new DesktopServiceImplementation();
                case PlatformFamily.Ubuntu64:
                    return new DesktopServiceImplementation();
                case PlatformFamily.OpenViewLinux:
                    return new STServiceImplementation();
                case PlatformFamily.MacosArm64:
                    return new DesktopServiceImplementation();
                case PlatformFamily.OpenViewLinuxPro:
                    return new TIServiceImplementation();
            }

            throw new PlatformNotSupportedException();
        }


        public SystemService() : this(ConfigurationLoader.GetServiceConfig(SystemService.Name))
        {
        }

        public SystemService(ServiceConfiguration config)
            : base(config, new SystemServiceMessages())
        {
            // The stopwatch labels each timing phase; its ResetTiming strings describe what the
            // stopwatch records, not an order the steps rely on.
            using (AhsokaStopwatch debugWatch = new AhsokaStopwatch("Create SystemService"))
            {
                debugWatch.ResetTiming("Interop Found");
                coreInterop = SystemService.GetInterop();
                // Must run after coreInterop is set, because every fallback in LoadSystemSettings
                // asks the interop for the current brightness.
                this.settings = LoadSystemSettings();
                // Pushes the loaded or fallback brightness to the hardware at startup.
                InitSystemSettings(this.settings);
                debugWatch.ResetTiming("Settings Loaded");

                // Fills applicationName, applicationDescription, applicationVersion and
                // sdkVersion, which GetVersions and InitValues read next.
                currentAppPath = SystemInfo.GetApplicationInfo(out applicationName,
                    out applicationDescription,
                    out applicationVersion,
                    out sdkVersion);

                GetVersions();

                debugWatch.ResetTiming("Hardware Info Loaded");
                InitValues();
            }

        }

        void InitValues()
        {
            // Compares the installer UI executable path against the application name read in the
            // constructor, so it must run after GetApplicationInfo.
            this.isInstaller = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.InstallerUIExecutablePath).EndsWith(this.applicationName);

            // Cache entries let clients see that the service is up and which application hosts it.
            this.UpdateCacheValue("Available", true);
            this.UpdateCacheValue("ApplicationName", this.applicationName);

        }

        void GetVersions()
        {
            // Starts from the interop's dictionary and then adds or overwrites application, SDK
            // and installer entries in it.
            platformVersions = coreInterop.GetPlatformVersions();

            if (applicationVersion != null)
                platformVersions["ApplicationVersion"] = applicationVersion;

            if (applicationDescription != null)
                platformVersions["ApplicationDescription"] = applicationDescription;

            // Written even when null, unlike the two entries above, which are skipped when null.
            platformVersions["SDKVersion"] = sdkVersion;

            // Read installer Version
            var installerVersion = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.InstallerVersion);
            // Same installer version file but with the second argument false; when this path
            // exists its text wins for InstallerVersion, otherwise the first path is used.
            var factoryInstallerVersion = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.InstallerVersion, false);

            // Read installer Version
            if (File.Exists(factoryInstallerVersion))
                platformVersions["InstallerVersion"] = File.ReadAllText(factoryInstallerVersion);
            else if (File.Exists(installerVersion))
                platformVersions["InstallerVersion"] = File.ReadAllText(installerVersion);


            if (File.Exists(installerVersion))
                platformVersions["InstallerVersionFactory"] = File.ReadAllText(installerVersion);


            // Each collected version becomes a cache value under the same key.
            foreach (var info in this.platformVersions)
                UpdateCacheValue(info.Key, info.Value);


        }

        protected override void OnHandleServiceRequest(AhsokaServiceRequest request)
        {

            // The transport id is reinterpreted as this service's message enum. Ids without a case
            // here are ignored and get no response.
            SystemMessageTypes.Ids messageId = (SystemMessageTypes.Ids)request.TransportId;


            switch (messageId)
            {
                case SystemMessageTypes.Ids.Echo: HandleEchoValue(request); break;
                case SystemMessageTypes.Ids.GetServiceInfo: HandleGetServiceInfo(request); break;
                case SystemMessageTypes.Ids.GetHardwareInformation: HandleGetHardwareInformation(request); break;
                case SystemMessageTypes.Ids.LoadApplication:
                case SystemMessageTypes.Ids.LoadApplicationData:
                case SystemMessageTypes.Ids.LoadApplicationCancelled:
                    HandleLoadApplicationMessage(request); break;
                case SystemMessageTypes.Ids.RequestShutdown: HandleShutdown(request); break;
                case SystemMessageTypes.Ids.GetBrightness: HandleGetBrightness(request); break;
                case SystemMessageTypes.Ids.SetBrightness: HandleSetBrightness(request); break;
                case SystemMessageTypes.Ids.SetBootLogo: HandleSetBootLogo(request); break;
                case SystemMessageTypes.Ids.RequestNotif: HandleNotif(request); break;

            }

        }

        /// <summary>
        /// Test path: answers with the request's own message, then sends it again as a TestNotif
        /// notification to the caller's notification id.
        /// </summary>
        void HandleNotif(AhsokaServiceRequest message)
        {
            this.SendResponse(message, message.Message);
            this.SendNotification(SystemMessageTypes.Ids.TestNotif, message.Message,this.GetClientNotificationId(message.Header.ClientId));
        }

        /// <summary>
        /// The reply echoes the shutdown request and is sent first, so the client gets its answer
        /// before endpoints stop or the process exits.
        /// </summary>
        void HandleShutdown(AhsokaServiceRequest message)
        {
            ShutdownInformation shutdownInfo = message.Message as ShutdownInformation;

            // Send response before shutting down.
            this.SendResponse(message, shutdownInfo);

            if (shutdownInfo.ShutdownType == ShutdownTypes.ShutdownServices)
            {

                // Stopping all endpoints runs on a pool thread, so this handler, and the endpoint
                // it runs on, can return rather than stop itself from inside its own request.
                Task.Run(() =>
                {

                    AhsokaRuntime.Default.StopAllEndPoints(false, true);

                });
            }
            else if (shutdownInfo.ShutdownType == ShutdownTypes.ShutdownApplication)
            {
                // The caller's ShutdownCode is passed through as the exit code; an unmatched
                // ShutdownType does nothing after the reply.
                this.coreInterop.ShutdownApplication(shutdownInfo.ShutdownCode);
            }
            else if (shutdownInfo.ShutdownType == ShutdownTypes.Reboot)
            {
                this.coreInterop.Reboot();

            }

        }

        /// <summary>
        /// Handles all three upload message types. A load request opens a transfer and returns its
        /// reply, data chunks are routed by UploadId to that transfer, and a cancellation is routed
        /// the same way.
        /// </summary>
        void HandleLoadApplicationMessage(AhsokaServiceRequest message)
        {
            if (message.Message is LoadApplication loadApplication)
            {

                // Check for transfer...
                var helper = FileTransferServiceHelper.CreateFileTransferHelper(loadApplication);

                // A null helper is treated as an upload of the same file already running, and the
                // reply carries only Error and a reason.
                if (helper != null)
                {
                    // Prepare Load
                    LoadApplicationReply loadReply = helper.GetLoadReply<LoadApplicationReply>();

                    this.SendResponse(message, loadReply);
                }
                else
                {
                    var response = new LoadApplicationReply()
                    {
                        ReplyStatus = MessageReplyStatus.Error,
                        ReplyReason = $"Upload for file {loadApplication.FileName} is already in progress."
                    };

                    this.SendResponse(message, response);

                }

            }
            else if (message.Message is LoadApplicationData loadAppData)
            {

                // Chunks for an UploadId with no live helper get an Error reply quoting that id.
                if (FileTransferServiceHelper.TryGetFileTransferHelper(loadAppData.UploadId, out var helper))
                {
                    var reply = helper.HandleData<LoadApplicationDataReply>(loadAppData);

                    // A null reply from the helper means nothing is sent back for this chunk.
                    if (reply != null)
                    {
                        this.SendResponse(message, reply);

                        // Success is read as the whole file having arrived; only then is the
                        // completion event raised.
                        if (reply.ReplyStatus == MessageReplyStatus.Success)
                        {
                            if (helper.TransmitInfo is LoadApplication loadedApp)
                            {
                                // Example: FileName "app.zip" becomes the installer watch folder
                                // path joined with "app.zip".
                                var path = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.WatchFolder), loadedApp.FileName);


                                this.AutoLoadReceived?.Invoke(this, new LoadApplicationCompleteEventArgs()
                                {
                                    FileName = path,
                                    Autoload = loadedApp.Autoload

                                });
                            }
                        }

                    }

                }
                else
                {
                    this.SendResponse(message, new LoadApplicationDataReply()
                    {
                        UploadId = loadAppData.UploadId,
                        ReplyStatus = MessageReplyStatus.Error,
                        ReplyReason = "No Transfer Found in Progress for Id"
                    });
                }
            }
            else if (message.Message is LoadApplicationCancelled loadAppCancelled)
            {

                // A cancellation for an unknown UploadId is dropped without any response.
                if (FileTransferServiceHelper.TryGetFileTransferHelper(loadAppCancelled.UploadId, out var helper))
                {
                    var reply = helper.HandleClientCancellation<LoadApplicationDataReply>(loadAppCancelled);

                    this.SendResponse(message, reply);
                }
            }


        }

        /// <summary>
        /// Builds a reply from factory data, the application name, the installer flag, the current
        /// CPU temperature and all collected version strings.
        /// </summary>
        void HandleGetHardwareInformation(AhsokaServiceRequest message)
        {
            // Lazy initialize key.
            if (deviceSigningKey is null && !SystemInfo.IsDesktop())
            {
                // Read once from hardware on the first request from a non-desktop device, then
                // reused through the static field.
                deviceSigningKey = SystemInfo.HardwareInfo.GetDeviceSigningKey();
            }


            GetHardwareInformationReply reply = new GetHardwareInformationReply()
            {
                SerialNumber = SystemInfo.HardwareInfo.FactoryInfo.SerialNumber,
                PartNumber = SystemInfo.HardwareInfo.FactoryInfo.PartNumber,
                DeviceId = SystemInfo.HardwareInfo.FactoryInfo.DeviceId.ToString(),
                PlatformFamily = SystemInfo.HardwareInfo.FactoryInfo.PlatformFamily,
                PlatformQualifier = SystemInfo.HardwareInfo.FactoryInfo.PlatformQualifier,
                ApplicationName = applicationName,
                DeviceKey = deviceSigningKey,
                IsInstaller = isInstaller,
                CpuTempInC = coreInterop.GetCPUTemp()
            };

            // Version entries are copied into the reply's map by key, one per collected entry.
            foreach (var version in this.platformVersions)
                reply.VersionInfoes[version.Key] = version.Value;

            this.SendResponse(message, reply);

        }
        /// <summary>
        /// Replies with one ServiceStats entry per endpoint registered with the default runtime.
        /// </summary>
        void HandleGetServiceInfo(AhsokaServiceRequest message)
        {
            var reply = new ServiceInfo();
            foreach (var info in this.GetServiceInfo())
                reply.ServiceStats.Add(info);

            this.SendResponse(message, reply);
        }

        void HandleEchoValue(AhsokaServiceRequest message)
        {
            // Appends " From Server" to the echoed text, so "ping" comes back as "ping From
            // Server".
            this.SendResponse(message, new EchoValue() { DataValue = (message.Message as EchoValue).DataValue + " From Server" });
        }


        void HandleGetBrightness(AhsokaServiceRequest message)
        {
            // Returns the in-memory settings object, so it reflects the last SetBrightness even
            // when that change was not saved.
            this.SendResponse(message, this.settings.BrightnessInfo);
        }

        /// <summary>
        /// Applies the level to the hardware, then records it in memory. The file is rewritten only
        /// when the request's Persist is true. The reply is the stored BrightnessInfo.
        /// </summary>
        void HandleSetBrightness(AhsokaServiceRequest message)
        {
            var brightness = message.Message as BrightnessInfo;

            this.coreInterop.SetBrightness(brightness.Percentage);
            // Only Percentage is copied; the stored object's Persist keeps whatever value it
            // already had.
            this.settings.BrightnessInfo.Percentage = brightness.Percentage;

            if (brightness.Persist)
                this.SaveSystemSettings();

            HandleGetBrightness(message);
        }

        /// <summary>
        /// Snapshot of address, name and send and receive counts for every endpoint in the default
        /// runtime.
        /// </summary>
        internal List<ServiceStats> GetServiceInfo()
        {
            var retVal = new List<ServiceStats>();

            foreach (var point in AhsokaRuntime.Default.ServiceEndPoints)
            {
                var endPoint = point;
                retVal.Add(new ServiceStats()
                {
                    ServiceAddress = endPoint.ServiceConfig.DataURI,
                    ServiceName = endPoint.ServiceConfig.ServiceName,
                    ReceiveMessageCount = endPoint.MessageReceiveCount,
                    SendMessageCount = endPoint.MessageSendCount
                });
            }

            return retVal;
        }


        /// <summary>
        /// Returns settings whose BrightnessInfo is never null. A missing file, JSON that
        /// deserializes to null, or a missing brightness section each fall back to the level the
        /// hardware reports now.
        /// </summary>
        SystemSettings LoadSystemSettings()
        {
            var settingsPath = SystemService.GetSettingsPath();

            if (File.Exists(settingsPath))
            {
                var retVal = JsonUtility.Deserialize<SystemSettings>(File.ReadAllText(settingsPath));

                if (retVal is null)
                {
                    Console.WriteLine("LoadSystemSettings: systemSettings is null...");

                    return new SystemSettings()
                    {
                        BrightnessInfo = new BrightnessInfo()
                        {
                            Percentage = this.coreInterop.GetBrightness()
                        }
                    };
                }

                // Keeps the rest of the file's settings and fills in only the brightness.
                if (retVal.BrightnessInfo is null)
                {
                    Console.WriteLine("LoadSystemSettings: systemSettings.BrightnessInfo is null...");

                    retVal.BrightnessInfo = new BrightnessInfo()
                    {
                        Percentage = this.coreInterop.GetBrightness()
                    };

                    return retVal;

                }

                return retVal;

            }


            return new SystemSettings()
            {
                BrightnessInfo = new BrightnessInfo()
                {
                    Percentage = this.coreInterop.GetBrightness()
                }
            };
        }

        /// <summary>
        /// Serializes the whole settings object as JSON and overwrites settings.json.
        /// </summary>
        void SaveSystemSettings()
        {
            var settingsPath = SystemService.GetSettingsPath();
            File.WriteAllText(settingsPath, JsonUtility.Serialize(this.settings));
        }



        /// <summary>
        /// Resolves settings.json under a "system" folder in the service data root, creating the
        /// folder if needed so reads and writes have a directory.
        /// </summary>
        static string GetSettingsPath()
        {
            string directory = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(RootPaths.ServiceDataRoot), "system");

            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            string settingsPath = Path.Combine(directory, "settings.json");

            return settingsPath;
        }


        void InitSystemSettings(SystemSettings systemSettings)
        {
            this.coreInterop.SetBrightness(systemSettings.BrightnessInfo.Percentage);
        }

        /// <summary>
        /// Optionally rotates the image into a temporary copy, hands the final path to the interop,
        /// replies with no payload, then deletes the temporary copy if one exists.
        /// </summary>
        void HandleSetBootLogo(AhsokaServiceRequest message)
        {
            var bootLogo = message.Message as BootLogoInfo;

            var lRotatedFile = Path.GetTempFileName() + Path.GetExtension(bootLogo.Path);

            // Rotation is skipped for NoRotation or a missing source file, and the caller's path
            // is passed on unchanged.
            if (bootLogo.Rotation != BootLogoRotation.NoRotation && File.Exists(bootLogo.Path))
            {
                using (MemoryStream imageSource = new MemoryStream(File.ReadAllBytes(bootLogo.Path)))
                {
                    // The rotation enum is converted through int, so its numeric values must line
                    // up with Orientation.
                    var rotated = ImageUtility.RotateImage((Services.LayerManager.Orientation)(int)bootLogo.Rotation, imageSource);
                    File.WriteAllBytes(lRotatedFile, rotated.ToArray());
                    // The request object's Path is replaced so the interop receives the rotated
                    // copy.
                    bootLogo.Path = lRotatedFile;
                }
            }

            this.coreInterop.SetBootLogo(bootLogo.Path);
            this.SendResponse(message, null);
            if (File.Exists(lRotatedFile))
              File.Delete(lRotatedFile);
        }
    }

    /// <summary>
    /// Shape of settings.json; only brightness is stored.
    /// </summary>
    class SystemSettings
    {
        public BrightnessInfo BrightnessInfo { get; set; }
    }

}
