/*
 * Wraps each install engine component's abstract hooks with progress reporting, result checks and
 * logging. Pack requires a non-null PackageComponent to carry this component's type, Cleanup
 * forwards to OnCleanup, and InstallComponent brackets OnInstallComponent with 0 and 100 percent
 * reports and then logs the result.
 */
namespace Ahsoka.Installer.InstallEngine
{
    using global::System;
    using Ahsoka.Services.Install;
    public abstract partial class InstallEngineComponent
    {     
        internal PackageComponent Pack(string buildLocation, List<InstallerPlugin> installedPlugins, PackageInformation info, IProgress<PackageProgressInfo> progress = null)
        {
            if (progress != null)
            {
                progress.Report(new PackageProgressInfo() { Message = "  Packing " + this.ComponentName });
            }

            var componentData  = this.OnCreatePackageStream(buildLocation, info, installedPlugins, progress);

            // A null result passes through unchanged, but a non-null result whose ComponentType
            // differs from this component's type is rejected.
            if (componentData != null && componentData.ComponentType != this.ComponentType)
            {
                throw new ApplicationException("Component Type was not set on the Package Component");
            }

            if (progress != null)
            {
                progress.Report(new PackageProgressInfo() { Message = "  Finished " + this.ComponentName });
            }

            return componentData;
        }

        internal void Cleanup(string buildLocation, PackageComponent componentData, PackageInformation info, IProgress<PackageProgressInfo> progress = null)
        {
            OnCleanup(buildLocation, componentData, info, progress);
        }

        internal InstallResult InstallComponent(InstallContext context, PackageComponent item)
        {
            // Progress and Log may be null, and each report is then skipped.
            context.Progress?.Report(new InstallProgressInfo()
            {
                Message = "Installing " + ComponentName,
                PercentComplete = 0
            });

            // The 100 percent report and the log entry follow any returned result, including
            // failures; an exception from OnInstallComponent skips both.
            var result = OnInstallComponent(context, item);

            context.Progress?.Report(new InstallProgressInfo()
            {
                Message = "Installing " + ComponentName,
                PercentComplete = 100
            });

            context.Log?.Report(new InstallLogInfo()
                        {
                            LogMessage = $"Install '{ComponentName}' Completed with Result: {result}",
                            LogMessageType = LogMessageType.Information
                        });
                        
            return result;
        }
    }
}
