/*
 * Firmware update component. Packaging streams the update file at UpdatePath as it is. Installing
 * lets the base class unzip it into the firmware upgrade folder, then runs an upgrade.sh found
 * there. Because no temp zip is built, base cleanup only closes the stream.
 */
using Ahsoka.Services.Install;
using Ahsoka.System.Hardware;
using static Ahsoka.System.SystemInfo;
using Ahsoka.Utility;
using Ahsoka.Installer.InstallEngine;

namespace Ahsoka.Installer.Components
{
    internal class FirmwareUpdateComponent : FileSystemComponentBase
    {
        public const string PackageName = "FirmwareUpdate";
        public override Guid ComponentType => new Guid("171A5303-F6BC-403E-B123-19792F1FE3E2");
        public override string ComponentName => PackageName;

        /// <summary>
        /// Set internally before packaging; it is required only when the component is enabled.
        /// </summary>
        public string? UpdatePath { get; internal set; }

        protected override PackageComponent? OnCreateFilePackageStream(string buildLocation, PackageInformation info,
            Dictionary<string, byte[]> additionalFiles,
            List<InstallerPlugin> installerPlugins,
            IProgress<PackageProgressInfo>? progress)
        {
            // A disabled component returns null. An enabled one throws when the update file is
            // missing, rather than producing no firmware.
            if(IsEnabled)
            {
                if (UpdatePath == null || !File.Exists(UpdatePath))
                {
                    throw new ApplicationException($"Could not find an appropriate firmware upgrade file for {info.PlatformFamily}.");
                }
                // The file is streamed directly, so at install time the base class unzips it as a
                // zip archive.
                return new PackageComponent
                {
                    ComponentType = ComponentType,
                    Data = new FileStream(UpdatePath, FileMode.Open),
                    Version = VersionUtility.GetAppVersionString()
                };
            }
            return null;
        }

        protected override void OnCleanup(string buildLocation, PackageComponent componentData, PackageInformation info, IProgress<PackageProgressInfo>? progress = null)
        {
            base.OnCleanup(buildLocation, componentData, info, progress);
        }

        protected override string GetTargetPath()
        {
            return Ahsoka.System.SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.FirmwareUpgradePath, false);
        }

        protected override InstallResult OnInstallComponent(InstallContext context, PackageComponent item)
        {
            // Extraction runs first, so a packaged upgrade.sh is in the target folder before it is
            // looked for.
            var retVal = base.OnInstallComponent(context, item);

            var upgradeScript = Path.Combine(GetTargetPath(), "upgrade.sh");

            if(File.Exists(upgradeScript))
            {
                string output, error;
                //make upgrade script executable
                ProcessUtility.RunProcess("/bin/sh", $"-c \"chmod +x {upgradeScript}",
                    GetTargetPath(), out output, out error);
                // Only the chmod standard output is reported; its error output is not.
                context.Progress.Report(new InstallProgressInfo { Message = output });

                // Each output item from the script is forwarded to the install progress.
                var progress = new Progress<CommandOutput>(info =>
                {
                    context.Progress.Report(new InstallProgressInfo { Message = info.Data });
                });

                // The return value of this call is not kept; the method returns the extraction
                // result from the base call.
                ProcessUtility.RunProcessAsync("/bin/sh", upgradeScript ?? "", GetTargetPath(), progress, CancellationToken.None);
            }

            return retVal;
        }
    }
}
