using System;
using System.IO;
using System.Collections.Generic;

using LanbeTro.Core.Framework;
using LanbeTro.Core.Security;
using LanbeTro.Core.DataTransferObjects;

// Newtonsoft
using Newtonsoft.Json;
using System.Linq;
using System.Web;
using System.Security.Cryptography;

using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs.Specialized;

namespace LanbeTro.Core.Client
{
    public class SparkTeamClient : SparkAccountClient
    {
        #region Initialization
        /// <summary>
        /// Created when the type initializes; every caller shares this one instance.
        /// </summary>
        static readonly SparkTeamClient sharedClient = new SparkTeamClient();

        /// <summary>
        /// Shared instance of the SparkTeamClient class that creates a single instance for the application
        /// </summary>
        public static SparkTeamClient SharedSparkClient
        {
            get
            {
                return sharedClient;
            }
        }

        // Client is a singleton class so it cannot be instantiated.
        // All constructors are protected and can be accessed from subclasses

        protected SparkTeamClient()
            : base(SparkEndPointType.EvaluationEndPoint)
        {
        }

        #endregion Initialization

        #region Methods

        /// <summary>
        /// Create a team with name teamName
        /// </summary>
        /// <param name="teamName"> The name of the Team to create</param>
        public TeamDTO CreateTeam(string teamName)
        {
            TeamDTO InTeamDTO = new TeamDTO() { TeamName = teamName };

            UriBuilder sparkRestUrl = GetUrl("/Teams");

            return RestClient.Execute<TeamDTO>(RestRequestType.PUT, sparkRestUrl.ToString(), CurrentAuthorization, InTeamDTO);
        }

        /// <summary>
        /// Get a list of the team I own or I am a member of
        /// </summary>
        public TeamDTOCollection GetTeams()
        {
            string joinTeamSparkRestUrl = GetUrl("/Teams").ToString();

            return RestClient.Get<TeamDTOCollection>(joinTeamSparkRestUrl, CurrentAuthorization);
        }

        /// <summary>
        /// Get the team specified by teamID
        /// </summary>
        /// <param name="teamID">The Id of the team to GET</param>
        public TeamDTO GetTeam(Guid teamID)
        {
            //Teams/{teamID}
            string queryTeamSparkRestUrl = GetUrl("/Teams/" + teamID.ToString()).ToString();

            return RestClient.Get<TeamDTO>(queryTeamSparkRestUrl, CurrentAuthorization);
        }

        /// <summary>
        /// Delete the team specified by the teamID
        /// </summary>
        /// <param name="teamID"> The Id of the team to DELETE</param>
        public string DeleteTeam(Guid teamID)
        {
            string deleteTeamSparkRestUrl = GetUrl("/Teams/" + teamID.ToString()).ToString();

            return RestClient.Delete(deleteTeamSparkRestUrl, CurrentAuthorization, null);
        }

        //Team Member API's
        /// <summary>
        /// Invite emailAddress to the team
        /// </summary>
        /// <param name="teamID"> The teamID to invite the user to</param>
        /// <param name="emailAddress"> The email address of the user to invite</param>
        public TeamDTO InviteTeamMember(Guid teamID, string emailAddress)
        {
            TeamDTO InTeamDTO = new TeamDTO() { MemberEmailAddress = emailAddress };

            UriBuilder sparkRestUrl = GetUrl("/Teams/" + teamID.ToString() + "/Members");

            return RestClient.Execute<TeamDTO>(RestRequestType.PUT, sparkRestUrl.ToString(), CurrentAuthorization, InTeamDTO);
        }

        /// <summary>
        /// Get TeamDTOCollection with all members of the team
        /// </summary>
        /// <param name="teamID"> The teamID of the team to retrieve members for</param>
        public TeamDTOCollection GetTeamMembers(Guid teamID)
        {
            string joinTeamSparkRestUrl = GetUrl("/Teams/" + teamID.ToString() + "/Members").ToString();

            return RestClient.Get<TeamDTOCollection>(joinTeamSparkRestUrl, CurrentAuthorization);
        }

