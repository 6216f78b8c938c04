using LanbeTro.Core.DataTransferObjects;

namespace Ahsoka.Installer.InstallEngine
{
    using Ahsoka.Services.Install;
    
    /// <summary>
    /// Base for packaging hooks. Every virtual member does nothing here, so a subclass overrides
    /// only the steps it needs.
    /// </summary>
    public class InstallerPlugin
    {
                 
        /// <summary>
        /// Returns null for any application type without a dedicated plugin, so callers must handle
        /// a missing plugin.
        /// </summary>
        internal static InstallerPlugin GetApplicationPlugin(ApplicationType applicationType) => applicationType switch
        {
            ApplicationType.Dotnet => new DotNetInstallerPlugin(),
            ApplicationType.CODESYS => new CodesysInstallerPlugin(),
            _ => null
        };
        /// <summary>
        /// Check Prerequisites
        /// </summary>
        public virtual void CheckPrerequisites(PackageInformation packageInformation, IProgress<PackageProgressInfo> progress, CancellationToken token)
        {            
        }

        /// <summary>
        /// Prepares the "Application" area for Packing.  This is a general area for builds, installs, compilation, etc.
        /// </summary>
        internal virtual void PrepareApplicationArea(ref string buildLocation, PackageInformation info, IProgress<PackageProgressInfo> progress)
        {
        }

        /// <summary>
        /// This is to provide addition information to the Package Create that isn't covered in the UI.
        /// </summary>
        public virtual void AddAdditionalApplicationFiles(string buildLocation, Dictionary<string, string> attributes, Dictionary<string, byte[]> additionalFiles, PackageInformation info, IProgress<PackageProgressInfo> progress)
        {
        }

        /// <summary>
        /// Counterpart to PrepareApplicationArea. It receives the build location that step
        /// produced, so a plugin can delete any temporary area it created.
        /// </summary>
        internal virtual void CleanupApplication(string buildLocation, PackageInformation info, IProgress<PackageProgressInfo> progress)
        {
        }

        /// <summary>
        /// This is to modify the Target Installation before it runs.
        /// </summary>
        /// <param name="installDirectory">The Directory the Package was Installed in.</param>
        internal virtual void ModifyTargetInstall(string installDirectory, string applicationName)
        {
        }
    }
}
