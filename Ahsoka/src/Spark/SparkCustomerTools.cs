using System.Text.RegularExpressions;
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Spark;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using LanbeTro.Core.DataTransferObjects;
using ProtoBuf;
using LanbeTro.Core.Client;
using LanbeTro.Core.Security;
using Ahsoka.Utility;


namespace Ahsoka.Spark;

public static class SparkCustomerTools
{
    /// <summary>
    ///     Provision an ECP for Use
    /// </summary>
    /// <param name="connectionInfo">Connection cInfo required to communicate with device</param>
    /// <param name="sparkInfo">Spark Connection Input</param>
    /// <param name="provisioningInfo">Provission Information - Use Device.GetProvision()</param>
    /// <param name="progress">Called to provide information about what is going on with the provisioning</param>
    /// <param name="deviceDescription">Description of Device Provisioning</param>
    /// <returns>True on Success, False on Provisioning Failure</returns>
    public static bool ProvisionDisplayInSpark(ITargetConnectionInfo connectionInfo,SparkConnectionInfo sparkInfo, IProvisionDisplayRequest provisioningInfo, IProgress<string> progress, string? deviceDescription = null)
    {
        // Authenticate against spark and get needed tokens
        sparkInfo.LoginToTeamClient();
        
        // Get Target Spark Project (Team)
        TeamDTOCollection teams = SparkAccountClient.SharedSparkClient.GetTeams();
        // Both IDs print as 36-character Guid strings, so this prefix test matches only the team
        // whose ID equals the ApplicationId.
        TeamDTO? sparkTeam = teams.FirstOrDefault(x => x.TeamID.ToString().StartsWith(provisioningInfo.ApplicationId.ToString()));
        
        // Exit if Project Not Found
        if (sparkTeam == null)
        {
            progress.Report($"Unknown Project (ApplicationID): {provisioningInfo.ApplicationId} - Required for Provisioning");
            return false;
        }
        
        // Create Spark Client and Check for subscription information which is only available from Target Service
        SparkServiceClient sparkClient = CreateClient(connectionInfo.HostName);
        // A null reply is treated as the target having no running Spark service, so provisioning
        // stops before anything is changed on the device.
        var _SubInfo = sparkClient.GetSparkSubscription(3000);
        if (_SubInfo == null)
        {
            progress.Report("Spark Service was unable to provision the display.");
            progress.Report("Please verify you are running the Installer UI or an Application which includes Spark Services.");
            return false;
        }
        
        // Set Subscription Information on Target Using Target Spark Service
        SparkSubscription subscription = new SparkSubscription()
        {
            DeviceId = _SubInfo.DeviceId,           
            SubscriptionUrl = sparkInfo.Url,        
            ChannelName = CreateChannelName(sparkTeam.TeamName,provisioningInfo.ApplicationId.ToString()),  
            ReleaseName = provisioningInfo.PackageName
        };
    
        // Set Subscription Information and Inform Service To Reload
        progress.Report("Subscribing Display To Spark Channel.");
        // The unlimited timeout lets the target finish storing the subscription and reloading
        // before the next query.
        sparkClient.SetSparkSubscription(subscription, int.MaxValue);
        // Re-read so the device ID and keys used below are the ones the target reports after the
        // reload.
        _SubInfo = sparkClient.GetSparkSubscription(3000);
        if (_SubInfo == null)
        {
            progress.Report("Spark Service was unable to provision the display.");
            AhsokaRuntime.Default.StopEndPoints(sparkClient);
            return false;
        }
        // CreateChannelName gives the same text that was just sent in the subscription, so the
        // reported channel matches.
        progress.Report($"Provisioning Display {_SubInfo.DeviceId} for Channel:{CreateChannelName(sparkTeam.TeamName,provisioningInfo.ApplicationId.ToString())}");

        // Everything after the endpoints start runs inside this try, so the finally below stops
        // them on success, null result or exception.
        try
        {
            // Push Spark License files to target
            ModuleLicenseInfo licInfo = PushSparkLicenseInfo(_SubInfo, sparkTeam.TeamID, sparkTeam.ReleaseDeviceGroup, provisioningInfo, progress, false);
            // Null means the signature or license check failed; the reason has already been
            // reported.
            if (licInfo == null)
                return false;

            progress.Report("Loading License File onto Target");
            sparkClient.UpdateLicenseInfo(licInfo);

            return true;
        }
        catch (Exception ex)
        {
            progress.Report("Provisioning Failed With Error: " + ex.Message);
            return false;
        }
        finally
        {
            AhsokaRuntime.Default.StopEndPoints(sparkClient);
        }
    }