        /// <summary>
        /// Revoke the membership of the user identified by emailAddress from the team teamID
        /// </summary>
        /// <param name="teamID"> The teamID of the team to revoke the user from</param>
        /// <param name="emailAddress"> The email address of the user to revoke</param>
        public string RevokeTeamMember(Guid teamID, string emailAddress)
        {
            TeamDTO InTeamDTO = new TeamDTO() { TeamID = teamID, MemberEmailAddress = emailAddress };

            string sparkRestUrl = GetUrl("/Teams/" + teamID.ToString() + "/Members").ToString();

            return RestClient.Delete(sparkRestUrl, CurrentAuthorization, InTeamDTO);
        }

        /// <summary>
        /// Get the list of artifacts for the specified team and name
        /// </summary>
        /// <param name="teamID">Team of interest</param>
        /// <param name="name"> name of the artifact to retrieve</param>
        /// <param name="group"> group the artifact is in</param>
        public ArtifactDTOCollection GetArtifacts(Guid teamID, string name, string group)
        {
            UriBuilder sparkRestUrl = GetUrl("/Teams/" + teamID.ToString() + "/Artifacts/" + group + "/");
            var qs = HttpUtility.ParseQueryString(sparkRestUrl.Query);
            // name.ToString() throws on null. ParseQueryString and ToString URL-encode the value.
            // group goes into the path without encoding.
            qs.Add("name", name.ToString());
            sparkRestUrl.Query = qs.ToString();

            return RestClient.Get<ArtifactDTOCollection>(sparkRestUrl.ToString(), CurrentAuthorization);
        }

        /// <summary>
        /// Delete the Artifact(s) specified by a team ID, group and name
        /// </summary>
        /// <param name="teamID"> The Id of the team to DELETE</param>
        /// <param name="name"> name of the artifact to delete</param>
        /// <param name="group"> group the artifact is in</param>
        public string DeleteArtifact(Guid teamID, string name, string group)
        {
            UriBuilder sparkRestUrl = GetUrl("/Teams/" + teamID.ToString() + "/Artifacts/" + group + "/");
            var qs = HttpUtility.ParseQueryString(sparkRestUrl.Query);
            qs.Add("name", name.ToString());
            sparkRestUrl.Query = qs.ToString();

            return RestClient.Delete(sparkRestUrl.ToString(), CurrentAuthorization, null);
        }

        /// <summary>
        /// Get an upload token for each of the artifacts listed in tokenRequestlist
        /// </summary>
        /// <param name="teamID">Team of interest</param>
        /// <param name="tokenRequestlist"> List of artifacts to be uploaded</param>
        public ArtifactDTOCollection GetArtifactUploadTokens(Guid teamID, ArtifactDTOCollection tokenRequestlist)
        {
            UriBuilder sparkRestUrl = GetUrl("/Teams/" + teamID.ToString() + "/Artifacts/");
            var qs = HttpUtility.ParseQueryString(sparkRestUrl.Query);
            qs.Add("type", "upload");
            sparkRestUrl.Query = qs.ToString();
            return RestClient.Execute<ArtifactDTOCollection>(RestRequestType.POST, sparkRestUrl.ToString(), CurrentAuthorization, tokenRequestlist);
        }

        /// <summary>
        /// Get a download token for each of the artifacts listed in tokenRequestlist
        /// </summary>
        /// <param name="teamID">Team of interest</param>
        /// <param name="tokenRequestlist"> List of artifacts to be downloaded</param>
        public ArtifactDTOCollection GetArtifactDownloadTokens(Guid teamID, ArtifactDTOCollection tokenRequestlist)
        {
            UriBuilder sparkRestUrl = GetUrl("/Teams/" + teamID.ToString() + "/Artifacts/");
            var qs = HttpUtility.ParseQueryString(sparkRestUrl.Query);
            qs.Add("type", "download");
            sparkRestUrl.Query = qs.ToString();
            return RestClient.Execute<ArtifactDTOCollection>(RestRequestType.POST, sparkRestUrl.ToString(), CurrentAuthorization, tokenRequestlist);
        }

