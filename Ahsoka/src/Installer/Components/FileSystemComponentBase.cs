/*
 * Base for installer components that ship a folder. Packaging zips the folder from
 * GetPackagingPath into a temporary file and returns it as a stream. Installing clears the target
 * folder, writes the component's package bytes to a temporary zip and unzips it into
 * GetTargetPath. The temp file name kept in fileNameToCleanUp links packaging to OnCleanup, which
 * closes the stream and deletes the file, so cleanup must follow creation on the same instance.
 */
using Ahsoka.Installer.InstallEngine;
using Ahsoka.Services.Install;
using Ahsoka.System.Hardware;
using static Ahsoka.System.SystemInfo;

namespace Ahsoka.Installer.Components
{
    internal abstract class FileSystemComponentBase : InstallEngineComponent
    {
        public virtual bool FilterPlatformFolder => true;
        public virtual bool FilterProjectTypeFolder => true;

        /// <summary>
        /// Set only when a zip is built; while it is null, cleanup deletes nothing.
        /// </summary>
        private string? fileNameToCleanUp;

        protected abstract string GetTargetPath();
        protected virtual string GetPackagingPath(string buildLocation, PackageInformation info)
        {
            return buildLocation;
        }

        /// <summary>
        /// Sealed, so subclasses customise OnCreateFilePackageStream instead; they start with an
        /// empty set of additional files.
        /// </summary>
        protected sealed override PackageComponent? OnCreatePackageStream(
            string buildLocation, PackageInformation info,
            List<InstallerPlugin> installerPlugins,
            IProgress<PackageProgressInfo>? progress = null)
        {
            var files = new Dictionary<string, byte[]>();
            return OnCreateFilePackageStream(buildLocation, info, files, installerPlugins, progress);
        }

        protected virtual PackageComponent? OnCreateFilePackageStream(
            string buildLocation, PackageInformation info,
            Dictionary<string, byte[]> additionalFiles,
            List<InstallerPlugin> installerPlugins,
            IProgress<PackageProgressInfo>? progress)
        {
            var targetPath = GetPackagingPath(buildLocation, info);
            // A folder that doesn't exist makes this return null rather than throw.
            if (Directory.Exists(targetPath))
            {
                fileNameToCleanUp = Path.GetTempFileName();
                PackagingUtility.CreateZipPackage(targetPath, fileNameToCleanUp, info.PlatformFamily, null, additionalFiles);
                return new PackageComponent
                {
                    ComponentType = ComponentType,
                    Data = new FileStream(fileNameToCleanUp, FileMode.Open),
                    Version = Utility.VersionUtility.GetAppVersionString()
                };
            }
            return null;
        }

        /// <summary>
        /// The component stream is closed even when no temp file was made; a subclass that returns
        /// its own stream relies on this.
        /// </summary>
        protected override void OnCleanup(string buildLocation, PackageComponent componentData, PackageInformation info, IProgress<PackageProgressInfo>? progress = null)
        {
            using (componentData.Data) { /* Implicit Close */}
            if (fileNameToCleanUp != null)
                File.Delete(fileNameToCleanUp);
        }

        protected override InstallResult OnInstallComponent(InstallContext context, PackageComponent item)
        {
            context.Log?.Report(new InstallLogInfo
            {
                LogMessage = $"Component '{ComponentName}' Began Extraction",
                LogMessageType = LogMessageType.Information
            });

            var outputDir = GetTargetPath();

            // An empty target path means there is nothing to install, and that still counts as
            // success.
            if (string.IsNullOrEmpty(outputDir))
            {
                context.Log?.Report(new InstallLogInfo
                {
                    LogMessage = $"Component '{ComponentName}' Contained No Data to Install",
                    LogMessageType = LogMessageType.Information
                });

                return InstallResult.Success;
            }

            // Existing contents are removed first, so files from an earlier install don't remain
            // beside the new ones.
            if (Directory.Exists(outputDir))
            {
                Directory.Delete(outputDir, true);

                Directory.CreateDirectory(outputDir);

                context.Log?.Report(new InstallLogInfo
                {
                    LogMessage = $"Output Directory Cleared {outputDir}",
                    LogMessageType = LogMessageType.Information
                });
            }

            // The package data is copied to a temporary zip first, because
            // PackagingUtility.ExtractPackage here takes a file path; the zip is deleted after
            // extraction.
            var tempPath = Ahsoka.System.SystemInfo.HardwareInfo.TargetPathInfo.GetTempFileName() + ".zip";
            using (var fs = new FileStream(tempPath, FileMode.OpenOrCreate))
            {
                context.InstallEngine.ExtractPackage(ComponentType, fs, context.Progress);
            };

            PackagingUtility.ExtractPackage(tempPath, outputDir, context.Progress, context.Log);

            File.Delete(tempPath);

            context.Log?.Report(new InstallLogInfo
            {
                LogMessage = $"Component '{ComponentName}' Completed Extraction",
                LogMessageType = LogMessageType.Information
            });

            return InstallResult.Success;
        }
    }
}
