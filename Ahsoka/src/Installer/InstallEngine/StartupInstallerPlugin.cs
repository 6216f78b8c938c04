/*
 * Builds the application's start script and its companion files. The script comes from an embedded
 * template. Its ExecCommand and ApplicationFolder placeholders take override attributes left by an
 * earlier plugin, or else defaults from ExecCommand and hardware info. The pre- and post-release
 * placeholders then receive service-start, sleep and systemd-notify commands chosen by the runtime
 * configuration. The runtime configuration is also stored as protobuf and JSON, and the
 * orientation and user environment values become export lines in an optional environment script.
 */
namespace Ahsoka.Installer.InstallEngine
{
    using Ahsoka.Services.Install;
    using Ahsoka.Services.LayerManager;
    using Ahsoka.ServiceFramework;
    using Ahsoka.System;
    using Ahsoka.System.Hardware;
    using Ahsoka.Utility;
    using global::System.IO;
    using global::System.Text;

    /// <summary>
    /// Class to manage the "Application" package startup information.
    /// </summary>
    internal class StartupInstallerPlugin : InstallerPlugin
    {     
        /// <summary>
        /// The file name of the Autostart file.
        /// </summary>
        public const string AutoStartFileName = "AutoStartServiceConfig.pbuff";

        /// <summary>
        /// The name of the Orientation Key to be written to the Environment Files.
        /// This value will be output in UPPER CASE.
        /// </summary>
        public const string OrientationKeyAttribute = "app_env_orientation";

        /// <summary>
        /// The Attribute value name for the Override Working Folder.
        /// </summary>
        public const string OverrideWorkingFolder = "OverrideWorkingFolder";

        /// <summary>
        /// The Attribute value name for the Override Application Name.
        /// </summary>
        public const string OverrideApplicationName = "OverrideAppName";
        public override void AddAdditionalApplicationFiles(string buildLocation, Dictionary<string, string> attributes, Dictionary<string, byte[]> additionalFiles, PackageInformation info, IProgress<PackageProgressInfo> progress)
        {
            //
            // Allow a plugin to Override the Application Path.
            //
            var applicationWorkingFolder = "";
            // Override attributes are removed once read, so they do not stay in the attributes
            // dictionary passed in.
            if (attributes.TryGetValue(OverrideWorkingFolder, out string overridePath))
            {
                attributes.Remove(OverrideWorkingFolder);
                applicationWorkingFolder = overridePath;
            }
            else
            {
                // Without an override, the working folder is the hardware's application root for
                // this platform family and qualifier.
                var hwInfo = HardwareInfo.GetHardwareInfo(info.PlatformFamily, info.PlatformQualifier);
                applicationWorkingFolder = hwInfo.TargetPathInfo.GetRootPaths(RootPaths.ApplicationRoot);
            }

            var applicationName = "";
            if (attributes.TryGetValue(OverrideApplicationName, out string overrideName))
            {
                attributes.Remove(OverrideApplicationName);
                applicationName = overrideName;
            }
            else
            {
                applicationName = info.ExecCommand;
            }

            //
            // Replace the ApplicationFolder and ExecCommand
            var startScriptFile = Properties.Resources.Ahsoka_Application_Start;
            startScriptFile = startScriptFile.Replace("${ExecCommand}", applicationName);
            startScriptFile = startScriptFile.Replace("${ApplicationFolder}", applicationWorkingFolder);
            
            // Runs after the two substitutions above and fills the release placeholders in the
            // same script string.
            AddStartupCommands(buildLocation, additionalFiles, attributes,  info, ref startScriptFile);
            
            // Copy the Start file into the Installed Build.
            additionalFiles["333C0904-F3D6-4381-B9E4-B230A21CB464.start.sh"] = Encoding.UTF8.GetBytes(startScriptFile);

            // Set the Environment Values     
            var envBuilder = AddEnvironmentValues(info);
            // An empty builder means there is no screen configuration and no environment values,
            // and then no app_env.sh is written.
            if (envBuilder.Length > 0)
            {
                additionalFiles[".appinfo/start/app_env.sh"] = Encoding.UTF8.GetBytes(envBuilder.ToString());
            }
        }
        private static StringBuilder AddEnvironmentValues(PackageInformation info)
        {
            StringBuilder envBuilder = new StringBuilder();

            // Add the orientation Value.  
            AddOrientationAttribute(envBuilder, info);
            
            // Add Additional Environment Values
            foreach(var env in info.ServiceInfo.EnvironmentValues)
            {
                // Names and values are written verbatim without quoting, so a variable NAME with
                // value 1 gives 'export NAME=1'.
                envBuilder.Append($"export {env.VariableName}={env.VariableValue}\n");              
            }

            return envBuilder;
        }

