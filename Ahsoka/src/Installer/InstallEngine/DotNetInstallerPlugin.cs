/*
 * Builds .NET applications during the prerequisite check. For Dotnet packages it resolves the
 * project and publish profile relative to the package information folder. When both files exist,
 * it runs dotnet publish with that profile, blocks until it finishes, and relays each output line
 * as progress. Missing .NET information or paths are reported and skip the build without failing,
 * and missing files skip it silently.
 */
namespace Ahsoka.Installer.InstallEngine
{
    using global::System.IO;
    using Ahsoka.Services.Install;
    using Ahsoka.Utility;
    internal class DotNetInstallerPlugin : InstallerPlugin
    {
        public override void CheckPrerequisites(PackageInformation packageInformation, IProgress<PackageProgressInfo> progress, CancellationToken token)
        {
            if (packageInformation.ApplicationType != ApplicationType.Dotnet)
                return;

            if (packageInformation.DotNetInfo == null)
            {
                progress?.Report(new Services.Install.PackageProgressInfo()
                {
                    Message = "Invalid Project Information.  DotNet Package Information  cannot be null with a DotNet project type. "
                });
                return;
            }

            // If either path is missing, the check ends with a progress message and raises no
            // exception.
            if (packageInformation.DotNetInfo.PublishProfile == null || packageInformation.DotNetInfo.ProjectPath == null)
            {
                progress?.Report(new Services.Install.PackageProgressInfo() { Message = "DotNet Application Not Found" });
                return;
            }

            var projectPath = packageInformation.DotNetInfo.ProjectPath;
            var publishProfile = packageInformation.DotNetInfo.PublishProfile;

            //
            // Validate the Project Folder and Publish Profile Exists
            //

            var projectFile = Path.Combine(Path.GetDirectoryName(packageInformation.GetPackageInfoPath()), projectPath);
            var publishProfileFile = Path.Combine(Path.GetDirectoryName(packageInformation.GetPackageInfoPath()), publishProfile);

            // If either resolved file is absent, nothing is built and nothing is reported.
            if (File.Exists(projectFile) && File.Exists(publishProfileFile))
            {
                progress?.Report(new Services.Install.PackageProgressInfo() { Message = "DotNet Application Found: " + Path.GetFileNameWithoutExtension(projectFile) });
                progress?.Report(new Services.Install.PackageProgressInfo() { Message = "Executing Build / Publish" });

                // Each output line of the publish process becomes one progress message; null data
                // gives a null message.
                IProgress<CommandOutput> buildProgress = new Progress<CommandOutput>(info => { progress?.Report(new Services.Install.PackageProgressInfo() { Message = info?.Data?.ToString() }); });

                // A path containing a space is wrapped in double quotes so the command line keeps
                // it as one argument.
                if (projectFile.Contains(' ')) projectFile = "\"" + projectFile + "\"";
                if (publishProfileFile.Contains(' ')) publishProfileFile = "\"" + publishProfileFile + "\"";

                //
                // On Windows, the dotnet command is on the path.
                // Otherwise, use the executable located in /usr/local/share/dotnet.
                //
                if (OperatingSystem.IsWindows())
                {
                    // The call blocks until the publish finishes, so "Build / Publish Completed"
                    // is reported only after the publish has actually finished.
                    ProcessUtility.RunProcessAsync("dotnet", "publish " + projectFile + " /p:PublishProfile=" + publishProfileFile, null, buildProgress, token).GetAwaiter().GetResult();
                }
                else
                {
                    ProcessUtility.RunProcessAsync("/usr/local/share/dotnet/dotnet", "publish " + projectFile + " /p:PublishProfile=" + publishProfileFile, "/usr/local/share/dotnet", buildProgress, token).GetAwaiter().GetResult();
                }

                progress?.Report(new Services.Install.PackageProgressInfo() { Message = "Build / Publish Completed" });
            }
        }
    }
}
