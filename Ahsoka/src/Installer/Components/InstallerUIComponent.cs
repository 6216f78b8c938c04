/*
 * Installer UI component: it packages the folder at InstallerPath, overriding the per-component
 * folder its base would use, and installs that folder into the installer UI root. When the
 * component is disabled, or the folder doesn't exist, packaging returns null.
 */
using Ahsoka.Installer.InstallEngine;
using Ahsoka.Services.Install;
using Ahsoka.System.Hardware;
using static Ahsoka.System.SystemInfo;

namespace Ahsoka.Installer.Components
{
    internal class InstallerUIComponent : PackageComponentBase
    {
        public const string PackageName = "InstallerUI";
        public override Guid ComponentType => new Guid("4194A78B-953F-414E-BBBB-C2D33B5F6C75");
        public override string ComponentName => PackageName;

        /// <summary>
        /// Must be set before an enabled component is packaged. A null value fails the base's
        /// Directory.Exists check, and packaging then returns null.
        /// </summary>
        public string? InstallerPath { get; internal set; }

        protected override string GetPackagingPath(string buildLocation, PackageInformation info)
        {
            return InstallerPath!;
        }

        protected override PackageComponent? OnCreateFilePackageStream(
                string buildLocation, 
                PackageInformation info,
                Dictionary<string, byte[]> additionalFiles,
                List<InstallerPlugin> installerPlugins,
                IProgress<PackageProgressInfo>? progress)
        {
            if (IsEnabled)
            {
                return base.OnCreateFilePackageStream(buildLocation, info, additionalFiles, installerPlugins, progress);
            }
            return null;
        }

        protected override string GetTargetPath()
        {
            return Ahsoka.System.SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.InstallerUIRoot, false);
        }
    }
}