        private void AddStartupCommands(string buildLocation, Dictionary<string, byte[]> additionalFiles, Dictionary<string, string> attributes, PackageInformation info, ref string startScriptFileContents)
        {
            StringBuilder startCommand = new StringBuilder();
            StringBuilder releaseCommand = new StringBuilder();          
            // Besides returning the host path, this writes the runtime configuration entries and
            // deletes the build's CommandLine folder, even when neither startup option applies.
            var hostPath = AddRuntimeConfigToOutputs(buildLocation, additionalFiles, info);
            // The sleep is emitted at most once. The after-start service branch uses it and clears
            // it, so the release branch adds none. For StartupDelay 3 with both options after
            // start, the post-release text is '\n\nsleep 3', then the chmod line, then the host
            // start line ending in '&', then '\nsystemd-notify --ready'.
            var syncCommand = $"\n\nsleep {info.ServiceInfo.RuntimeConfiguration.StartupDelay}";
            if (info.ServiceInfo.RuntimeConfiguration.ServiceStartup == StartOptions.BeforeApplicationStart)
            {
                // Both startup options mark the package with an empty AutoStartEnabled file.
                additionalFiles[".appinfo/AutoStartEnabled"] = [];

                // Services start in the background ahead of the application. Path.GetDirectoryName
                // can return backslashes on a Windows host, which is why the separators are
                // replaced again.
                startCommand.Append($"\nchmod +x {hostPath}\n{hostPath} --StartServices {Path.GetDirectoryName(hostPath).Replace("\\", "/")}/{AutoStartFileName} & ");
            }
            else if (info.ServiceInfo.RuntimeConfiguration.ServiceStartup == StartOptions.AfterApplicationStart)
            {
                additionalFiles[".appinfo/AutoStartEnabled"] = [];
                releaseCommand.Append($"{syncCommand}\nchmod +x {hostPath}\n{hostPath} --StartServices {Path.GetDirectoryName(hostPath).Replace("\\", "/")}/{AutoStartFileName} &");   
                syncCommand = "";
            }

            // With release before start, notify goes into the pre-release part with no sleep. With
            // release after start, it follows the sleep unless the service branch already used it.
            // Any other option value adds nothing.
            if (info.ServiceInfo.RuntimeConfiguration.ReleaseOption == StartOptions.BeforeApplicationStart)
            {
                startCommand.Append("\n\nsystemd-notify --ready");
            }
            else if (info.ServiceInfo.RuntimeConfiguration.ReleaseOption == StartOptions.AfterApplicationStart)
            {
                releaseCommand.Append($"{syncCommand}\nsystemd-notify --ready");
            }

            // Both placeholders are always replaced, with empty text when no command was chosen.
            startScriptFileContents = startScriptFileContents.Replace("${PreReleaseScript}", startCommand.ToString());
            startScriptFileContents = startScriptFileContents.Replace("${PostReleaseScript}", releaseCommand.ToString());
        }

        /// <summary>
        /// Called to add in the Runtime Configuration to the Output.
        /// </summary>
        private string AddRuntimeConfigToOutputs(string buildLocation, Dictionary<string, byte[]> additionalFiles, PackageInformation info)
        {      
            //
            // Add the RuntimeConfiguration as the file "AutoStartServiceConfig.pbuff"
            //
            var pathInfo = HardwareInfo.GetHardwareInfo(info.PlatformFamily, info.PlatformQualifier).TargetPathInfo;
            // The host path points at the target's application root and not at the build location,
            // because the package's own CommandLine folder is removed below.
            var commandLinePath = pathInfo.GetRootPaths(RootPaths.ApplicationRoot);
            //        
            // The Current Path to Ahsoka.CommandLine Executable
            //        
            commandLinePath = Path.Combine(commandLinePath, "CommandLine", "Ahsoka.CommandLine");

            // 
            // Remove the Installer Command Line tool from the package.  We will (will) use the one from the SDK.
            // 
            var installHostPath = Path.Combine(buildLocation, "CommandLine");
            // This deletes the folder from the build location on disk, not only from the package
            // entries.
            if (Directory.Exists(installHostPath))
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Removing Command Line, Package CommandLine will be used.");
                Directory.Delete(installHostPath, true);
            }

            using var runtimeConfigStreamData = new MemoryStream();

            byte[] configInfo = null;
            
            ProtoBuf.Serializer.Serialize<RuntimeConfiguration>(runtimeConfigStreamData, info.ServiceInfo.RuntimeConfiguration);
            configInfo = Encoding.UTF8.GetBytes(JsonUtility.Serialize(info.ServiceInfo.RuntimeConfiguration));                

            additionalFiles[".appinfo/" + AutoStartFileName] = runtimeConfigStreamData.ToArray();
            additionalFiles[".appinfo/" + AutoStartFileName + ".json"] = configInfo;

            // Put the config file in the CommandLine folder as well.
            if (info.ServiceInfo.RuntimeConfiguration.ServiceStartup != StartOptions.AfterApplicationStart || info.ApplicationType != ApplicationType.Dotnet)
            { 
                // The protobuf copy also goes into CommandLine, except for .NET applications whose
                // services start after the application.
                additionalFiles["CommandLine" + "/" + AutoStartFileName] = runtimeConfigStreamData.ToArray();
            }

            //
            // We need to replace all "\" with "/" to get an actual linux path (rules...)
            //
            return commandLinePath.Replace("\\", "/");
        }

        /// <summary>
        /// Writes nothing when there is no screen configuration. Otherwise Rotate90, Rotate180 and
        /// Rotate270 map to 90, 180 and 270, and any other value maps to 0, giving for example
        /// 'export APP_ENV_ORIENTATION=90'.
        /// </summary>
        private static void AddOrientationAttribute(StringBuilder builder, PackageInformation info)
        {
            if (info.ScreenConfiguration != null)
            {
                string orientation = "0";
                if (info.ScreenConfiguration.Orientation == Orientation.Rotate90) { orientation = "90"; }
                if (info.ScreenConfiguration.Orientation == Orientation.Rotate180) { orientation = "180"; }
                if (info.ScreenConfiguration.Orientation == Orientation.Rotate270) { orientation = "270"; }

                builder.Append($"export {OrientationKeyAttribute.ToUpperInvariant()}={orientation}\n");                        
            }
        }
    }
}
