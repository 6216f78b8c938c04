/*
 * Prepares and installs CODESYS applications. Each packaging hook returns at once unless the
 * package's application type is CODESYS, but the target-side hook does not check the type. Before
 * packing, it raises the startup delay to at least 3 seconds, forces release after application
 * start, and rejects OpenView packages that lack a CODESYS Runtime license. Packing copies the
 * .app/.crc pair and the PlcLogic folder into a new temp folder, which replaces the build location
 * through the ref parameter, and cleanup deletes that folder. On the target, it points the CODESYS
 * configuration files and the PlcLogic link at the installed application and rewrites the CAN
 * network files.
 */
namespace Ahsoka.Installer.InstallEngine
{ 
    using global::System.IO;
    using LanbeTro.Core.DataTransferObjects;
    using Ahsoka.ServiceFramework;
    using Ahsoka.Services.Install;
    using Ahsoka.System;
    using Ahsoka.Utility;

    internal class CodesysInstallerPlugin : InstallerPlugin
    {
        public override void CheckPrerequisites(PackageInformation packageInformation, IProgress<PackageProgressInfo> progress, CancellationToken token)
        {

            if (packageInformation.ApplicationType != ApplicationType.CODESYS)
                return;

            base.CheckPrerequisites(packageInformation, progress, token);

            // Delays below 3 seconds are raised to 3, so 1 becomes 3 while 5 is kept. The value is
            // written back into the package information, where the startup plugin later reads it
            // for its sleep command.
            if (packageInformation.ServiceInfo.RuntimeConfiguration.StartupDelay < 3)
            {
                progress.Report(new() { Message = "CODESYS PreReqs: Overriding Startup Delay to 3s" });
                packageInformation.ServiceInfo.RuntimeConfiguration.StartupDelay = 3;
            }

            // Release is forced to after application start, so the startup plugin puts
            // systemd-notify after the startup sleep.
            if (packageInformation.ServiceInfo.RuntimeConfiguration.ReleaseOption != StartOptions.AfterApplicationStart)
            {
                progress.Report(new() { Message = "CODESYS PreReqs: Overriding Auto-Release to After App Start" });
                packageInformation.ServiceInfo.RuntimeConfiguration.ReleaseOption = StartOptions.AfterApplicationStart;
            }

            // The license is required only for platform families whose name starts with OpenView;
            // other families pass without it.
            if (!packageInformation.Licenses.Any(x => x.LicenseName == "CODESYS Runtime"))
            {
                if (packageInformation.PlatformFamily.ToString().StartsWith("OpenView"))
                {
                    string error = "Invalid Project Licenses.  In order to generate this package, you must select a Project and 'Include a CODESYS Runtime.'";
                    throw new Exception(error);
                }
            }
        }

        /// <summary>
        /// Copies the Codesys information into a temporary directory.
        /// </summary>
        internal override void PrepareApplicationArea(ref string buildLocation, PackageInformation info, IProgress<PackageProgressInfo> progress = null)
        {
            if (info.ApplicationType != ApplicationType.CODESYS)
                return;

            // A fresh GUID folder under the system temp path keeps each packing run apart.
            var folderName = Guid.NewGuid().ToString();
            string tempPath = Path.Combine(Path.GetTempPath(), folderName);
            Directory.CreateDirectory(tempPath);
            
            var codesysFile = Path.Combine(buildLocation, info.ExecCommand);
            var codesysAppName = Path.GetFileNameWithoutExtension(info.ExecCommand);
            // The .app and .crc files are copied only when the ExecCommand file exists in the
            // build location. They go into a subfolder named after ExecCommand without its
            // extension, so 'Main.app' yields <temp>/Main/Main.app and <temp>/Main/Main.crc.
            if (Path.Exists(codesysFile))
            {
                var appTargetDirectory = Path.Combine(tempPath, codesysAppName);
                Directory.CreateDirectory(appTargetDirectory);
                
                File.Copy(Path.Combine(buildLocation, codesysAppName + ".app"), Path.Combine(appTargetDirectory, codesysAppName + ".app"), true);
                File.Copy(Path.Combine(buildLocation, codesysAppName + ".crc"), Path.Combine(appTargetDirectory, codesysAppName + ".crc"), true);
            }

            var plcLogicPath = Path.Combine(buildLocation, "PlcLogic");
            if (Path.Exists(plcLogicPath))
            {
                // PlcLogic contents are copied into the temp root, beside the application
                // subfolder.
                FileUtilities.CopyDirectory(plcLogicPath, tempPath, true, null);
            }

            // Redirecting the caller's build location makes later steps pack the temp folder.
            // CleanupApplication deletes whatever location it is given, so it has to receive this
            // redirected path.
            buildLocation = tempPath;
        }

