/*
 * Declares what each install engine component supplies: a type GUID and name, an enabled flag that
 * defaults to true, and the pack, cleanup and install hooks that Pack, Cleanup and
 * InstallComponent wrap.
 */
namespace Ahsoka.Installer.InstallEngine
{
    using Ahsoka.Services.Install;
	public abstract partial class InstallEngineComponent 
	{
		public abstract Guid ComponentType { get; }
		public abstract string ComponentName { get; }
		internal virtual bool IsEnabled { get; set; } = true;		
        protected abstract PackageComponent OnCreatePackageStream(string buildLocation, PackageInformation info, List<InstallerPlugin> installedPlugins, IProgress<PackageProgressInfo> progress = null);
        protected abstract void OnCleanup(string buildLocation, PackageComponent componentData, PackageInformation info, IProgress<PackageProgressInfo> progress = null);
        protected abstract InstallResult OnInstallComponent(InstallContext context, PackageComponent item);
    }
}
