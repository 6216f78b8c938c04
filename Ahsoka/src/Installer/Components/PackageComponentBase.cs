/*
 * Points packaging at a folder named after the component inside the platform family's installer
 * root: a component named X is packaged from the folder root/X.
 */
using Ahsoka.Installer.InstallEngine;
using Ahsoka.Services.Install;
using static Ahsoka.System.SystemInfo;
using Ahsoka.Utility;

namespace Ahsoka.Installer.Components
{
    internal abstract class PackageComponentBase : FileSystemComponentBase
    {
        protected override string GetPackagingPath(string buildLocation,
            PackageInformation info)
        {
            var installerRoot = InstallerToolPaths.GetTargetRootPath(info.PlatformFamily);
            return Path.Combine(installerRoot, ComponentName);
        }
    }
}