        public override void AddAdditionalApplicationFiles(string buildLocation, Dictionary<string, string> attributes, Dictionary<string, byte[]> additionalFiles, PackageInformation info, IProgress<PackageProgressInfo> progress)
        {
            if (info.ApplicationType != ApplicationType.CODESYS) 
                return;

            // The helper script is the embedded resource text encoded as UTF-8. The two attributes
            // replace the working folder and application name that StartupInstallerPlugin would
            // otherwise take from hardware info and ExecCommand; this works only if that plugin
            // reads the attributes after this method runs.
            var fileName = "333C0904-F3D6-4381-B9E4-B230A21CB464.start_ui_helper.sh";
            additionalFiles[fileName] = global::System.Text.Encoding.UTF8.GetBytes(Ahsoka.Properties.Resources.CODESYS_PreStart);
            attributes["OverrideWorkingFolder"] = "/usr/bin/codesys";
            attributes["OverrideAppName"] = "codesyscontrol";

        }

        /// <summary>
        /// Deletes the temporary build directory.
        /// </summary>

        internal override void CleanupApplication(string buildLocation, PackageInformation info, IProgress<PackageProgressInfo> progress)
        {
            if (info.ApplicationType != ApplicationType.CODESYS)
                return;

            // The base implementation in InstallerPlugin is empty. The recursive delete removes
            // the temp folder created in PrepareApplicationArea.
            base.CleanupApplication(buildLocation, info, progress);

            if (Directory.Exists(buildLocation))
            {
                Directory.Delete(buildLocation, true);
            }
        }

        /// <summary>
        /// Every CODESYSControl*.cfg in /usr/bin/codesys gets the application name without its
        /// extension, so 'Main.app' becomes 'Main'.
        /// </summary>
        internal override void ModifyTargetInstall(string installDirectory, string applicationName)
        {
            var codesysConfigFiles = Directory.EnumerateFiles("/usr/bin/codesys", "CODESYSControl*.cfg");
            foreach (var file in codesysConfigFiles)
            {
                UpdateAppName(file, Path.GetFileNameWithoutExtension(applicationName));
            }

            // An existing PlcLogic entry is removed so the symbolic link to the install directory
            // can be created at that same path.
            if (Directory.Exists("/usr/bin/codesys/PlcLogic"))
            {
                Directory.Delete("/usr/bin/codesys/PlcLogic", true);
            }

            File.CreateSymbolicLink("/usr/bin/codesys/PlcLogic", installDirectory);

            // SB-443 Temporary fix for codesys CAN issues.
            // NOTE: Not sure if this is permanent or not, but codesys does not seem to talk well on anything other than 250k
            // There's really nothing in the task config at the moment that allows the user to set the rates.
            // (setting the values in Codesys itself have no effect)
            ProcessUtility.RunProcessScript("sed -i -r \"s/(BitRate=[0-9]*)/BitRate=250000/g\" /etc/systemd/network/80-can0.network", null, out var _, out var _);
            ProcessUtility.RunProcessScript("sed -i -r \"s/(BitRate=[0-9]*)/BitRate=250000/g\" /etc/systemd/network/80-can1.network", null, out var _, out var _);
            
            // To help prevent messed up codesys code, we need to set the SYNC flag so we get an interrupt on both the xmit and recv side.
            ProcessUtility.RunProcessScript("grep -qxF 'SyncJumpWidth=4' /etc/systemd/network/80-can0.network || echo 'SyncJumpWidth=4' >> /etc/systemd/network/80-can0.network", null, out var _, out var _);
            // grep -qxF matches the whole line literally, so the echo appends SyncJumpWidth=4 only
            // when no identical line exists, and repeated installs add no duplicates. Process
            // output is discarded.
            ProcessUtility.RunProcessScript("grep -qxF 'SyncJumpWidth=4' /etc/systemd/network/80-can1.network || echo 'SyncJumpWidth=4' >> /etc/systemd/network/80-can1.network", null, out var _, out var _);    
        }

        private static void UpdateAppName(string file, string appName)
        {
            var backup = file + ".orig";
            var lines = File.ReadAllLines(file, global::System.Text.Encoding.UTF8).ToList();

            if (!File.Exists(backup))
            { 
                File.WriteAllText(backup, string.Join("\n", lines));
            }

            // After [CmpApp] is seen, an existing Application.1= line is replaced in place and
            // blank lines in the section are dropped. If the next '[' header comes first,
            // Application.1 and a spacer line are inserted before it. If the section runs to the
            // end of the file with neither, no line is added. Lines before [CmpApp] are never
            // changed.
            bool appSection = false;
            for (int i = 0; i < lines.Count; i++)
            { 
                var line = lines[i];

                if (line.StartsWith("[CmpApp]"))
                {
                    appSection = true;
                    continue;
                }

                if (appSection && line.StartsWith("Application.1="))
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Updating CODESYS AppName to '" + appName +"' in " + file);
                    lines[i] = "Application.1=" + appName;                    
                    break;
                }

                if (appSection && line.Trim().Length == 0)
                {
                    lines.RemoveAt(i);
                    // Stepping back keeps the index on the line that moved into the removed slot.
                    i--;
                    continue;
                }                
                
                if (appSection && line.StartsWith("["))
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Updating CODESYS AppName to '" + appName +"' in " + file);
                    lines.Insert(i, "Application.1=" + appName);
                    lines.Insert(i+1, " ");
                    break;
                }
            }

            // Lines are rejoined with '\n' separators, whatever line endings the file had before.
            File.WriteAllText(file, string.Join("\n", lines));
        }
    }
}