    /// <summary>
    ///      Local call to interface with Spark Provisioning Services
    /// </summary>
    /// <param name="subInfo">Subscription Information From Device</param>
    /// <param name="teamID">Current User Team ID From Spark</param>
    /// <param name="groupID">Device Group ID from Spark For this Project</param>
    /// <param name="provisioningInfo">IProvisioningRequest Object with Info to Provision a Device</param>
    /// <param name="progress">Interface to report progress</param>
    /// <param name="isFactory">Flag for Factory use (not supported for customer)</param>
    /// <returns>Returns a signed license file from Spark</returns>
    internal static ModuleLicenseInfo PushSparkLicenseInfo(SparkSubscriptionInfo subInfo,Guid teamID,Guid groupID, IProvisionDisplayRequest provisioningInfo, IProgress<string> progress, bool isFactory)
    {
        // Prepare a License Request
        ModuleLicenseList moduleLicenses = new()
        {
            TeamId = provisioningInfo.ApplicationId,     
            DeviceId = subInfo.DeviceId,
            Licenses = new List<ModuleLicense>(provisioningInfo.Licenses)
        };
        
        // Prep a device to add to the license request
        DeviceDTO device = new()
        {
            DeviceID = Guid.Parse(subInfo.DeviceId),
            GroopID = groupID,
            Description = "Device (" + subInfo.DeviceId.ToString().Substring(0, 8) + ")",
            PartNumber = subInfo.PartNumber,
            SerialNumber = subInfo.SerialNumber,
            Key = subInfo.DeviceKey,                 
            UpdateKey = true,                      
            IsFactory = isFactory,                  
            UseDeviceIDForLookup = true
        };
   
        // Send off provisioning request - Throws if unable to provision (400:Bad Request)
        progress.Report("Sending License List to Spark for Signing.");
        // Throws when Spark rejects the request; ProvisionDisplayInSpark's catch turns that into a
        // false result with the message.
        var _ProvResult = SparkAccountClient.SharedSparkClient.ProvisionDeviceLicenses(teamID.ToString(), subInfo.DeviceId, new ProvisioningInfo()
        {
            ModuleLicenseList = moduleLicenses,
            DeviceInfo = device
        });

        // Verify Signature
        if (!RSAEncryption.VerifyDataSignature(_ProvResult.ModuleLicenseInfo.Signature, _ProvResult.ModuleLicenseInfo.LicenseData, Ahsoka.Properties.Resources.ModuleLicensePublicKeyPEM, 2048))
        {
            progress.Report("Provisioning failed due to invalid signature for license file");
            return null;
        }

        // Need to make sure the license decodes
        ModuleLicenseList retLicenses = Serializer.Deserialize<ModuleLicenseList>(new MemoryStream(_ProvResult.ModuleLicenseInfo.LicenseData));
        // Every requested license ID must come back in the signed list; extra returned licenses
        // are accepted, and an empty request always passes.
        foreach (ModuleLicense lic in moduleLicenses.Licenses)
        {
            if (!retLicenses.Licenses.Any(x => x.LicenseId == lic.LicenseId))
            {
                progress.Report("Provisioning failed to return a license for Module: " + lic.LicenseName);
                return null;
            }
        }

        // Report Which Group is Assigned
        if (_ProvResult.DeviceInfo != null)
            progress.Report("Device Provisioned to Group - " + _ProvResult.DeviceInfo.GroopName);

        // Return Signed License File to be deployed to device
        return _ProvResult.ModuleLicenseInfo;
    }
    
    /// <summary>
    /// Upload Container and Manifest File to Spark
    /// </summary>
    /// <param name="packageInfo">Information from the Current Project Package</param>
    /// <param name="uploadInfo">Extra Information for Spark Posting</param>
    /// <param name="progress">Progress Display Interface</param>
    /// <returns>True On Success, failure on exception</returns>
    public static bool UploadToSpark(PackageInformation packageInfo, ReleaseDTO uploadInfo, TeamDTO team, IProgress<string> progress)
    {
        // Default to Package Name
        uploadInfo.ContainerName  = $"{uploadInfo.ReleaseName} {uploadInfo.ContainerVersion}";
        
        // Repackage Spark Manifest to create deployment friendly zip Files
        string targetPath = uploadInfo.Contents.First().Path;
        // The manifest lists the file by bare name because it sits at the zip root; targetPath
        // keeps the original location for the copy.
        string fileName = Path.GetFileName(targetPath);
        uploadInfo.Contents.First().Path = fileName;
       
        // The manifest can not have a file structure for deployment. It must be in the root of the zip file
        // Create a temp folder and add our packageInfo file
        string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // A random folder name keeps File.Copy from failing on an existing file.
        string tempTargetPath = Path.Combine(tempPath, fileName);
        Directory.CreateDirectory(tempPath);
        File.Copy(targetPath, tempTargetPath);
               
        // Generate the Spark Specific Manifest file
        // Serialized this instance with specific options so that Spark can understand it.
        string serializedContent = JsonUtility.Serialize(uploadInfo);
        // The manifest is written beside the copied file so both end up in the same root folder
        // that is packed.
        string manifestFilePath = Path.Combine(tempPath, "SparkUpload.release.json");
        File.WriteAllText(manifestFilePath, serializedContent);
                
        // Connect Download Progress Callback
        Progress<SparkUploadStatusInfo> sparkProgress = new Progress<SparkUploadStatusInfo>();
        // Only values strictly between 0 and 100 show a percentage; 0 and 100 show the title text,
        // or an empty line when it is null.
        sparkProgress.ProgressChanged += (sender, progressInfo) =>
        {
            var percent = progressInfo.Percent;
            if (percent > 0 && percent < 100)
                progress.Report($"{progressInfo.Description} {progressInfo.Percent}% Complete");
            else
                progress.Report(progressInfo.TitleText ?? "");
        };

        // Create Container and Upload Container to Spark
        var container = SparkAccountClient.SharedSparkClient.CreateContainerData(tempPath,new []{manifestFilePath}, uploadInfo.ContainerVersion);
        SparkAccountClient.SharedSparkClient.UploadContainer(container, team, sparkProgress);
   
        // Copy, write or upload failures throw to the caller; this never returns false.
        return true;
    }

