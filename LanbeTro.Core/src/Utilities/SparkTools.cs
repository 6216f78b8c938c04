using System;
using System.IO;
using System.Linq;
using System.Threading;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Framework;
using LanbeTro.Core.Security;
using Newtonsoft.Json;

namespace LanbeTro.Core.Utilities
{
    /// <summary>
    /// Command-line Spark jobs: write a release manifest for a folder, upload a folder's releases
    /// as one container, download a container's files. Logins use the shared team client.
    /// </summary>
    public class SparkTools
    {
        public const string ManifestExtension = ".release.json";

        /// <summary>
        /// Writes {releaseName}.release.json into the folder, listing every other file in it (relative
        /// path, size, MD5); returns the manifest path. It names no release id: Spark gives each upload its own.
        /// </summary>
        public string CreateManifest(string workingDirectory, string releaseName, string version)
        {
            var root = Path.GetFullPath(workingDirectory);
            var release = new ReleaseDTO()
            {
                ReleaseName = releaseName,
                ChannelName = releaseName,
                ContainerName = releaseName,
                ContainerVersion = version,
                Contents = new ReleaseFileCollection()
            };

            foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).Where(x => !x.EndsWith(ManifestExtension)).OrderBy(x => x, StringComparer.Ordinal))
            {
                using (var stream = File.OpenRead(file))
                {
                    release.Contents.Add(new ReleaseFileDTO()
                    {
                        Path = Path.GetRelativePath(root, file),
                        SizeInBytes = stream.Length,
                        Hash = SecurityUtilities.ComputeMD5Hex(stream, false)
                    });
                }
                release.SizeInBytes += release.Contents.Last().SizeInBytes;
            }

            var manifestPath = Path.Combine(root, releaseName + ManifestExtension);
            File.WriteAllText(manifestPath, JsonConvert.SerializeObject(release, Formatting.Indented));
            return manifestPath;
        }

        /// <summary>
        /// Uploads the folder's *.release.json releases as one container to the team whose name
        /// starts the release's channel name ("Team (AppId)"), else to the first team.
        /// </summary>
        public void Upload(string url, string login, string password, string workingDirectory, string version = null)
        {
            var client = Login(url, login, password);

            var releaseFiles = Directory.GetFiles(workingDirectory, "*" + ManifestExtension).Select(Path.GetFileName).ToArray();
            if (releaseFiles.Length == 0)
            {
                throw new FileNotFoundException($"No *{ManifestExtension} file in {workingDirectory}");
            }

            var container = client.CreateContainerData(workingDirectory, releaseFiles, version);

            var teams = client.GetTeams();
            var channelName = container.ReleaseItems.First().ChannelName ?? string.Empty;
            var team = teams.FirstOrDefault(x => channelName.StartsWith(x.TeamName + " (")) ?? teams.First();

            client.UploadContainer(container, team, new Progress<ProgressStatusInfo>(x => Console.WriteLine(x.TitleText ?? x.Description)));
        }

        /// <summary>
        /// Downloads the files of the container of the channel with the given version into the
        /// folder (all files, or only the one named), checking size and MD5.
        /// </summary>
        public void Download(string url, string login, string password, string downloadFolder, string channelName, string channelVersion, string fileName = null)
        {
            var client = Login(url, login, password);

            var container = client.GetTeamContainers("", channelName, 0).Containers.FirstOrDefault(x => x.ContainerVersion == channelVersion);
            if (container == null)
            {
                throw new ArgumentException($"Version {channelVersion} of {channelName} was not found.");
            }

            var root = Path.GetFullPath(downloadFolder) + Path.DirectorySeparatorChar;
            foreach (var releaseItem in container.ReleaseItems)
            {
                var release = client.GetDownloadToken(releaseItem.ReleaseID, DateTime.Now.AddMinutes(15));
                foreach (var file in release.Contents.Where(x => string.IsNullOrEmpty(fileName) || x.Path == fileName || Path.GetFileName(x.Path) == fileName))
                {
                    var target = Path.GetFullPath(Path.Combine(root, file.Path));
                    if (!target.StartsWith(root, StringComparison.Ordinal))
                    {
                        throw new InvalidDataException($"Release file path '{file.Path}' is outside the download folder.");
                    }

                    Console.WriteLine("Downloading " + file.Path);
                    using (var download = new DownloadUtility(file.DownloadToken, target))
                    {
                        download.StartDownload(TimeSpan.FromMinutes(30), new CancellationTokenSource()).GetAwaiter().GetResult();
                    }

                    using (var stream = File.OpenRead(target))
                    {
                        if ((file.SizeInBytes > 0 && file.SizeInBytes != stream.Length) || (!string.IsNullOrEmpty(file.Hash) && !SecurityUtilities.VerifyMD5Hex(stream, file.Hash)))
                        {
                            throw new InvalidDataException($"{file.Path} does not match the size or hash in the release.");
                        }
                    }
                }
            }
        }

        private static SparkTeamClient Login(string url, string login, string password)
        {
            var client = SparkTeamClient.SharedSparkClient;
            client.LoginToSpark(url, SparkEndPointType.Team, SecurityGroopType.ReleaseAdmin, login, password.ToSecureString());
            return client;
        }
    }
}