        /// <summary>
        /// Upload an artifact identified by the artifactDTO using the supplied stream
        /// </summary>
        /// <param name="artifactDTO"> artifact to upload</param>
        /// <param name="stream"> Stream holding the upload bits</param>
        public void UploadDTO(LanbeTro.Core.DataTransferObjects.ArtifactDTO artifactDTO, Stream stream)
        {
            // ArtifactToken must be a full blob URI that carries its own authorization, as
            // returned by the token requests.
            BlobClient blobClient = new BlobClient(new Uri(artifactDTO.ArtifactToken));

            Dictionary<string, string> metadata = new Dictionary<string, string>();
            metadata["ArtifactGroup"] = artifactDTO.ArtifactGroup;
            metadata["ArtifactName"] = artifactDTO.ArtifactName;
            metadata["ArtifactCreator"] = artifactDTO.ArtifactCreator;

            // Upload overwrites an existing blob. Metadata is set in a second call, so a failure
            // between the two leaves a blob without metadata.
            blobClient.Upload(stream, true);
            blobClient.SetMetadata(metadata);

        }

        /// <summary>
        /// Download an artifact identified by the artifactDTO using the supplied stream
        /// </summary>
        /// <param name="artifactDTO"> artifact to download</param>
        /// <param name="stream"> Stream to hold the the downloaded bits</param>
        public void DownloadDTO(LanbeTro.Core.DataTransferObjects.ArtifactDTO artifactDTO, Stream stream)
        {
            BlobClient blobClient = new BlobClient(new Uri(artifactDTO.ArtifactToken));
            blobClient.DownloadTo(stream);
        }

        // Container API
        public ContainerSearchResultsDTO GetTeamContainers(string teamId = "", string channelName = "", int count = 0) // default all containers
        {
            // An empty teamId becomes the all-zero GUID. Only "" triggers this; null is passed
            // through as is.
            if (teamId == "")
            {
                var temp = Guid.Empty;
                teamId = temp.ToString();
            }

            // channelName is inserted into the query without escaping, so '&' or '#' in it changes
            // the query.
            var url = GetUrl(String.Format("/Teams/{0}/Containers/?channelName={1}&count={2}", teamId, channelName, count)).ToString();

            return Get<ContainerSearchResultsDTO>(url);
        }

        public ContainerDTO CreateContainerData(string rootFolder, string[] releaseFiles, string overrideVersion)
        {
            ContainerDTO containerToUploadDTO = new ContainerDTO()
            {
                LocalPath = rootFolder,
                ReleaseItems = new ReleaseDTOCollection(),
                ContainerID = Guid.NewGuid(),
                ExpirationDate = DateTime.Now.AddMonths(3),

                TrackType = SparkTrackType.Unknown,
                ContainerType = SparkContainerType.Unknown,
            };
            foreach (var releaseFile in releaseFiles)
            {

                AddReleaseFileToContainer(rootFolder, containerToUploadDTO, releaseFile, overrideVersion);
            }
            // All this information should be in each release.  Get the inmformation off of the first release
            ReleaseDTO firstRelease = containerToUploadDTO.ReleaseItems.First();
            containerToUploadDTO.ContainerName = firstRelease.ContainerName;
            containerToUploadDTO.ContainerVersion = firstRelease.ContainerVersion;
            containerToUploadDTO.ReleaseNotes = firstRelease.ReleaseNotes;
            containerToUploadDTO.ContainerVersion = firstRelease.ContainerVersion;


            return containerToUploadDTO;
        }

