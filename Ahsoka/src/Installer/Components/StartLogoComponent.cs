/*
 * Boot logo component. Packaging reads the configured logo image, rotates it to the screen
 * orientation and ships it from memory. Installing writes the packaged bytes to the boot logo path
 * on the target. A missing setting or file leaves the logo out by returning null, and install
 * failures are logged and returned as results rather than thrown.
 */
using Ahsoka.Installer.InstallEngine;
using Ahsoka.Services.Install;
using Ahsoka.System.Hardware;
using static Ahsoka.System.SystemInfo;

namespace Ahsoka.Installer.Components
{
    internal class StartLogoComponent : InstallEngineComponent
    {
        public const string PackageName = "StartLogo";
        public static readonly Guid StartLogoComponentType = new Guid("34F8A5E2-3F2A-40D5-98E4-8122B58291BE");
        public override Guid ComponentType => StartLogoComponentType;
        public override string ComponentName => PackageName;

        
        protected override PackageComponent? OnCreatePackageStream(
            string buildLocation, PackageInformation info,
            List<InstallerPlugin> installedPlugins,
            IProgress<PackageProgressInfo>? progress = null)
        {
            // A disabled component, a missing screen configuration or a missing logo path means no
            // logo component.
            if (!IsEnabled || info.ScreenConfiguration?.BootLogoPath == null)
                return null;

            // A relative logo path resolves against the folder of the package info file, so
            // images/logo.png becomes that folder joined with images/logo.png; an absolute path is
            // kept as it is.
            var path = Path.GetFullPath(info.ScreenConfiguration.BootLogoPath, 
                Path.GetDirectoryName(info.GetPackageInfoPath())!);
            // A missing image file is skipped without error instead of failing the packaging.
            if (!File.Exists(path))
                return null;

            var fileData = File.ReadAllBytes(path);

            var data = new MemoryStream(fileData);
            // Only a non-default orientation re-encodes the image; RotateImage disposes the
            // original stream and returns a new PNG stream.
            if (info.ScreenConfiguration is not null
                && info.ScreenConfiguration.Orientation != Services.LayerManager.Orientation.DefaultOrientation)
            {              
                data = ImageUtility.RotateImage(info.ScreenConfiguration.Orientation, data);
            }

            var packageComponent = new PackageComponent
            {
                ComponentType = StartLogoComponentType,
                Data = data,
                Version = Utility.VersionUtility.GetAppVersionString()
            };

            return packageComponent;
        }

        /// <summary>
        /// There is nothing to clean up: the data lives in a memory stream, with no temporary file.
        /// </summary>
        protected override void OnCleanup(string buildLocation, PackageComponent componentData, PackageInformation info, IProgress<PackageProgressInfo>? progress = null)
        {
        }

        protected override InstallResult OnInstallComponent(InstallContext context, PackageComponent item)
        {
            try
            {

                var path = Ahsoka.System.SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.BootLogoFileName, true);

                var folder = Path.GetDirectoryName(path)!;
                // The logo's folder is created if needed before the file is opened, because the
                // stream below can't create directories.
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                
                // Create truncates an existing file, so no bytes of an older, longer logo remain.
                using (var fs = new FileStream(path, FileMode.Create))
                {
                    context.InstallEngine.ExtractPackage(ComponentType, fs, context.Progress);
                };

                // A file that still doesn't exist after extraction is reported as UnknownError.
                if (File.Exists(path))
                {
                    context.Log?.Report(new InstallLogInfo
                    {
                        LogMessageType = LogMessageType.Information,
                        LogMessage = $"Installed Boot Logo at {path} {File.Exists(path)}"
                    });
                }
                else
                {
                    context.Log?.Report(new InstallLogInfo
                    {
                        LogMessageType = LogMessageType.Information,
                        LogMessage = $"Failed to Install Logo at {path}"
                    });

                    return InstallResult.UnknownError;
                }
            } 
            catch (Exception ex )
            {
                // Any exception is logged, with its message and stack trace together at
                // Information level, and turned into ExceptionThrownDuringInstall instead of
                // propagating.
                context.Log?.Report(new InstallLogInfo 
                { LogMessageType = LogMessageType.Information,
                    LogMessage = ex.Message + ex.StackTrace
                });
                return InstallResult.ExceptionThrownDuringInstall;
            }

            return InstallResult.Success;
        }
    }
}
