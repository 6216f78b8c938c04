/*
 * Provides the API-facing pieces of the object model: exception types, a pool of telnet sessions,
 * lookup of resources held in optionally loaded hardware-definition assemblies, and a static
 * service that opens, saves, closes and imports configurations for a client. ConfigurationService
 * holds shared static state: the current configuration, the client service and root invoker given
 * by the host, and the hardware-check flag. StartService records the invoker and initialises the
 * upgrade engine, hardware definitions and drawing services; ShutdownService only stops the
 * hardware-info timer. Status, messages and UI refreshes go through the client service and are
 * skipped while it is null. File output goes through CopyFile, which can hand the bytes to an
 * elevated helper process over a named pipe.
 */
using ICSharpCode.SharpZipLib.Zip;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.HardwareDefinitions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace IxtaTix.API
{
    /// <summary>
    /// Exception for API failures; it carries only a message and an optional inner exception.
    /// </summary>
    public class IxtaTixAPIException : Exception
    {
        public IxtaTixAPIException()
        {
        }

        public IxtaTixAPIException(string message)
            : base(message)
        {
        }

        public IxtaTixAPIException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Derives straight from Exception, not from IxtaTixAPIException, so a handler for
    /// IxtaTixAPIException does not catch it.
    /// </summary>
    public class MissingInstallComponentException : Exception
    {
        public MissingInstallComponentException()
        {
        }

        public MissingInstallComponentException(string message)
            : base(message)
        {
        }

        public MissingInstallComponentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Plain data holder for a map load: an identifier, a file name and per-file details; nothing
    /// here fills or reads it.
    /// </summary>
    public class MapLoadInfo
    {
        public string UniqueID { get; set; }
        public string CIDFileName { get; set; }
        public List<MapLoadFileInfo> FileInfo { get; set; }
    }

    /// <summary>
    /// Per-file entry of a map load: name, length in bytes and a CRC checksum value.
    /// </summary>
    public class MapLoadFileInfo
    {
        public string FileName { get; set; }
        public long SizeInBytes { get; set; }
        public uint CRC { get; set; }
    }

    /// <summary>
    /// A pool of logged-in telnet sessions shared across threads; the semaphore's count tracks how
    /// many sessions sit in the queue, so a taker blocks until one is returned.
    /// </summary>
    public class TelnetQueue : Queue<TelnetConnection>, IDisposable
    {
        private Semaphore semaphore;

        private object syncRoot = new object();

        public TelnetQueue(int sessionCount)
        {
            // Starts at zero and rises by one for each session added; the maximum is sessionCount,
            // and releasing past it makes Semaphore.Release throw, so each session taken must be
            // returned once and no extra ones added.
            semaphore = new Semaphore(0, sessionCount);
            for (int i = 0; i < sessionCount; i++)
            {
                // Logs in every session up front with a 60000 ms argument; a failure here
                // propagates out of the constructor.
                AddSession(IxtaTixAPICore.LoginToTelnet(60000));
            }
        }

        public TelnetConnection WaitForSession()
        {
            // Blocks with no timeout until a session is available; the lock then guards Dequeue,
            // because Queue is not thread-safe.
            semaphore.WaitOne();
            lock (syncRoot)
            {
                return Dequeue();
            }
        }

        public void AddSession(TelnetConnection connection)
        {
            lock (syncRoot)
            {
                Enqueue(connection);
            }
            // Released only after the enqueue has finished, so a woken waiter always finds an item
            // to dequeue.
            semaphore.Release();
        }

        public void Dispose()
        {
            // Disposes only the sessions currently in the queue; sessions that callers hold at
            // this point are not touched.
            while (Count > 0)
            {
                using (Dequeue())
                {
                }
            }
        }
    }
}

namespace IxtaTix.ObjectModel
{
    /// <summary>
    /// Looks up resources by name in this assembly and in hardware-definition assemblies found
    /// among those already loaded. Each manager is built on first use and cached; while the
    /// assembly is absent the methods return null, and the lookup is retried on the next call.
    /// </summary>
    public static class HardwareResourceManager
    {
        private static ResourceManager standardBinaryResourceManager;

        private static ResourceManager internalBinaryResourceManager;

        /// <summary>
        /// Reads from this assembly's own resources, so it never returns null; a missing name
        /// throws ArgumentException.
        /// </summary>
        public static byte[] GetBinaryResource(string name) { return (byte[])(Properties.Resources.ResourceManager.GetObject(name) ?? throw new ArgumentException("Missing Resource")); }

        public static byte[] GetStandardColorBinaryResource(string name)
        {
            // Built lazily; if the Color assembly is not loaded yet the field stays null and the
            // next call tries again.
            if (standardBinaryResourceManager == null)
            {
                standardBinaryResourceManager = GetResourceManager("IxtaTix.HardwareDefinitions.Color");
            }

            if (standardBinaryResourceManager == null)
            {
                return null;
            }

            // Null means the assembly is absent; a resource name that is not found throws instead,
            // so callers can tell the two apart.
            return (byte[])(standardBinaryResourceManager.GetObject(name) ?? throw new ArgumentException("Missing Resource"));
        }

        public static string GetStandardColorStringResource(string name)
        {
            if (standardBinaryResourceManager == null)
            {
                standardBinaryResourceManager = GetResourceManager("IxtaTix.HardwareDefinitions.Color");
            }

            if (standardBinaryResourceManager == null)
            {
                return null;
            }

            string result = standardBinaryResourceManager.GetString(name);
            // An empty string is treated as missing, the same as a name that is not found.
            if (string.IsNullOrEmpty(result))
            {
                throw new ArgumentException("Missing Resource");
            }

            return result;
        }

        public static string GetColorInternalStringResource(string name)
        {
            if (internalBinaryResourceManager == null)
            {
                // Looks up the same assembly name as the standard colour methods but caches the
                // manager in its own field.
                internalBinaryResourceManager = GetResourceManager("IxtaTix.HardwareDefinitions.Color");
            }

            if (internalBinaryResourceManager == null)
            {
                return null;
            }

            string result = internalBinaryResourceManager.GetString(name);
            if (string.IsNullOrEmpty(result))
            {
                throw new ArgumentException("Missing Resource");
            }

            return result;
        }
        public static byte[] GetColorInternalBinaryResource(string name)
        {
            if (internalBinaryResourceManager == null)
            {
                internalBinaryResourceManager = GetResourceManager("IxtaTix.HardwareDefinitions.Color");
            }

            if (internalBinaryResourceManager == null)
            {
                return null;
            }

            return (byte[])(internalBinaryResourceManager.GetObject(name) ?? throw new ArgumentException("Missing Resource"));
        }

        private static ResourceManager controllerResourceManager;

        /// <summary>
        /// Controller firmware data (version lists and images) kept in the IxtaTix.HardwareDefinitions
        /// assembly's resources; null while that assembly is not loaded, like the colour resources.
        /// </summary>
        public static string GetControllerStringResource(string name)
        {
            // Looks up the bare name "IxtaTix.HardwareDefinitions"; the comma check in GetAssembly
            // keeps this from matching the Color assembly.
            controllerResourceManager ??= GetResourceManager("IxtaTix.HardwareDefinitions");
            if (controllerResourceManager == null)
            {
                return null;
            }

            string result = controllerResourceManager.GetString(name);
            if (string.IsNullOrEmpty(result))
            {
                throw new ArgumentException("Missing Resource");
            }

            return result;
        }

        public static byte[] GetControllerBinaryResource(string name)
        {
            // Shares the cached manager with GetControllerStringResource; a resource that is not
            // found throws ArgumentException.
            controllerResourceManager ??= GetResourceManager("IxtaTix.HardwareDefinitions");
            if (controllerResourceManager == null)
            {
                return null;
            }

            return (byte[])(controllerResourceManager.GetObject(name) ?? throw new ArgumentException("Missing Resource"));
        }

        /// <summary>
        /// Returns null when the assembly is not loaded or holds no embedded Properties.Resources
        /// file.
        /// </summary>
        private static ResourceManager GetResourceManager(string assemblyName)
        {
            Assembly assembly = GetAssembly(assemblyName);
            if (assembly == null)
            {
                return null;
            }

            foreach (string resourceName in assembly.GetManifestResourceNames())
            {
                if (resourceName.Contains(assemblyName + ".Properties.Resources"))
                {
                    // Manifest names end in ".resources" (10 characters), and ResourceManager
                    // wants the base name without it: "X.Properties.Resources.resources" becomes
                    // "X.Properties.Resources".
                    return new ResourceManager(resourceName[..^10], assembly);
                }
            }

            return null;
        }

        /// <summary>
        /// Scans only assemblies already loaded into the current AppDomain and never loads one.
        /// FullName starts "Name, Version=...", so matching on name plus "," means
        /// "IxtaTix.HardwareDefinitions," does not match "IxtaTix.HardwareDefinitions.Color,
        /// Version=...". The first match in load order wins.
        /// </summary>
        private static Assembly GetAssembly(string name)
        {
            foreach (Assembly item in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (item.FullName.Contains(name + ","))
                {
                    return item;
                }
            }

            return null;
        }
    }
    public static class ConfigurationService
    {
        private static object syncRoot = new object();

        private static IClientService service;

        private static IRootInvoker invoker;

        /// <summary>
        /// Backs CheckHardware; the setter also pushes the value to the hardware-info timer.
        /// </summary>
        private static bool checkHardware = false;

        public static bool IsIxtaTixStudio {
            get
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly == null)
                {
                    return false;
                }
                // Matches on the entry assembly's full name; false when there is no managed entry
                // assembly.
                return entryAssembly.FullName.Contains("IxtaTix.Executable.Color") || entryAssembly.FullName.Contains("IxtaTix.Executable.Mono");
            }
        }

        /// <summary>
        /// Major and minor only, for example "3.4".
        /// </summary>
        public static string ApplicationVersion { get { return Assembly.GetEntryAssembly().GetName().Version.ToString(2); } }

        public static bool IsAllInstallation { get; set; }

        /// <summary>
        /// Suffix given to every file copied in by ImportConfiguration.
        /// </summary>
        public static string ImportExtension = " - Imported.zaldarenConfig";
        public static bool IsInternal { get; set; }

        /// <summary>
        /// The setter swaps the shared lock object; code that already locked the old object does
        /// not exclude code that locks the new one.
        /// </summary>
        public static object SyncRoot
        {
            get { return syncRoot; }
            set { syncRoot = value; }
        }

        public static ConfigurationRoot CurrentConfiguration
        {
            get;
            private set;
        }

        public static IClientService CurrentClientService { get { return service; } }

        public static IRootInvoker CurrentRootInvoker { get { return invoker; } }

        public static int StartService(IRootInvoker rootInvoker, bool useHWInfoTimer = true)
        {
            invoker = rootInvoker;

            // Start-up steps in this order: upgrade engine, temp-file cleanup, hardware
            // definitions, entity class registration for ConfigurationInfo, hardware-info timer
            // flag, raster drawing engine. The return value is always 0.
            UpgradeEngine.InitializeUpgradeEngine();

            ConfigurationPath.DeleteTempFiles();
            HardwareDefinitionBase.LoadDefinitions(false);
            EntityClass.GetEntityClass(typeof(ConfigurationInfo));
            HardwareDefinitions.MessageRouter.CommunicationConduit.HardwareInfoTimer = useHWInfoTimer;
            DrawingEngine.DrawingServices.Init(new DrawingEngine.RasterDrawingEngine());

            return 0;
        }

        public static void SetClientService(IClientService clientService)
        {
            service = clientService;
        }

        /// <summary>
        /// Status levels a caller may pass to DisplayStatus in place of a percentage.
        /// </summary>
        public enum StatusCodes
        {
            /// <summary>
            /// Negative, so they lie outside the 0 to 100 range that percentages use
            /// (CompleteProcess sends 100).
            /// </summary>
            Information = -1,
            Warning = -2,
            Error = -3
        }

        /// <summary>
        /// True for the colour build of the tool (the Color executable), false for the
        /// monochrome one.
        /// </summary>
        public static bool IsColorRelease
        {
            get
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                // Anything other than the Mono executable counts as colour, including when there
                // is no entry assembly.
                return entryAssembly == null || !entryAssembly.FullName.Contains("IxtaTix.Executable.Mono");
            }
        }

        /// <summary>
        /// A background worker for a long job the client runs and can cancel.
        /// </summary>
        public static System.ComponentModel.BackgroundWorker CreateProcess()
        {
            // Cancellation is switched on so the client can stop the job.
            return new AbortableBackgroundWorker { WorkerSupportsCancellation = true };
        }

        /// <summary>
        /// Tells the client that the long job has finished.
        /// </summary>
        public static void CompleteProcess()
        {
            DisplayStatus(100, string.Empty);
        }

        /// <summary>
        /// The file name the current configuration's device data is saved under: the
        /// configuration's name, with ".bin" when includeExtension is set.
        /// </summary>
        public static string GetDefaultFileName(bool includeExtension)
        {
            // Falls back to "Configuration" when nothing is open; with the extension set this
            // gives "Configuration.bin".
            string name = CurrentConfiguration?.FileNameWithoutExtension ?? "Configuration";
            return includeExtension ? name + ".bin" : name;
        }

        /// <summary>
        /// Writes the device data made last for the current configuration to a file: the full
        /// install data, or else the bootloader data. False when there is none.
        /// </summary>
        public static bool SaveConfigurationToDisk(string filePath, bool fullInstall, bool suppressMessage)
        {
            // Both the missing-configuration and the no-data cases return false without any
            // message to the client.
            byte[] data = fullInstall ? CurrentConfiguration?.FullInstallConfigurationData : CurrentConfiguration?.BootloaderConfigurationData;
            if (data == null)
                return false;

            using (var stream = new MemoryStream(data))
            {
                // The result is CopyFile's, so a read-only target or a failed write also gives
                // false.
                return CopyFile(filePath, stream, suppressMessage);
            }
        }

        public static ConfigurationRoot OpenConfiguration(ConfigurationItem config)
        {
            // Replaces the current configuration right away, before the version check, so a
            // rejected file still leaves its root briefly set until the check clears it.
            CurrentConfiguration = ConfigurationLoader.LoadConfigurationInfo(config);
            if (config.IsTemplateConfig)
            {
                CurrentConfiguration.FirstLoad = config.IsTemplateConfig;
            }

            // Both versions are cut to major.minor before comparing. For example, file "3.5.1"
            // becomes 3.5 and app 3.4, giving greater than zero, so the open is refused; file
            // "3.4.7" against app 3.4 compares equal, so no upgrade prompt is raised.
            NamedVersion fileVersion = new(new NamedVersion(CurrentConfiguration.ConfigurationVersion).ToString(2));
            NamedVersion assemblyVersion = new(Assembly.GetExecutingAssembly().GetName().Version.ToString(2));
            // Templates skip the version check entirely and are never added to the recent list.
            if (IsIxtaTixStudio && !config.IsTemplateConfig)
            {
                if (fileVersion.CompareTo(assemblyVersion) > 0)
                {
                    string cmpMessage = string.Format("Selected configuration version ({0}) is newer than the application version ({1}). Can not open configuration.", CurrentConfiguration.ConfigurationVersion, assemblyVersion);
                    // Cleared before throwing, so a refused file does not stay the current
                    // configuration.
                    CurrentConfiguration = null;
                    throw new System.ApplicationException(cmpMessage);
                }

                if (fileVersion.CompareTo(assemblyVersion) != 0)
                {
                    // Only flags the upgrade and stores the prompt text; an older file is not
                    // refused here.
                    CurrentConfiguration.VerifyUpgrade = true;
                    CurrentConfiguration.UpgradeErrorMessage = $"This configuration was created in version {fileVersion} and will be upgraded to version {assemblyVersion}. After it is saved, the configuration cannot be downgraded.\r\n\r\n Do you want to continue?";
                }
            }

            // Caching is switched on before Load, and CloseConfiguration switches it off again.
            ConfigurationCachedObject.EnableCaching();
            CurrentConfiguration.Load();
            if (!config.IsTemplateConfig)
            {
                ConfigurationLoader.AddRecent(CurrentConfiguration.ConfigurationInformation.FileName);
            }

            return CurrentConfiguration;
        }

        public static void ClearRecentItems()
        {
            ConfigurationLoader.ClearRecentItems();
        }

        public static void ClearRecentItem(ConfigurationItem item)
        {
            ConfigurationLoader.ClearRecentItem(item);
        }

        public static void CloseConfiguration()
        {
            // Runs in this order: stop simulation, drop the binary file manager and serializer
            // culture, cancel any pending device message, delete working files, then try to remove
            // the package directory.
            DataSimulator.SimulationStarted = false;

            BinaryFileManager.Current = null;
            EntityDataSerializer.CultureInfo = null;

            if (CurrentConfiguration != null)
            {
                if (CurrentConfiguration != null && CurrentConfiguration.HardwareDefinition != null)
                {
                    CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit?.CancelMessage();

                    foreach (Core.NextGenPackage.IxtaTixPackageTypes item in CurrentConfiguration.HardwareDefinition.TargetPackageTypes)
                    {
                        string filePath = CurrentConfiguration.HardwareDefinition.GetInstallWorkingFilePath(item);
                        try
                        {
                            // Each file is deleted on its own, so one failure does not stop the
                            // others; errors are ignored.
                            if (File.Exists(filePath))
                                File.Delete(filePath);
                        }
                        catch
                        { /* do not care since we cant save the file later by closing */}
                    }
                }

                try
                {
                    // Non-recursive Directory.Delete, so a directory that still holds files stays
                    // in place; that exception is swallowed too.
                    Directory.Delete(ConfigurationPath.GetPackageDirectory(CurrentConfiguration.FileNameWithoutExtension));
                }
                catch
                { /* do not care since we cant save the file later by closing */}
            }

            // Cleared even when nothing was open, and caching is switched off after the model is
            // unloaded.
            CurrentConfiguration = null;
            EntityBase.RootModelUnloaded();
            ConfigurationCachedObject.DisableCaching();
            GC.Collect(3, GCCollectionMode.Forced);
        }

        public static void DeleteConfiguration(string name)
        {
            ConfigurationLoader.DeleteConfig(name);
        }

        public static List<ConfigurationItem> ConfigurationList
        {
            get { return ConfigurationLoader.GetConfigurationNames(); }
        }

        public static List<ConfigurationItem> ConfigurationTemplateList
        {
            get { return ConfigurationLoader.GetConfigurationTemplateNames(); }
        }

        public static List<ConfigurationItem> ConfigurationRecentList
        {
            get { return ConfigurationLoader.GetConfigurationRecentNames(); }
        }

        public static void SaveAsConfiguration(ConfigurationRoot configurationRoot, string newPath)
        {
            ConfigurationLoader.SaveAsConfiguration(configurationRoot, newPath);
            // Marks the static current configuration editable, not the root passed in; with
            // nothing open this throws NullReferenceException after the save.
            CurrentConfiguration.ConfigStatus = ConfigurationStatus.EDITABLE;
        }

        public static void SaveConfiguration(ConfigurationRoot currentConfiguration)
        {
            // A null root is ignored quietly.
            if (currentConfiguration != null)
                currentConfiguration.SaveConfiguration();
        }

        public static ConfigurationRoot GetConfigurationInfo(ConfigurationItem configItem)
        {
            return ConfigurationLoader.LoadConfigurationInfo(configItem);
        }

        public static void DisplayStatus(int percent, string message)
        {
            // A no-op while no client service is set.
            CurrentClientService?.DisplayStatus(percent, message);
        }

        public static void ShutdownService()
        {
            HardwareDefinitions.MessageRouter.CommunicationConduit.HardwareInfoTimer = false;
        }

        public static string ImportConfiguration(string fromFileName)
        {
            // A file already under the config directory (compared without regard to case) is used
            // in place and not copied.
            if (Path.GetFullPath(fromFileName).ToUpperInvariant().StartsWith(ConfigurationPath.ConfigDirectory.ToUpperInvariant()))
            {
                return fromFileName;
            }

            // ConfigDirectory is joined by plain concatenation, so it must end with a separator;
            // the file name becomes "<name> - Imported.zaldarenConfig" whatever the source
            // extension was.
            string localFile = Path.Combine(ConfigurationPath.ConfigDirectory + Path.GetFileNameWithoutExtension(fromFileName) + ImportExtension);
            // An earlier import of the same name is removed, with its read-only flag cleared first
            // so the delete succeeds. For example, "D:\x\Plant.cfg" lands as "Plant -
            // Imported.zaldarenConfig" in the config directory and replaces the one there.
            if (File.Exists(localFile))
            {
                FileInfo deleteInfo = new FileInfo(localFile);
                if (deleteInfo.IsReadOnly)
                {
                    deleteInfo.IsReadOnly = false;
                }

                File.Delete(localFile);
            }

            File.Copy(fromFileName, localFile, true);

            return localFile;
        }

        public static void SetThreadCulture()
        {
            // Affects the calling thread only; other threads keep their culture. The separators
            // are set again explicitly after choosing en-US.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
        }

        /// <summary>
        /// Each set saves the application settings to disk immediately.
        /// </summary>
        public static bool CheckAssociation { get { return Properties.Settings.Default.CheckAssociationOnStart; } set { Properties.Settings.Default.CheckAssociationOnStart = value; Properties.Settings.Default.Save(); } }

        public static bool CheckHardware
        {
            get { return checkHardware; }
            set
            {
                checkHardware = value;

                // Without an open configuration with a hardware definition, only the flag and
                // timer change. With one, the connected device is shown as "Connecting" or
                // "Disabled" and its version reset to "0.0" until real information arrives.
                if (CurrentConfiguration != null && CurrentConfiguration.HardwareDefinition != null)
                {
                    if (value)
                        CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.DeviceName = "Connecting";
                    else
                        CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.DeviceName = "Disabled";

                    CurrentConfiguration.HardwareDefinition.SelectedCommuncationConduit.ConnectedConfigurationInfo.ConfigurationVersion = "0.0";
                }

                // The timer follows the flag, so turning checks off also stops the periodic
                // hardware queries.
                HardwareDefinitions.MessageRouter.CommunicationConduit.HardwareInfoTimer = value;

                CurrentClientService?.RefreshUI();
            }
        }

        public static bool CopyFile(string toFile, Stream bytes, bool suppressMessage = false)
        {
            FileInfo saveToFileInfo = new FileInfo(toFile);
            // A read-only target is refused with a message and never overwritten, even when
            // suppressMessage is set.
            if (saveToFileInfo.Exists && saveToFileInfo.Attributes.HasFlag(FileAttributes.ReadOnly))
            {
                CurrentClientService?.ShowMessageBox("Destination file path is marked read only and can not be overwritten", "", false);
                return false;
            }

            try
            {
                // FileMode.Create truncates an existing file, so a failed write can leave a
                // partial file, which the IOException branch removes.
                using (FileStream fstream = new(toFile, FileMode.Create))
                {
                    bytes.CopyTo(fstream);
                }

                if (!suppressMessage)
                {
                    CurrentClientService?.ShowMessageBox("File copied successfully", "Copy Complete", false);
                }

                return true;
            }
            catch (IOException)
            {
                // The stream's length is shown as the space needed; this needs a seekable stream
                // such as the MemoryStream from SaveConfigurationToDisk.
                string memoryAvailable = bytes.Length.BytesToString();
                CurrentClientService?.ShowMessageBox(string.Format("Error saving file!  Make sure the destination has at least {0} of free space available.", memoryAvailable), "Save Error", true);

                try { File.Delete(toFile); }
                catch (Exception ex)
                {
                    CurrentClientService?.ShowMessageBox(ex.Message, "Save Error", true);
                }
            }
            catch (UnauthorizedAccessException)
            {
                string permissionQuery = string.Format("{0}\nThis is a restricted path.\n\nSave here anyway?", toFile);
                // Reached when the path is denied; the user is asked whether to save through the
                // elevated helper.
                if (CurrentClientService.ShowMessageBoxQuestion(permissionQuery, "Restricted Path"))
                {
                    try
                    {
                        string appFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "CopyFile\\Zaldaren.ConfigurationTool.CopyFile.exe");

                        // A single-instance message-mode pipe named "fileStreamPipe". The helper
                        // gets the target path as a quoted argument and reads the bytes from the
                        // pipe.
                        using (NamedPipeServerStream pipeStream = new("fileStreamPipe", PipeDirection.InOut, 1, PipeTransmissionMode.Message))
                        {
                            // The "runas" verb with UseShellExecute asks Windows to start the
                            // helper elevated; if the user declines, Process.Start throws and the
                            // catch below shows the error.
                            ProcessStartInfo processInfo = new(appFilePath, "\"" + toFile + "\"")
                            {
                                UseShellExecute = true,
                                WindowStyle = ProcessWindowStyle.Hidden,
                                Verb = "runas"
                            };

                            Process pr = Process.Start(processInfo);

                            // Blocks until the helper connects, then streams the bytes and waits
                            // for it to exit. True is returned after exit without checking the
                            // helper's exit code.
                            pipeStream.WaitForConnection();
                            bytes.CopyTo(pipeStream);
                            pr.WaitForExit();

                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        CurrentClientService?.ShowMessageBox(ex.Message, "Save Error", true);
                    }
                }
            }
            catch (Exception ex)
            {
                CurrentClientService?.ShowMessageBox(ex.Message, "Save Error", true);
            }

            return false;
        }

        public static Dictionary<string, X509Certificate2> GetSigningCertificateList(bool mustHavePrivateKey)
        {
            List<X509Certificate2> allCertificates = new();
            // Searches every StoreName in both LocalMachine and CurrentUser; stores that cannot be
            // opened add nothing.
            foreach (object certStore in Enum.GetValues(typeof(StoreName)))
            {
                X509Store store = new(((StoreName)certStore), StoreLocation.LocalMachine);
                allCertificates.AddRange(GetCertificateList(store));

                store = new(((StoreName)certStore), StoreLocation.CurrentUser);
                allCertificates.AddRange(GetCertificateList(store));
            }

            Dictionary<string, X509Certificate2> certificateMap = new();
            // Certificates found in several stores are merged by serial number, keeping the first
            // one seen.
            foreach (X509Certificate2 certificate in allCertificates.GroupBy((X509Certificate2 cert) => { return new { cert.SerialNumber }; }).Select((c) => { return c.First(); }))
            {
                bool isCodeSigning = false;
                // A certificate qualifies if any extension lists the "Code Signing" enhanced usage
                // or a key usage with the DigitalSignature flag; the first qualifying extension
                // decides, and the loop stops there.
                foreach (X509Extension extensionObject in certificate.Extensions)
                {
                    if (extensionObject is X509EnhancedKeyUsageExtension)
                    {
                        X509EnhancedKeyUsageExtension extension = (X509EnhancedKeyUsageExtension)extensionObject;
                        var keyEnumerator = extension.EnhancedKeyUsages.GetEnumerator();
                        while (keyEnumerator.MoveNext())
                        {
                            if (keyEnumerator.Current.FriendlyName == "Code Signing")
                            {
                                isCodeSigning = true;
                                break;
                            }
                        }
                    }
                    else if (extensionObject is X509KeyUsageExtension)
                    {
                        X509KeyUsageExtension extension = (X509KeyUsageExtension)extensionObject;
                        if (extension.KeyUsages.HasFlag(X509KeyUsageFlags.DigitalSignature))
                        {
                            isCodeSigning = true;
                        }
                    }

                    if (isCodeSigning)
                    {
                        // When a private key is required and the certificate has none, the
                        // certificate is skipped.
                        if (mustHavePrivateKey && !(mustHavePrivateKey && certificate.HasPrivateKey))
                        {
                            break;
                        }

                        // The dictionary is keyed by serial number, matching the lookup in
                        // GetSigningCertificateBySerialNumber.
                        certificateMap.Add(certificate.SerialNumber, certificate);
                        break;
                    }
                }
            }

            return certificateMap;
        }

        public static X509Certificate2 GetSigningCertificateBySerialNumber(string serialNumber, bool mustHavePrivateKey = true)
        {
            // Scans all stores again on every call; returns null when no matching certificate has
            // that serial number.
            var certList = GetSigningCertificateList(mustHavePrivateKey);
            certList.TryGetValue(serialNumber, out var result);
            return result;
        }

        private static List<X509Certificate2> GetCertificateList(X509Store store)
        {
            List<X509Certificate2> certificateList = new();
            try
            {
                // OpenExistingOnly keeps a missing store from being created. Any failure is
                // swallowed and gives an empty or partial list. Only certificates valid at the
                // current local time are kept.
                store.Open(OpenFlags.OpenExistingOnly);
                foreach (X509Certificate2 cert in store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false))
                {
                    certificateList.Add(cert);
                }
                store.Close();
            }
            catch
            {
            }

            return certificateList;
        }
    }

    public class ConfigurationItem
    {
        public string Name
        {
            get;
            set;
        }

        // Local path
        public string Path
        {
            get;
            set;
        }

        // Network or Local path to the file
        public string FilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Compared in lower case, so ".PVProject" also counts.
        /// </summary>
        public bool IsProjectConfiguration { get { return System.IO.Path.GetExtension(Path).ToLower() == ".pvproject"; } }

        public bool IsTemplateConfig
        {
            get;
            set;
        }

        public bool IsCustomTemplateConfig
        {
            get;
            set;
        }

        /// <summary>
        /// False when the file at Path does not exist.
        /// </summary>
        public bool IsReadOnly { get { return File.Exists(Path) ? File.GetAttributes(Path).HasFlag(FileAttributes.ReadOnly) : false; } }

        public bool IsLocal
        {
            get
            {
                // Non-template items always count as local; a template is local only when its
                // FilePath exists.
                if (!IsTemplateConfig)
                {
                    return true;
                }

                return File.Exists(FilePath);
            }
        }
    }
}