        public void UploadContainer(ContainerDTO containerDTO, TeamDTO team, IProgress<ProgressStatusInfo> progress = null)
        {
            int totalUploadBytes;
            try
            {
                Dictionary<String, Stream> filesToUpload = new Dictionary<String, Stream>();
                totalUploadBytes = 0;
                int processedFileCount = 0;

                // Sizes are zeroed first because the next loop adds to them per file. Without
                // this, sizes from a previous call would accumulate.
                foreach (var fileToAdd in containerDTO.FileList)
                {
                    foreach (var index in fileToAdd.Value)
                    {
                        // A file shared by several releases lists each release index, and every
                        // one of those releases gets that file's bytes added.
                        containerDTO.ReleaseItems[index].OriginalFileSizeInBytes = containerDTO.ReleaseItems[index].SizeInBytes = 0;
                    }
                }

                foreach (var fileToAdd in containerDTO.FileList)
                {
                    processedFileCount++;
                    float percentComplete = 100.0f * ((float)processedFileCount / (float)containerDTO.FileList.Count);
                    progress?.Report(new ProgressStatusInfo
                    {
                        TitleText = string.Format("Preparing Upload {0}% Complete", (int)percentComplete),
                        Description = "Processing " + fileToAdd.Key,
                        Percent = (int)percentComplete,
                    });
                    string packageSourcePath = Path.Combine(containerDTO.LocalPath, fileToAdd.Key);
                    // The whole file is read into memory and kept until every upload finishes.
                    // Memory use therefore equals the total container size.
                    byte[] fileContents = File.ReadAllBytes(packageSourcePath);
                    // SizeInBytes comes from the bytes read, while OriginalFileSizeInBytes comes
                    // from the file length on disk. They match unless the file changes between the
                    // two reads.
                    var packageFileSize = new FileInfo(packageSourcePath).Length;
                    var byteCount = fileContents.Length;
                    // An int total overflows when the container exceeds about 2 GB.
                    totalUploadBytes += byteCount;
                    foreach (int index in fileToAdd.Value)
                    {
                        containerDTO.ReleaseItems[index].SizeInBytes += byteCount;
                        containerDTO.ReleaseItems[index].OriginalFileSizeInBytes += packageFileSize;
                    }
                    filesToUpload.Add(fileToAdd.Key, new MemoryStream(fileContents));
                }

                // Communicate with server to get Token and save all the Release Meta data. sets the token
                AddTeamContainer(containerDTO, team);

                {
                    // The token is a full container URI that carries its own authorization, so no
                    // other credentials are passed.
                    BlobContainerClient uploadBlobContainerClient = new BlobContainerClient(new Uri(containerDTO.ContainerUploadToken));

                    foreach (var fileToAdd in filesToUpload)
                    {
                        var sourceLength = fileToAdd.Value.Length;
                        // These counters are created fresh for each file and captured by that
                        // file's handler, so the change check resets per file.
                        int percentComplete = 0;
                        int lastPercentComplete = 0;
                        var packageSourcePath = Path.Combine(containerDTO.LocalPath, fileToAdd.Key);
                        var progressHandler = new Progress<long>();
                        progressHandler.ProgressChanged += (sender, fileUploaded) =>
                        {
                            // Percent is measured against the byte total of all files, but the
                            // handler's count is for the current file only, so the figure restarts
                            // from zero for each blob. With two 500-byte files, each upload tops
                            // out near 50%.
                            percentComplete = (int)(100f * ((float)fileUploaded / (float)totalUploadBytes));
                            // Only update percentage complete if it changed
                            if (percentComplete != lastPercentComplete)
                            {
                                lastPercentComplete = percentComplete;

                                // update percentage every 5 percent
                                if (percentComplete % 5 == 0)
                                {
                                    progress?.Report(new ProgressStatusInfo
                                    {
                                        TitleText = string.Format("Container Upload {0}% Complete", percentComplete),
                                        Description = "Uploading " + fileToAdd.Key,
                                        Percent = percentComplete,
                                    });
                                }
                            }
                        };
                        var blockBlob = uploadBlobContainerClient.GetBlobClient(fileToAdd.Key);
                        // upload the blocks
                        var uploadOptions = new BlobUploadOptions();
                        uploadOptions.ProgressHandler = progressHandler;
                        // Blocks synchronously per file, and files upload one at a time in
                        // dictionary order. The progress callbacks still arrive through
                        // Progress<T>, possibly on another thread.
                        blockBlob.UploadAsync(fileToAdd.Value, uploadOptions).Wait();
                    }
                }

                progress?.Report(new ProgressStatusInfo
                {
                    Description = "Marking Container '" + containerDTO.ContainerName + "' Ready for Use",
                    Percent = 100,
                    TitleText = "Marking Container '" + containerDTO.ContainerName + "' Ready for Use",
                });
                // The flag is set before the server update, so the data sent in
                // UpdateTeamContainer already carries ContainerUploaded = true.
                containerDTO.ContainerUploaded = true;
                UpdateTeamContainer(containerDTO, team);  //; Mark Container is uploaded
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown unchanged, so the finally cleanup still runs.
                Console.WriteLine("Upload container " + containerDTO.ContainerName + " failed. Error :" + ex.Message);
                throw;
            }
            finally
            {
                // This also runs after a successful first pass if UpdateTeamContainer throws,
                // because ContainerUploaded is set to true before that call. In that case the
                // delete is skipped even though the server may never have recorded the upload.
                if (!containerDTO.ContainerUploaded)
                {
                    // if the container couldn't be uploaded, delete the release document to prevent clutter
                    progress?.Report(new ProgressStatusInfo
                    {
                        Description = "Deleting Container '" + containerDTO.ContainerName + "' Due to Error during Upload",
                        Percent = 100,
                        TitleText = "Deleting Container '" + containerDTO.ContainerName + "' Due to Error during Upload",
                    });
                    // If AddTeamContainer failed earlier, this sends a delete for a container the
                    // server may never have created. An exception thrown here replaces the
                    // original one.
                    DeleteTeamContainer(containerDTO, team);
                }
            }

        }
        public void UpdateTeamContainer(ContainerDTO container, TeamDTO team)
        {
            var url = GetUrl(String.Format("/Teams/{0}/Containers/{1}", team.TeamID, container.ContainerID)).ToString();

            Post(url, container);
        }