    /// <summary>
    /// Only available to the Provisioning Server
    /// </summary>
    /// <param name="deviceInfoFile">File which provides the Display Part Numbers and Serial Number</param>
    /// <param name="sparkInfo">Connection Credentials</param>
    /// <param name="provisioningInfo">The Licenses To Provision</param>
    /// <param name="progress">Progress Console</param>
    /// <param name="deviceList">Internal Use Only</param>
    /// <returns>True on Success, False on Error</returns>
    public static bool PreProvisionDevices(string deviceInfoFile, SparkConnectionInfo sparkInfo, IProvisionDisplayRequest provisioningInfo, IProgress<string> progress, List<ProvisionItem>? deviceList = null)
    {
        // Connect to Spark
        sparkInfo.LoginToTeamClient();
        
        // Get The Team for Provisioning
        TeamDTOCollection teams = SparkAccountClient.SharedSparkClient.GetTeams();
        TeamDTO? sparkTeam = teams.FirstOrDefault(x=>x.TeamID.ToString().StartsWith(provisioningInfo.ApplicationId.ToString()));
        
        if (sparkTeam == null)
        {
            progress.Report($"Unknown Project (ApplicationID): {provisioningInfo.ApplicationId} - Required for Provisioning");
            return false;
        }

        // Handle File Open or List in Memory
        if (deviceList == null)
        {
            // Parce File Information
            deviceList = new List<ProvisionItem>();
            // A parse failure stops the run before any device is sent to Spark.
            if (!DecodeDeviceCSV(deviceList,deviceInfoFile, progress))
                return false;
            progress.Report("Starting Offline Provisioning Using License File: " + deviceInfoFile);
        }
        else
        {
            // This was already Decoded           
            progress.Report("Starting Offline Provisioning of Input Device List");
        }

        // Create the Provisioning Information with Device Information From Device File
        ProvisioningInfo prov = new()
        {
            ModuleLicenseList = new ModuleLicenseList()
            {
                Licenses = provisioningInfo.Licenses,
                TeamId = sparkTeam.TeamID
            }
        };

        // Assume Success Until We Fail
        bool provisioningComplete = true;
        
        // Go through each Device Submitted
        foreach (ProvisionItem provisioningItem in deviceList)
        {
            // One device's missing license marks it and the whole run as failed, but the loop
            // still provisions the remaining devices.
            bool devOK = true;
            // Setup Device List
            prov.DeviceInfo = new DeviceDTO()
            {
                Description = $"Device ({provisioningItem.ProvisionDeviceId})",
                GroopID = sparkTeam.ReleaseDeviceGroup,
                PartNumber = provisioningItem.ProvisionPartNumber,
                SerialNumber = provisioningItem.ProvisionSerialNumber,
                UseDeviceIDForLookup = true
            };
               
            // Report To Spark For Offline Provisioning
            ProvisioningResult provRes = SparkAccountClient.SharedSparkClient.PreProvisionDevice(sparkTeam.TeamID.ToString(), provisioningItem.ProvisionPlatformFamily.ToString(), provisioningItem.ProvisionDeviceId, prov);
            // Need to make sure the license decodes
            var retLicenses = Serializer.Deserialize<ModuleLicenseList>(new MemoryStream(provRes.ModuleLicenseInfo.LicenseData));
            // Same rule as single-device provisioning: each requested license ID must appear in
            // what Spark returned.
            foreach (ModuleLicense request in prov.ModuleLicenseList.Licenses)
            {
                if (!retLicenses.Licenses.Any(x => x.LicenseId == request.LicenseId))
                {
                    progress.Report($"Provisioning failed to return a license for Module: {request.LicenseName} on DeviceID: {provRes.DeviceInfo.DeviceID}");
                    provisioningComplete = false;
                    devOK = false;
                }
            }

            if (devOK)
                progress.Report($"Provisioning Completed - DeviceID: {provRes.DeviceInfo.DeviceID} Found and Licensed");
        }

        // True only if every device got every requested license.
        return provisioningComplete;
    }

