/*
 * Defines the package components that carry an application install. Each one builds a
 * PackageComponent (data stream, version, attributes) at packaging time and acts on it again at
 * install time in OnInstallComponent. The application component writes .appinfo metadata and
 * attributes and lets installer plugins prepare, extend and clean up the build folder. On install
 * it moves the current application root to the backup root, lays down the new files and, on Linux,
 * writes systemd units and a start script, extracts the command line when needed and switches the
 * boot service from installer to application. The firmware component zips firmware per device type
 * and on install hands each entry to that device's handler; the Begin and End components carry
 * only their own GUID text.
 */
using Ahsoka.Installer.InstallEngine;
using Ahsoka.Services.Install;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Utility;
using Mono.Unix;
using System.Diagnostics;
using Ahsoka.Services.Network;
using Path = System.IO.Path;
using Ahsoka.Services.Device.Handlers;
using Ahsoka.Services.Device;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Linq;
using System;
using System.Collections.Generic;
using LanbeTro.Core.DataTransferObjects;

namespace Ahsoka.Installer.Components;

#region Application
    /// <summary>
    /// Packages the application folder plus generated .appinfo files, and stores the app type, exec
    /// command and required license ids as component attributes. The install side reads those
    /// attributes back, so the keys written in OnCreateFilePackageStream must match the ones read
    /// in OnInstallComponent and ValidateLicenses.
    /// </summary>
    internal class ApplicationOutputComponent:FileSystemComponentBase
    {
        public const string CoProcessorFolder = ".coprocessor";
        public const string AppNameFile = "AppName.txt";
        public const string AppVersionFile = "AppVersion.txt";
        public const string AppTypeFile = "AppType.txt";
        /// <summary>
        /// JSON SecurityConfiguration written under .appinfo at packaging; on Linux targets it is
        /// replaced in place by its encrypted bytes during install.
        /// </summary>
        public const string ServiceSecurityFile = "ServiceKey.info";
        public const string AppDescriptionFile = "AppDescription.txt";
        public const string ComponentTypeGuid = "333C0904-F3D6-4381-B9E4-B230A21CB464";

        const string ApplicationTypeKeyAttribute = "applicationType";
        const string ExecCommandKeyAttribute = "execCommand";
        /// <summary>
        /// Prefix for per-license attributes with the license name appended; for example, a license
        /// named X gives key requiredLicense_X holding its id. ValidateLicenses finds licenses by
        /// this prefix.
        /// </summary>
        const string RequiredLicenseAttribute = "requiredLicense_";

        /// <summary>
        /// AddScript looks these up in the application root as '&lt;component GUID in upper
        /// case&gt;.&lt;script name&gt;'.
        /// </summary>
        public const string StartScriptName = "start.sh";
        public const string AppEnvironmentScriptName = "app_env.sh";
        public const string UIHelperScriptName = "start_ui_helper.sh";
        

        public override Guid ComponentType => new Guid(ComponentTypeGuid);

        public override bool FilterPlatformFolder => false;

        public override string ComponentName => "Application";

        /// <summary>
        /// Installed files land in the platform's application root, the same folder
        /// OnInstallComponent backs up beforehand and reads .appinfo from afterwards.
        /// </summary>
        protected override string GetTargetPath()
        {
            return SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.ApplicationRoot);
        }

        /// <summary>
        /// Fills additionalFiles with .appinfo entries and builds the attribute set, then runs the
        /// plugins in three passes (prepare, add files, clean up) around the base packaging call,
        /// and finally copies the attributes onto the packaged component.
        /// </summary>
        protected override PackageComponent OnCreateFilePackageStream(string buildLocation, PackageInformation info, Dictionary<string, byte[]> additionalFiles, List<InstallerPlugin> installerPlugins, IProgress<PackageProgressInfo> progress)
        {
            if (info.ApplicationVersion != null)
            {
                // Version and description files are written only when set; the name and type files
                // below are always written.
                additionalFiles[".appinfo" + "/" + ApplicationOutputComponent.AppVersionFile] = Encoding.UTF8.GetBytes(info.ApplicationVersion);

            }

            if (info.PackageDescription != null)
            {
                additionalFiles[".appinfo" + "/" + ApplicationOutputComponent.AppDescriptionFile] = Encoding.UTF8.GetBytes(info.PackageDescription);

            }

            // If a key file exists at the service key's certificate path, its public key is
            // combined with the application id and challenge flag into a JSON
            // SecurityConfiguration. Without that file no ServiceKey.info is packaged, and the
            // install step finds nothing to encrypt.
            var securityFile = PackageInformation.GetPackageCertPath(info.ServiceInfo.RuntimeConfiguration.ServiceKey, KeyTypes.ServiceKey);
            if (File.Exists(securityFile))
            {
                var data = File.ReadAllText(securityFile);
                var deviceKey = JsonUtility.Deserialize<DeviceKeyInfo>(data);
                var securityConfig = new SecurityConfiguration()
                {
                    ApplicationId = info.ApplicationId.ToByteArray(),
                    RequireChallenge = info.ServiceInfo.RuntimeConfiguration.RequireChallenge,
                    TokenPublicKey = deviceKey.PublicKey
                };
                additionalFiles[".appinfo" + "/" + ServiceSecurityFile] = Encoding.UTF8.GetBytes(JsonUtility.Serialize(securityConfig));
            }


            additionalFiles[".appinfo" + "/" + AppNameFile] = Encoding.UTF8.GetBytes(info.PackageName);
            additionalFiles[".appinfo" + "/" + AppTypeFile] = Encoding.UTF8.GetBytes(info.ApplicationType.ToString());
            // These attributes travel on the PackageComponent and are how the install side learns
            // the application type and exec command.
            var additionalAttributes = new Dictionary<string, string>()
            {
                { ApplicationTypeKeyAttribute,info.ApplicationType.ToString()},
                {ExecCommandKeyAttribute,info.ExecCommand}
            };

            // Assignment by indexer means two licenses with the same name keep only the last id.
            foreach (var module in info.Licenses)
            {
                additionalAttributes[RequiredLicenseAttribute + module.LicenseName] = module.LicenseId.ToString();
            }

            // Every plugin prepares before any adds files, because PrepareApplicationArea takes
            // buildLocation by ref and may redirect it. All later steps, including base packaging
            // and cleanup, use the possibly changed path.
            foreach (var plugin in installerPlugins)
            {
                plugin.PrepareApplicationArea(ref buildLocation, info, progress);
            }

            // Plugins add into the same attribute and file dictionaries before base packaging
            // consumes additionalFiles.
            foreach (var plugin in installerPlugins)
            {
                plugin.AddAdditionalApplicationFiles(buildLocation, additionalAttributes, additionalFiles, info, progress);
            }
            var retValue = base.OnCreateFilePackageStream(buildLocation, info, additionalFiles, installerPlugins, progress);

            #region Store Component Data

            // Attributes can only be attached once base packaging has produced a component; a null
            // result skips this and is returned as is.
            if (retValue != null)
            {
                foreach (var attrib in additionalAttributes)
                {
                    retValue.Attributes[attrib.Key] = attrib.Value;
                }
            }
            #endregion
       
            // Cleanup runs whether or not packaging returned a component, using the same possibly
            // redirected build location.
            foreach (var plugin in installerPlugins)
            {
                plugin.CleanupApplication(buildLocation, info, progress); 

            }
           
  
            return retValue;
        }

        /// <summary>
        /// Order matters. Licenses are checked first, and a failure is only logged while the
        /// install continues. The old backup is removed and the current root is moved into its
        /// place, so base install writes into an absent root. The systemd, script, plugin,
        /// command-line and key steps run only on Linux.
        /// </summary>
        protected override InstallResult OnInstallComponent(InstallContext context, PackageComponent item)
        {
            // Extracts the CommandLine component from the same install package into a temp file,
            // unpacks it to '<app root>/CommandLine', and moves any .extensions folder it contains
            // up to the application root.
            void AddCommandLine(InstallContext context, PackageComponent item)
            {
                var commandLineRoot = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.ApplicationRoot), CommandLineComponent.PackageName);
                var tempLocation = SystemInfo.HardwareInfo.TargetPathInfo.GetTempFileName();
                using(var strm = new FileStream(tempLocation,FileMode.Create))
                {
                    context.InstallEngine.ExtractPackage(CommandLineComponent.CommandLineComponentType, strm, context.Progress);
                }

                context.Log?.Report(new InstallLogInfo() { LogMessage = "Inflating CommandLine to " + commandLineRoot, LogMessageType = LogMessageType.Information });
                PackagingUtility.ExtractPackage(tempLocation, commandLineRoot, context.Progress, context.Log);
                var src = Path.Combine(commandLineRoot, ".extensions");
                var dst = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.ApplicationRoot), ".extensions");

                if (Directory.Exists(src))
                {
                    Directory.Move(src, dst);
                }
                // The temp archive is deleted once its contents are unpacked.
                File.Delete(tempLocation);
            }
            var valid = ValidateLicenses(context, item);

            if (!valid)
            {
                context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "One or more licenses were not valid." });
            }

            var backupRoot = SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.BackupRoot);
         
            // Only one backup generation is kept. The old backup is deleted first because
            // Directory.Move requires the destination to be absent.
            if(Directory.Exists(backupRoot))
            {
                Directory.Delete(backupRoot, true);
                context.Log.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Backup Path Deleted at " + backupRoot });
            }
            var root = SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.ApplicationRoot);
            if (Directory.Exists(root))
            {
                Directory.Move(root, backupRoot);
                context.Log.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Application Backed Up from " + root });
            }
            // Base install runs after the move, so the new files don't mix with the previous
            // application's files.
            var retValue = base.OnInstallComponent(context, item);
            if (OperatingSystem.IsLinux())
            {
                // The early target and the application unit come from embedded resources and
                // overwrite any existing files at those systemd paths.
                var target = Ahsoka.Properties.Resources.ahsoka_early;
                var path = LinuxPathInfo.CreateSystemManagerPath("system/ahsoka-early.target");
                File.WriteAllText(path, target);
                context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Installed target file for " + path });

                var file = Ahsoka.Properties.Resources.Ahsoka_Application;

                // On this platform every occurrence of 'notify' in the unit text becomes
                // 'forking'.
                if(SystemInfo.CurrentPlatform == PlatformFamily.OpenViewLinuxPro)
                {
                    file = file.Replace("notify", "forking");
                }

                var unitPath = LinuxPathInfo.CreateSystemManagerPath("system/Ahsoka.Application.service");
                File.WriteAllText(unitPath, file);
                context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Installed unit file for " + unitPath });
                // daemon-reload makes systemd read the newly written units before the enable call
                // below; a non-zero exit is only logged.
                var process = Process.Start("systemctl", "daemon-reload");
                process.WaitForExit();

                if (process.ExitCode != 0)
                {
                    context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Failed to reload systemd for " + unitPath });
                }
                AddScript(context, StartScriptName);
                // The type and command come from the attributes stored at packaging; Enum.Parse
                // throws if the stored text isn't an ApplicationType name.
                var applicationType = Enum.Parse<ApplicationType>(item.Attributes[ApplicationTypeKeyAttribute]);
                var execCommand = item.Attributes[ExecCommandKeyAttribute];
                var target_root = SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.ApplicationRoot);
                context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = $"Application Type {applicationType} found with app command {execCommand}" });

                // Types without a plugin get null here and leave the installed tree unchanged.
                var plugin = InstallerPlugin.GetApplicationPlugin(applicationType);
                if (plugin!=null)
                {
                    plugin.ModifyTargetInstall(target_root, execCommand);
                }
                // The command line is extracted when an AutoStartEnabled marker exists in .appinfo
                // or AppType.txt holds anything other than Dotnet. For example, 'Dotnet' without
                // the marker skips it, while 'Dotnet' with the marker or any other type extracts
                // it.
                var AutoStart = File.Exists(Path.Combine(target_root, ".appinfo", "AutoStartEnabled"));
                var AppType = File.ReadAllText(Path.Combine(target_root, ".appinfo", AppTypeFile));
                context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = $"AutoStart: {AutoStart}  AppType: {AppType}"});
                if (AutoStart || AppType != ApplicationType.Dotnet.ToString())
                {
                    AddCommandLine(context, item);
                }
              
                // The installer service is disabled and the application service enabled, so the
                // application unit rather than the installer is enabled at boot; each failure is
                // only logged.
                process = Process.Start("systemctl", "disable Ahsoka.Installer.service -q");
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Failed to disable Ahsoka.Installer.service" });
                }
                else
                {
                    context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Disabled Ahsoka.Installer.service" });
                }
                process = Process.Start("systemctl", "enable Ahsoka.Application.service -q");
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Failed to enable Ahsoka.Application.service" });
                }
                else
                {
                    context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Enabled Ahsoka.Application.service" });
                }
                // The plain JSON key file is overwritten with its AES-encrypted bytes, using the
                // device id from factory info as the key input.
                var securityFile = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.ApplicationRoot), ".appinfo", ServiceSecurityFile);
                if (File.Exists(securityFile))
                {

                    context.Log.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Encrypting Service Key" });
                    var encrypted = AesEncryption.EncryptFile(securityFile, SystemInfo.HardwareInfo.FactoryInfo.DeviceId);
                    File.WriteAllBytes(securityFile, encrypted.ToArray());
                }
            }
            return retValue;
        }
        /// <summary>
        /// Checks every attribute whose key starts with the license prefix, comparing in lower
        /// case, and asks ModuleLicenseManager about the stored id. It returns false if any is
        /// missing but still checks and logs the rest; with no license attributes it returns true.
        /// </summary>
        bool ValidateLicenses(InstallContext context, PackageComponent item)
        {
            bool valid = true;
            context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Validating Licenses"});

            foreach (var attribute in item.Attributes)
            {
                if (attribute.Key.ToLower().StartsWith(RequiredLicenseAttribute.ToLower()))
                {
                    // The module name is used only in the log messages.
                    var moduleName = attribute.Key.Replace(RequiredLicenseAttribute, "");

                    context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Validating License for Module " + moduleName });
                    if (!ModuleLicenseManager.IsLicensed(attribute.Value))
                    {
                        valid = false;
                        context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Failed to find License for Module " + moduleName + " on Target but may be available in Spark" });
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Copies the packaged script to its Ahsoka path, adds the user-execute bit and deletes the
        /// source from the application root. When the package has no such script, any previously
        /// installed one is deleted so the old application's script doesn't remain.
        /// </summary>
        void AddScript(InstallContext context, string fileToCopy)
        {

                
            var dest = SystemInfo.HardwareInfo.TargetPathInfo.GetAhsokaPath(fileToCopy);

            // For start.sh this is '<app root>/333C0904-F3D6-4381-B9E4-B230A21CB464.start.sh'.
            var source = SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.ApplicationRoot) + $"/{this.ComponentType.ToString().ToUpperInvariant()}." + fileToCopy;

            if (File.Exists(source))
            {
                var data = File.ReadAllText(source);
                File.WriteAllText(dest, data);

                var file = new UnixFileInfo(dest);
                // OR-ing keeps the existing permission bits and adds only user execute.
                file.FileAccessPermissions = file.FileAccessPermissions | Mono.Unix.FileAccessPermissions.UserExecute;
                context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Installed Application script at " + dest });
                File.Delete(source);
            }
            else
            {
                context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Application Script Not Found at " + source + ", Clearing Existing Script" });

                if (File.Exists(dest))
                {
                    File.Delete(dest);
                }
            }

        }
    }
    #endregion

#region Install Engine
    /// <summary>
    /// Its payload is just its GUID text. Its install step wipes local app data and ensures the
    /// factory root exists.
    /// </summary>
    internal class BeginInstallEngineComponent : InstallEngineComponent
    {
        public override Guid ComponentType => new Guid("D0BE7C9D-084B-40E9-9716-452053B751C1");

        public override string ComponentName => "Begin Install";

        /// <summary>
        /// The data stream holds this component's GUID as UTF-8 text.
        /// </summary>
        protected override PackageComponent OnCreatePackageStream(string buildLocation, PackageInformation info, List<InstallerPlugin> installedPlugins, IProgress<PackageProgressInfo>? progress = null)
        {
            return new PackageComponent()
            { ComponentType = this.ComponentType, Data = new MemoryStream(Encoding.UTF8.GetBytes(this.ComponentType.ToString())), Version = VersionUtility.GetAppVersionString() };
        }

        /// <summary>
        /// Nothing is built on disk, so there is nothing to clean.
        /// </summary>
        protected override void OnCleanup(string buildLocation, PackageComponent componentData, PackageInformation info, IProgress<PackageProgressInfo>? progress = null)
        {
          
        }

        protected override InstallResult OnInstallComponent(InstallContext context, PackageComponent item)
        {
            // Local application data is removed entirely, so the newly installed application
            // starts without the previous one's data.
            var localDataPath = ApplicationDataPaths.GetLocalDataPath();
            if(Directory.Exists(localDataPath))
            {
                Directory.Delete(localDataPath, true);
                context.Log.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Removing Local App Data @ " + localDataPath });
            }
           
            // The factory root is only created when absent and is never cleared here.
            var factoryRoot = SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(Ahsoka.System.Hardware.RootPaths.FactoryRoot);
            if (!Directory.Exists(factoryRoot))
            {
                Directory.CreateDirectory(factoryRoot);
                context.Log.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = "Factory Root Created at " + factoryRoot });
            }
            return InstallResult.Success;
        }
    }

    /// <summary>
    /// Packages the command-line tool, either from a freshly generated optimized build or with
    /// dynamic extensions added to the regular files. It tags the component with the installer
    /// executable name and its start arguments.
    /// </summary>
    internal class CommandLineComponent : PackageComponentBase
    {
        /// <summary>
        /// Set only on the optimized path; while it is null, GetPackagingPath falls back to the
        /// base location.
        /// </summary>
        string overridePath;
        public static readonly Guid CommandLineComponentType = new Guid("46AED61D-9818-4769-AFBD-61C3782DEF35");
        public const string InstallerFileNameAttribute = "installerFileName";
        public const string InstallerArgsAttribute = "installerArgs";
        public const string PackageName = "CommandLine";

        public override Guid ComponentType => CommandLineComponentType;

        public override string ComponentName => PackageName;

        protected override string GetPackagingPath(string buildLocation, PackageInformation info)
        {
            if (overridePath != null)
            {
                return overridePath;
            }
            return base.GetPackagingPath(buildLocation, info);
        }

        protected override PackageComponent OnCreateFilePackageStream(string buildLocation, PackageInformation info, Dictionary<string, byte[]> additionalFiles, List<InstallerPlugin> installerPlugins, IProgress<PackageProgressInfo> progress)
        {
            PackageComponent returnValue = null;
            // The optimized path needs both the request flag and CanUseOptimizerdServiceManager.
            // Otherwise extensions are packaged dynamically, with a notice if optimization was
            // requested.
            if (info.OptimizedServiceManager && info.CanUseOptimizerdServiceManager())
            {
                progress.Report(new PackageProgressInfo() { Message = " " });
                progress.Report(new PackageProgressInfo() { Message = "      Generating Optimized Service Manager" });
                progress.Report(new PackageProgressInfo() { Message = " " });
                var tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                overridePath = Path.Combine(tempPath, "publish");
                // Forwards generator output as indented progress lines, skipping null, empty and
                // whitespace-only output.
                IProgress<Ahsoka.Utility.CommandOutput> commandOutputProgress = new Progress<Ahsoka.Utility.CommandOutput>((Ahsoka.Utility.CommandOutput data) =>
                {
                    string trimmedOutput = data.Data?.TrimStart();
                    if (!string.IsNullOrEmpty(trimmedOutput))
                    {
                        progress.Report(new PackageProgressInfo() { Message = "      " + data.Data.TrimStart() });
                    }
                });
                // The tool is generated under tempPath; base packaging then reads tempPath/publish
                // through the GetPackagingPath override.
                Ahsoka.System.Extensions.CreateAhsokaCommandLine(info, commandOutputProgress, tempPath);
                returnValue = base.OnCreateFilePackageStream(buildLocation, info, additionalFiles, installerPlugins, progress);
                progress.Report(new PackageProgressInfo() { Message = " " });
                // The temp folder is removed only after packaging has read from it.
                Directory.Delete(tempPath, true);
            }
            else
            {
                if (info.OptimizedServiceManager)
                {
                    progress.Report(new PackageProgressInfo() { Message = "         Compiler not found, using Dynamic Extensions, install ServiceCompiler if you wish to use this feature" });
                }
                // Each configured extension is added to additionalFiles before base packaging
                // consumes them.
                foreach (var extension in info.ServiceInfo.RuntimeConfiguration.ExtensionInfo)
                {
                    Ahsoka.System.Extensions.InstallExtension(additionalFiles, extension.ExtensionName, null);
                }
                returnValue = base.OnCreateFilePackageStream(buildLocation, info, additionalFiles, installerPlugins, progress);

            }

            if (returnValue != null)
            {
                // Only Windows64 gets the .exe name; every other platform family uses the bare
                // executable name.
                if (info.PlatformFamily == PlatformFamily.Windows64)
                {
                    returnValue.Attributes.Add(InstallerFileNameAttribute, "Ahsoka.CommandLine.exe");
                }
                else
                {
                    returnValue.Attributes.Add(InstallerFileNameAttribute, "Ahsoka.CommandLine");
                }

                returnValue.Attributes.Add(InstallerArgsAttribute, "--StartInstallService");
            }
            return returnValue;
        }

        /// <summary>
        /// Returns an empty target path; on the application side this package is unpacked
        /// explicitly into '&lt;app root&gt;/CommandLine' by AddCommandLine.
        /// </summary>
        protected override string GetTargetPath()
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Collects firmware for every configured hardware item whose handler supports it and packs it
    /// into one zip, with one entry per device type. On install, each entry is routed back to its
    /// device handler.
    /// </summary>
    internal class DeviceFirmwareComponent : InstallEngineComponent
    {
        public static readonly Guid DeviceFirmwareComponentType = new Guid("A76E50EA-0A8F-4341-A0A2-BA7BC76DE299");
        public const string PackageName = "DeviceFirmware";

        public override Guid ComponentType => DeviceFirmwareComponentType;

        public override string ComponentName => PackageName;

        protected override PackageComponent OnCreatePackageStream(string buildLocation, PackageInformation info, List<InstallerPlugin> installedPlugins, IProgress<PackageProgressInfo>? progress = null)
        {

            // Keyed by device type, so several hardware items of one type produce one entry
            // holding the last firmware read.
            var dict = new Dictionary<DeviceTypes, byte[]>();
            foreach (var hardwareItem in info.HardwareConfiguration.HardwareItems)
            {
                var handler = DeviceHandlerBase.GetDeviceHandler(hardwareItem.DeviceType);

                if (handler != null && handler.SupportsFirmware)
                {
                    var data = handler.GetFirmwareData(info.PlatformFamily, info.PlatformQualifier);

                    if (data != null)
                    {
                        dict[hardwareItem.DeviceType] = data;
                    }
                }

            }

            // With no firmware found, null is returned and no component is packaged.
            if (dict.Count > 0)
            {
                using (var mem = new MemoryStream())
                {
                    // leaveOpen is true so mem stays usable after the archive is disposed, which
                    // is when the archive finishes writing its contents; only then is ToArray
                    // taken.
                    using (var archive = new ZipArchive(mem, ZipArchiveMode.Create, true))
                    {
                        foreach (var data in dict)
                        {
                            // The entry is named after the enum value, which the install step
                            // parses back into a DeviceTypes value.
                            var entry = archive.CreateEntry(data.Key.ToString());
                            using (var entryStrm = entry.Open())
                            {
                                entryStrm.Write(data.Value);
                            }
                        }
                    }

                    return new PackageComponent()
                    {
                        ComponentType = DeviceFirmwareComponentType,
                        Data = new MemoryStream(mem.ToArray()),
                        Version = VersionUtility.GetAppVersionString()
                    };
                }
            }

            return null;
        }

        protected override void OnCleanup(string buildLocation, PackageComponent componentData, PackageInformation info, IProgress<PackageProgressInfo>? progress = null)
        {

        }

        /// <summary>
        /// Extracts this component's zip into a fresh temp folder, unpacks it there, deletes the
        /// zip so only firmware files remain, and passes each file whose name matches a device type
        /// to that type's handler.
        /// </summary>
        protected override InstallResult OnInstallComponent(InstallContext context, PackageComponent item)
        {
            try
            {
                var tempDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                var zipPackage = Path.Combine(tempDirectory,"deviceFirmware.zip");
                Directory.CreateDirectory(tempDirectory);
                using (var fs = new FileStream(zipPackage, FileMode.OpenOrCreate))
                {
                    context.InstallEngine.ExtractPackage(this.ComponentType, fs, context.Progress);
                }


                PackagingUtility.ExtractPackage(zipPackage, tempDirectory, context.Progress, context.Log);

                File.Delete(zipPackage);
                foreach (var firmwarePackage in Directory.GetFiles(tempDirectory))
                {
                    // Parsing ignores case; files whose names aren't a DeviceTypes name are
                    // skipped, as are types without a handler.
                    if (Enum.TryParse(Path.GetFileName(firmwarePackage), true, out DeviceTypes type))
                    {
                        context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = $"Firmware Installer Found for {type}" });
                        var handler = DeviceHandlerBase.GetDeviceHandler(type);

                        if (handler != null)
                        {
                            handler.InstallLocal(firmwarePackage, context.Log);
                        }
                    }
                }
                
                
                Directory.Delete(tempDirectory, true);

                context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = $"Installed Device Firmware Successfully"});
            }
            catch(Exception ex)
            {
                context.Log?.Report(new InstallLogInfo() { LogMessageType = LogMessageType.Information, LogMessage = ex.Message + ex.StackTrace });
                return InstallResult.ExceptionThrownDuringInstall;
            }
            return InstallResult.Success;
        }
    }

    /// <summary>
    /// Its payload is only its GUID text, and its install step does nothing but report success.
    /// </summary>
    internal class EndInstallEngineComponent : InstallEngineComponent
    {
        public override Guid ComponentType => new Guid("9E91F444-5A25-4AD2-9235-12437B5E736C");

        public override string ComponentName => "End Install";

        protected override PackageComponent OnCreatePackageStream(string buildLocation, PackageInformation info, List<InstallerPlugin> installedPlugins, IProgress<PackageProgressInfo>? progress = null)
        {
            return new PackageComponent() { ComponentType = this.ComponentType, Data = new MemoryStream(Encoding.UTF8.GetBytes(this.ComponentType.ToString())), Version = VersionUtility.GetAppVersionString() };
        }

        protected override void OnCleanup(string buildLocation, PackageComponent componentData, PackageInformation info, IProgress<PackageProgressInfo>? progress = null)
        {

        }

        protected override InstallResult OnInstallComponent(InstallContext context, PackageComponent item)
        {
            return InstallResult.Success;
        }
    }
#endregion