        private void AddTeamContainer(ContainerDTO container, TeamDTO team)
        {
            var uri = GetUrl(String.Format("/Teams/{0}/Containers", team.TeamID));
            var respDTO = RestClient.Execute<ContainerDTO>(RestRequestType.PUT, uri.ToString(), CurrentAuthorization, container);
            container.ContainerUploadToken = respDTO.ContainerUploadToken; //Set the Upload SAS token in the container itself
        }

        public void DeleteTeamContainer(ContainerDTO container, TeamDTO team)
        {

            var url = GetUrl(String.Format("/Teams/{0}/Containers/{1}", team.TeamID, container.ContainerID)).ToString();

            Delete(url);
        }

        private void AddReleaseFileToContainer(string rootFolder, ContainerDTO containerDTO, string releaseFileName, string overrideVersion)
        {
            // Reads and parses each release file as JSON, relative to rootFolder. Malformed JSON
            // throws and stops the whole build.
            ReleaseDTO package = JsonConvert.DeserializeObject<ReleaseDTO>(File.ReadAllText(Path.Combine(rootFolder, releaseFileName)));
            if (overrideVersion != null)
            {
                package.ContainerVersion = overrideVersion;
            }
            // Every release after the first must match the first one's container name and version.
            // A version override applies to all of them, so an override makes the versions agree.
            if (containerDTO.ReleaseItems.Count > 0)
            {
                // This will throw exception if there is more than one app
                if (package.ContainerName != containerDTO.ReleaseItems[0].ContainerName ||
                    package.ContainerVersion != containerDTO.ReleaseItems[0].ContainerVersion)
                {
                    throw new ArgumentException("All releases must have the same container name");
                }
            }
            containerDTO.ReleaseItems.Add(package);
            foreach (ReleaseFileDTO fileInfo in package.Contents)
            {
                string packageCopyFile = Path.Combine(rootFolder, fileInfo.Path);
                if (!File.Exists(packageCopyFile))
                {
                    // A missing path containing '*' is matched in its directory. Only the first
                    // match from Directory.GetFiles is used, and the order of matches is not
                    // guaranteed. The rewritten Path keeps the requested subfolder and the matched
                    // file name, so later path lookups under rootFolder resolve.
                    if (fileInfo.Path.Contains("*"))
                    {
                        //Wildcard request
                        string[] files = Directory.GetFiles(Path.GetDirectoryName(packageCopyFile), Path.GetFileName(packageCopyFile));
                        if (files.Length > 0)
                        {
                            fileInfo.Path = fileInfo.Path.Substring(0, fileInfo.Path.Length - Path.GetFileName(fileInfo.Path).Length) + Path.GetFileName(files[0]);
                            packageCopyFile = files[0];
                        }

                    }
                    if (!File.Exists(packageCopyFile))
                    {
                        throw new FileNotFoundException("The file " + fileInfo.Path + " was not found on the file system.  Could not upload channels");
                    }
                }
                // FileList maps a relative path to the indexes of the releases that use it, so a
                // shared file is read and uploaded once. The same path listed twice in one release
                // adds that index twice.
                if (containerDTO.FileList.ContainsKey(fileInfo.Path))
                {
                    // IndexOf finds this package because it was just added and is compared by
                    // reference.
                    containerDTO.FileList[fileInfo.Path].Add(containerDTO.ReleaseItems.IndexOf(package));
                }
                else
                {
                    containerDTO.FileList.Add(fileInfo.Path, new List<int> { containerDTO.ReleaseItems.IndexOf(package) });
                }

                using (FileStream fs = new FileStream(packageCopyFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    fileInfo.SizeInBytes = fs.Length;
                    // Seeking back to the start is needed because the stream position must be 0
                    // before hashing.
                    fs.Seek(0, SeekOrigin.Begin);
                    fileInfo.Hash = SecurityUtilities.ComputeMD5Hex(fs, false);
                }

            }
        }
        #endregion Methods

        /// <summary>
        /// Get the factory info for a device given it's platform family and hardware ID
        /// </summary>
        /// <param name="platformFamily">PlatformFamily of the device</param>
        /// <param name="deviceHardwareID">Hardware ID of the device</param>
        /// <returns>A response containing a device with factory info as well.</returns>
        public DeviceFactoryInfoDTO GetFactoryInfo(string platformFamily, string deviceHardwareID)
        {
            string requestUrl = GetUrl("/Devices/FactoryInfo/" + platformFamily + "/" + deviceHardwareID).ToString();

            return Get<DeviceFactoryInfoDTO>(requestUrl);
        }

        /// <summary>
        /// Provision a device with the LanbeTro Service
        /// </summary>
        /// <param name="deviceDto">The device to provision</param>
        /// <returns>The device provisioning token</returns>
        public string ProvisionDevice(DeviceDTO deviceDto)
        {
            // PUT /Devices sends back a response and a reference to the newly added Device
            var url = GetUrl("/Devices");
            return Put(url.ToString(), deviceDto);  // returns the provision Token
        }

        /// <summary>
        /// Registers a device of the team ahead of its first connection (by platform family and
        /// device id) and returns its signed licences.
        /// </summary>
        public ProvisioningResult PreProvisionDevice(string teamId, string platformFamily, string deviceId, ProvisioningInfo provisioningInfo)
        {
            var url = GetUrl($"/Teams/{teamId}/Devices/PreProvision/{platformFamily}/{deviceId}");

            return JsonConvert.DeserializeObject<ProvisioningResult>(Put(url.ToString(), provisioningInfo));
        }

        public DeviceSearchResultsDTO GetTeamDevices(string teamId = "") // default all devices
        {
            // Same empty-to-empty-GUID rule as GetTeamContainers.
            if (teamId == "")
            {
                var temp = Guid.Empty;
                teamId = temp.ToString();
            }
            var url = GetUrl("/Teams/" + teamId + "/Devices").ToString();


            return Get<DeviceSearchResultsDTO>(url);
        }

        public void UpdateTeamDevice(DeviceDTO device, TeamDTO team)
        {
            var url = GetUrl(String.Format("/Teams/{0}/Devices/{1}", team.TeamID, device.DeviceID)).ToString();

            Post(url, device);
        }

        public void DeleteTeamDevice(DeviceDTO device, TeamDTO team)
        {
            var url = GetUrl(String.Format("/Teams/{0}/Devices/{1}", team.TeamID, device.DeviceID)).ToString();
            Delete(url);
        }

    }
}