    /// <summary>
    ///     Utility Of convert CSV File to Dev Information
    /// </summary>
    public static bool DecodeDeviceCSV(List<ProvisionItem> deviceList, string deviceFile, IProgress<string> progress)
    {
        // Read In Display Information
        int lineNum = 0;
        try
        {
            // Start Parcing File
            progress.Report($"Beginning read of {deviceFile}");

            if (File.Exists(deviceFile))
            {
                string[] contents = File.ReadAllLines(deviceFile);
                foreach (string line in contents)
                {
                    // One-based, so the catch reports the line that threw.
                    lineNum++;
                    // Fields are trimmed and blank ones dropped, then read as platform family,
                    // part number, serial number, device ID.
                    string[] entries = line.Split(",", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    if (entries.Length < 4)
                    {
                        progress.Report($"Error Importing Line {lineNum}");
                        continue;
                    }
                    
                    // Enum.Parse throws on an unknown family name, which the catch reports as this
                    // line; rows read before it stay in deviceList.
                    deviceList.Add(new ProvisionItem(Enum.Parse<PlatformFamily>(entries[0]),entries[1],entries[2],entries[3]));
                    progress.Report("Found DeviceID: " + entries[3] + " to Provision");
                }
            }
            else
            {
                progress.Report($"{deviceFile} does not exist");
            }
        }
        catch
        {
            progress.Report($"Error Importing Line {lineNum}");
            return false;
        }
        
        return true;
    }
    

    /// <summary>
    /// Local Call to Spawn Spark Service Client which communicates with target
    /// </summary>
    private static SparkServiceClient CreateClient(string hostName)
    {
        // Connects to the service named SparkService on the target host; the caller must stop the
        // started endpoints.
        ServiceConfiguration sparkConfig = new()
        {
            ServiceName = "SparkService",              
            TcpConnectionAddress = hostName,             
            DataChannel = 5002
        };
        SparkServiceClient sparkService = new(sparkConfig);          
        // Endpoints start here and ProvisionDisplayInSpark stops them in its finally block.
        AhsokaRuntime.Default.StartEndPoints(sparkService);
        return sparkService;
    }
    
    public static ReleaseDTO UpdateVersion(TeamDTO team,ReleaseDTO uploadInfo)
    {
        ContainerSearchResultsDTO containerList = SparkAccountClient.SharedSparkClient.GetTeamContainers(team.TeamID.ToString(), uploadInfo.ChannelName, 0);

        // Update Version
        if (containerList.Count > 0)
        {
            // Version ordering puts 1.10 after 1.9; if any version string does not parse, the
            // fallback string order puts "1.10" before "1.9".
            try
            {
                // Try Semantic Versioning
                containerList.Containers.Sort((container1, container2) => new Version(container1.ContainerVersion).CompareTo(new Version(container2.ContainerVersion)));
            }
            catch
            {
                // Catch Alpha Versioning
                containerList.Containers.Sort((container1, container2) => container1.ContainerVersion.CompareTo(container2.ContainerVersion));
            }

            ContainerDTO lastEntry = containerList.Containers.Last();
            if (!Version.TryParse(lastEntry.ContainerVersion, out Version? lastVersion))
                return uploadInfo;

            // Bump Up Version
            if (lastVersion.Build > -1)
            {
                uploadInfo.ContainerVersion = $"{lastVersion.Major}.{lastVersion.Minor}.{lastVersion.Build + 1}";
            }
            else
            {
                if (lastVersion.Minor > -1)
                {
                    // A two-part version bumps the minor part: 2.3 becomes 2.4.
                    uploadInfo.ContainerVersion = $"{lastVersion.Major}.{lastVersion.Minor + 1}";
                }
            }
        }

        // With no containers on the channel, ContainerVersion is left as given; the same instance
        // is returned either way.
        return uploadInfo;
    }

    /// <summary>
    /// Creates Channel Names (Releases) in Spark Allowing Spark UI to differentiate between projects
    /// </summary>
    public static string CreateChannelName(string teamName, string applicationId)
    {
        // "Displays" and "abc" give "Displays (abc)"; subscriptions and uploads must use this same
        // format to find the channel.
        return teamName + " (" + applicationId + ")";
    }
}
