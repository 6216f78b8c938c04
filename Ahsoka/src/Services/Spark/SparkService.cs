/*
 * Runs the device-side endpoint for Spark subscription, release listing, release download, license
 * and app-change requests, along with the client that sends those requests. OnHandleServiceRequest
 * routes each request id to a handler. The release-list, download and subscribe handlers first
 * read the stored subscription and log in through GetDeviceAuthorizationToken, then call the
 * shared SparkDisplayClient. Subscription and license data persist as files: WriteSubscriptionInfo
 * and WriteLicenseFile write them, and GetSparkSubscription reads the subscription back.
 * AutoProvisionDevice fills both files when no channel is stored. Download progress and app
 * changes go out as notifications, separate from the request responses.
 */
using Ahsoka.Installer;
using Ahsoka.Properties;
using Ahsoka.ServiceFramework;
using Ahsoka.Spark;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using Ahsoka.Services.System;
using LanbeTro.Core.Client;
using static LanbeTro.Core.Client.SparkDisplayClient;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Security;
using LanbeTro.Core.Utilities;
using static Ahsoka.System.SystemInfo;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ahsoka.Services.System.Platform;

namespace Ahsoka.Services.Spark
{
    [AhsokaService("SparkService")]
    public class SparkService : AhsokaServiceBase<SparkMessageTypes.Ids>
    {
        internal const string Name = "SparkService";
        /// <summary>
        /// Replaced with a fresh source for each GetRelease request, so the field refers to the
        /// source of the most recently started download.
        /// </summary>
        private CancellationTokenSource source = new CancellationTokenSource();
        /// <summary>
        /// Used both as the endpoint for auto-provisioning and as the SubscriptionUrl saved in the
        /// resulting subscription file, so later logins go to the same address.
        /// </summary>
        private string autoProvisionAddress = "provisioning.example";
        /// <summary>
        /// Read once, when the type is initialized, with the argument true. GetSigningKey presents
        /// this value as the device's key, while the login path separately fetches the key with
        /// false for signing.
        /// </summary>
        static readonly string deviceSigningKey = SystemInfo.HardwareInfo.GetDeviceSigningKey(true);

        public SparkService()
            : this(ConfigurationLoader.GetServiceConfig(Name))
        {
        }

        public SparkService(ServiceConfiguration config)
            : base(config, new SparkServiceMessages())
        {
        }

        /// <summary>
        /// Ids that match no case get no response at all. The `as` casts yield null when the
        /// message is of another type, and the handlers receive that null unchanged.
        /// </summary>
        protected override void OnHandleServiceRequest(AhsokaServiceRequest request)
        {
            switch (request.TransportId)
            {
                case SparkMessageTypes.Ids.SetSparkSubscription:
                    HandleSetSparkSubscription(request, request.Message as SparkSubscription);
                    break;
                case SparkMessageTypes.Ids.GetSparkSubscription:
                    HandleGetSparkSubscription(request);
                    break;
                case SparkMessageTypes.Ids.GetAvailableReleases:
                    HandleGetSparkReleases(request);
                    break;
                case SparkMessageTypes.Ids.GetRelease:
                    source = new CancellationTokenSource();
                    HandleGetRelease(request, request.Message as SparkReleaseDownloadRequest, source);
                    break;
                case SparkMessageTypes.Ids.UpdateLicenseInfo:
                    HandleUpdateLicenseFile(request, request.Message as ModuleLicenseInfo);
                    break;
                case SparkMessageTypes.Ids.SubscribeToAppChange:
                    HandleSubscribeToAppChange(request);
                    break;
                case SparkMessageTypes.Ids.UnsubscribeToAppChange:
                    HandleUnsubscribeToAppChange(request);
                    break;
            }
        }

        /// <summary>
        /// Logs in before registering, so AppChanged is only hooked up after a successful
        /// authorization. Every change the shared client reports is then forwarded as
        /// AppChangeNotification.
        /// </summary>
        private void HandleSubscribeToAppChange(AhsokaServiceRequest messageHeader)
        {
            var subscription = GetSparkSubscription();
            var deviceKey = SystemInfo.HardwareInfo.GetDeviceSigningKey(false);
            Console.WriteLine("Getting Auth Token");
            var authorization = GetDeviceAuthorizationToken(subscription.SubscriptionUrl,
                Guid.Parse(subscription.DeviceId), deviceKey);
            if (authorization == null)
            {
                throw new ApplicationException("No authorization found");
            }

            SparkDisplayClient.SharedSparkClient.SubscribeToAppChanges(AppChanged);
            SendResponse(messageHeader);
        }
        /// <summary>
        /// Detaches the shared client's app-change callback and acknowledges the request with an
        /// empty response.
        /// </summary>
        private void HandleUnsubscribeToAppChange(AhsokaServiceRequest messageHeader)
        {
            SparkDisplayClient.SharedSparkClient.UnsubscribeToAppChanges();
            SendResponse(messageHeader);
        }
        /// <summary>
        /// Replaces the module license file with the supplied info, keeping a timestamped copy of
        /// any previous file, then sends an empty acknowledgement.
        /// </summary>
        private void HandleUpdateLicenseFile(AhsokaServiceRequest messageHeader,
            ModuleLicenseInfo licenseInfo)
        {
            WriteLicenseFile(licenseInfo);
            SendResponse(messageHeader);
        }

        /// <summary>
        /// Because this is async void, OnHandleServiceRequest returns as soon as the first await
        /// yields. The response is sent later, when the download finishes or fails. Every path ends
        /// in exactly one SparkReleaseDownloadCompleted response, either Success or Error.
        /// </summary>
        private async void HandleGetRelease(AhsokaServiceRequest messageHeader,
            SparkReleaseDownloadRequest downloadRequest, CancellationTokenSource source)
        {
            try
            {
                var subscription = GetSparkSubscription();
                var deviceKey = SystemInfo.HardwareInfo.GetDeviceSigningKey(false);
                Console.WriteLine("Getting Auth Token");
                var authorization = GetDeviceAuthorizationToken(subscription.SubscriptionUrl,
                    Guid.Parse(subscription.DeviceId), deviceKey);
                if (authorization == null)
                {
                    throw new ApplicationException("No authorization found");
                }
                Console.WriteLine("Received Auth -> Getting Containers");
                ReleaseDTO containers;
                try
                {
                    var release = SparkDisplayClient.SharedSparkClient.GetReleaseManifest(downloadRequest.ReleaseId);
                    // Requests a download token valid for four hours from the device's local time.
                    containers = SparkDisplayClient.SharedSparkClient.GetDownloadToken2(release,
                        DateTime.Now.AddHours(4));
                    Console.WriteLine($"Received {containers.ReleaseName} DownloadToken");
                }
                catch (Exception ex)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, ex.Message);
                    // Replaces the underlying error with a fixed message naming the release id,
                    // after logging the original. The outer catch turns the replacement into the
                    // Error response's ResultText.
                    throw new ApplicationException($"Release ID {downloadRequest.ReleaseId} is not found or current");
                }


                // Takes the first content entry whose path ends in the encrypted package extension
                // or in "pvx1". If no entry matches, the result is null and the check below raises
                // the "does not contain OpenPV" error.
                var openPvToken = containers.Contents
                    .FirstOrDefault(x =>
                        x.Path.EndsWith(PlatformExtensions.GetFileExtension(PackageType.opvEncrypted, true)) || x.Path.EndsWith("pvx1"))
                    ?.DownloadToken;
                var fileSpec = downloadRequest.PathToFile;
                if (openPvToken == null)
                {
                    throw new ApplicationException("Package does not contain OpenPV install");
                }
                
                using (var client = new DownloadUtility(openPvToken, fileSpec))
                    {
                        // Runs on each progress report. The percentage is truncated by the int
                        // cast, e.g. 42.7 becomes 42, and is sent with status Continue so the
                        // client knows more is coming.
                        client.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                        {
                            Console.WriteLine($"{progressPercentage}% ({totalBytesDownloaded}/{totalFileSize})");
                            var notification = new SparkReleaseDownloadNotification
                            {
                                PercentCompleted = (int) progressPercentage.Value,
                                Status = MessageReplyStatus.Continue
                            };
                            SendNotification(SparkMessageTypes.Ids.GetReleaseNotification, notification);
                        };
                        // The timeout comes from the request in seconds, 15 by default, e.g. 15
                        // becomes TimeSpan 00:00:15. The token source passed here is the one
                        // stored in the field.
                        await client.StartDownload(TimeSpan.FromSeconds(downloadRequest.TimeoutInSeconds), source);
                        Console.WriteLine("Download Complete");
                        var progressComplete = new SparkReleaseDownloadCompleted
                        {
                            ReleaseId = downloadRequest.ReleaseId,
                            Status = MessageReplyStatus.Success,
                        };
                        // Sent inside the using block, so the response goes out before the
                        // download utility is disposed.
                        SendResponse(messageHeader, progressComplete);
                    }
            }

            catch (Exception ex)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, ex.Message);
                var progressComplete = new SparkReleaseDownloadCompleted()
                {
                    ReleaseId = downloadRequest.ReleaseId,
                    Status = MessageReplyStatus.Error,
                    ResultText = ex.Message
                };
                SendResponse(messageHeader, progressComplete);
            }
        }


        /// <summary>
        /// Builds a SparkReleaseInfo from the releases the shared client returns after login. When
        /// no channel is stored, the device is auto-provisioned first. Any failure yields an Error
        /// result with fixed text; the detail goes only to the log.
        /// </summary>
        private void HandleGetSparkReleases(AhsokaServiceRequest messageHeader)
        {
            try
            {
                //GetSparkSubscription sets all the values of DevideId, ChannelName, ReleaseName, 
                //SubscriptionURL and DeviceId
                var subscription = GetSparkSubscription();

                //if it has found an empty subscription, auto provision the device
                if (string.IsNullOrEmpty(subscription.ChannelName))
                {
                    // AutoProvisionDevice writes a new subscription file on success, which is why
                    // the subscription is read again below rather than reused.
                    var autoProvisionedSubscription = AutoProvisionDevice();
                    if (autoProvisionedSubscription == null)
                    {
                        AhsokaLogging.LogMessage(AhsokaVerbosity.High,
                            "Could not retrieve Auto-Provisioning Info.");
                        SendResponse(messageHeader, new SparkReleaseInfo()
                        {
                            ResultText = "Could not Auto Provision Display",
                            Result = MessageReplyStatus.Error,
                        });
                        return;
                    }

                    subscription = GetSparkSubscription();
                }

                // The login result is not inspected here. Any failure surfaces through the
                // exception path into the fixed-text Error response.
                var deviceKey = SystemInfo.HardwareInfo.GetDeviceSigningKey(false);
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Getting Auth Token");
                var authorization = GetDeviceAuthorizationToken(subscription.SubscriptionUrl,
                    Guid.Parse(subscription.DeviceId), deviceKey);
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Received Auth -> Getting Containers");
                var containers = SparkDisplayClient.SharedSparkClient.GetReleases();

                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Received {containers.Count} Containers");
                var releaseList = new SparkReleaseInfo();
                foreach (var container in containers)
                {
                    // The Spark release DTO is mapped field by field. The track type is cast
                    // numerically to SparkTrack, so the two enums must keep matching numeric
                    // values.
                    releaseList.Releases.Add(new SparkRelease()
                    {
                        ReleaseId = container.ReleaseID.ToString(),
                        ChannelName = container.ChannelName,
                        ContainerVersion = container.ContainerVersion,
                        Track = (SparkTrack)container.TrackType,
                        ReleaseName = container.ReleaseName,
                        ContainerName = container.ContainerName
                    });
                }

                releaseList.Result = MessageReplyStatus.Success;
                SendResponse(messageHeader, releaseList);
            }

            catch (Exception ex)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, ex.Message);
                var releaseList = new SparkReleaseInfo
                {
                    Result = MessageReplyStatus.Error,
                    ResultText = "Could not retrieve results from Spark"
                };
                SendResponse(messageHeader, releaseList);
            }
        }

        private void HandleGetSparkSubscription(AhsokaServiceRequest messageHeader)
        {
            var subscription = GetSparkSubscription();
            SendResponse(messageHeader, subscription);
        }

        private void HandleSetSparkSubscription(AhsokaServiceRequest messageHeader,
            SparkSubscription sparkSubscription)
        {
            // Whether the data lands in the normal or the factory subscription file depends on the
            // message's IsFactorySubscrption flag.
            WriteSubscriptionInfo(sparkSubscription);
            SendResponse(messageHeader);
        }


        /// <summary>
        /// Returns null in three cases: the platform fails validation, the server returns nothing,
        /// or any step throws. On success it has already written both the license file and the
        /// subscription file.
        /// </summary>
        private SparkSubscription AutoProvisionDevice()
        {
            var factoryInfo = SystemInfo.HardwareInfo.FactoryInfo;
            if (!SystemInfo.ValidatePlatform())
                return null;
            var interop = SystemService.GetInterop();
            var deviceHardwareId = interop.GetHardwareSerialNumber();

            try
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium,
                    "Attemping to Auto Provision at address " + autoProvisionAddress);
                // Sends the device's hardware serial, factory identity and presented key to the
                // provisioning address.
                var provResults = SparkDisplayClient.SharedSparkClient.AutoProvisionDevice(autoProvisionAddress,
                    new AutoProvisionDeviceDTO()
                    {
                        DeviceHardwareID = deviceHardwareId,
                        DeviceID = factoryInfo.DeviceId,
                        DevicePublicKey = GetSigningKey(),
                        PartNumber = factoryInfo.PartNumber,
                        PlatformFamily = factoryInfo.PlatformFamily.ToString(),
                        SerialNumber = factoryInfo.SerialNumber
                    });
                if (provResults != null)
                {
                    // The channel name is built from the provisioned application's name and id.
                    // IsFactorySubscrption is false, so the subscription is written to the file
                    // GetSparkSubscription reads.
                    var subscriptionInfo = new SparkSubscription
                    {
                        ChannelName = SparkCustomerTools.CreateChannelName(
                            provResults.SubscriptionInfo.ApplicationName,
                            provResults.SubscriptionInfo.ApplicationId.ToString()),
                        ReleaseName = provResults.SubscriptionInfo.ApplicationName,
                        DeviceId = provResults.DeviceInfo.DeviceID.ToString(),
                        SubscriptionUrl = autoProvisionAddress,
                        IsFactorySubscrption = false,
                    };
                    // The license is written before the subscription. If the license write throws,
                    // no subscription file is written, so the next release request still sees an
                    // empty channel and tries provisioning again.
                    WriteLicenseFile(provResults.ModuleLicenseInfo);
                    WriteSubscriptionInfo(subscriptionInfo);
                    return subscriptionInfo;
                }
            }
            catch (Exception e)
            {
                //check to see if we got a SparkException back from the server
                var ex = e.InnerException as SparkException;
                // When the server error arrives wrapped, the inner SparkException's message is
                // logged; otherwise the outer message is logged.
                if (ex != null)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, ex.Message);
                }
                else
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, e.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Combines the stored subscription file with factory identity and the presented key.
        /// </summary>
        private static SparkSubscriptionInfo GetSparkSubscription()
        {
            //Public Key to present to a server
            var publicKey = GetSigningKey();
            var sparkSubscriptionFilePath =
                SystemInfo.HardwareInfo.TargetPathInfo.GetCloudPath(CloudPaths.SparkSubscriptionFile);
            if (File.Exists(sparkSubscriptionFilePath))
            {
                var sparkSubscriptionText = File.ReadAllText(sparkSubscriptionFilePath);
                var sparkSubscription = JsonUtility.Deserialize<SparkSubscription>(sparkSubscriptionText);
                // DeviceId always comes from factory info, not from the file. A re-read after
                // provisioning therefore reports the factory id, not the id written by
                // AutoProvisionDevice.
                return new SparkSubscriptionInfo
                {
                    DeviceId = SystemInfo.HardwareInfo.FactoryInfo.DeviceId.ToString(),
                    ChannelName = sparkSubscription.ChannelName,
                    ReleaseName = sparkSubscription.ReleaseName,
                    SubscriptionUrl = sparkSubscription.SubscriptionUrl,
                    DeviceKey = publicKey,
                    SerialNumber = SystemInfo.HardwareInfo.FactoryInfo.SerialNumber,
                    PartNumber = SystemInfo.HardwareInfo.FactoryInfo.PartNumber,
                };
            }

            // Without a file, ChannelName, ReleaseName and SubscriptionUrl stay unset.
            // HandleGetSparkReleases relies on the empty ChannelName to trigger auto-provisioning.
            return new SparkSubscriptionInfo
            {
                DeviceId = SystemInfo.HardwareInfo.FactoryInfo.DeviceId.ToString(),
                DeviceKey = publicKey,
                SerialNumber = SystemInfo.HardwareInfo.FactoryInfo.SerialNumber,
                PartNumber = SystemInfo.HardwareInfo.FactoryInfo.PartNumber,
            };
        }

        /// <summary>
        /// Returns the cached key unchanged unless it contains the PEM header, in which case it is
        /// converted to XML form with a 2048-bit size. A null key stays null.
        /// </summary>
        private static string GetSigningKey()
        {
            var publicKey = deviceSigningKey;
            //if we have a PEM format key, we need to convert it to an XML key.
            if (publicKey != null && publicKey.Contains("BEGIN RSA PUBLIC KEY"))
            {
                publicKey = RSAEncryption.ConvertPEMToPublicXML(publicKey, 2048);
            }
            return publicKey;
        }

        private static void WriteSubscriptionInfo(SparkSubscription sparkSubscription)
        {
            var filePath = SystemInfo.HardwareInfo.TargetPathInfo.GetCloudPath(CloudPaths.SparkSubscriptionFile);
            // `!= false` is true only when the flag is true. Factory subscriptions go to a
            // separate file, which GetSparkSubscription never reads.
            if (sparkSubscription.IsFactorySubscrption != false)
            {
                filePath = SystemInfo.HardwareInfo.TargetPathInfo.GetCloudPath(CloudPaths.FactorySubscriptionFile);
            }
            var basePath = Path.GetDirectoryName(filePath);
            // Creates the cloud directory on first write so WriteAllText does not fail on a
            // missing folder.
            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            File.WriteAllText(filePath, JsonUtility.Serialize(sparkSubscription));
        }

        /// <summary>
        /// Serializes the license with protobuf into memory, backs up any existing file, then
        /// writes the new bytes in its place.
        /// </summary>
        private static void WriteLicenseFile(ModuleLicenseInfo licenseInfo)
        {
            Console.WriteLine("Decoding License File");
            using (var ms = new MemoryStream())
            {
                // Serializing before touching the disk means a serialization failure throws while
                // the existing license file is still in place.
                ProtoBuf.Serializer.Serialize(ms, licenseInfo);
                
                Console.WriteLine($"Backing up and Writing new License File");
                var licensePath = SystemInfo.HardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.ModuleLicenseFile);
                if (File.Exists(licensePath))
                {
                    // The backup name appends ".old." and a local timestamp down to seconds. Two
                    // writes in the same second would target the same name, and File.Move throws
                    // when the destination exists.
                    var newFilePath =
                        $"{licensePath}.old.{DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss")}";
                    File.Move(licensePath, newFilePath);

                }
                File.WriteAllBytes(licensePath, ms.ToArray());
            }
        }

        /// <summary>
        /// Derives a fingerprint from the device id, signs it with the supplied key, and logs the
        /// shared client in as a device on the external endpoint. Callers treat a null result as
        /// failed authorization.
        /// </summary>
        private AuthorizationDTO GetDeviceAuthorizationToken(string url, Guid deviceId,
            string privateKey)
        {
            var fingerPrint = SecurityUtilities.GenerateFingerPrint(deviceId);
            var deviceSignature = SecurityUtilities.GetDeviceSignature(fingerPrint, privateKey);
            return SparkDisplayClient.SharedSparkClient.LoginToSpark(url, SparkEndPointType.External,
                SecurityGroopType.Device, fingerPrint, SecureLocalStrings.ToSecureString(deviceSignature));
        }

        /// <summary>
        /// Converts the shared client's change event into AppChangeInfo and pushes it to clients.
        /// The event type is cast numerically, so the two enums must keep matching values.
        /// </summary>
        private void AppChanged(AppChangesDTO changesDto)
        {
            var appChange = new AppChangeInfo()
            {
                ChannelName = changesDto.ChannelName,
                ReleaseName = changesDto.ReleaseName,
                AppEvent = (AppChangesEnum)changesDto.AppEvent,
                Message = changesDto.Message,
            };
            SendNotification(SparkMessageTypes.Ids.AppChangeNotification, appChange);
        }
    }
    /// <summary>
    /// Client side of the service. Each method sends one request id and blocks until the matching
    /// response arrives.
    /// </summary>
    public class SparkServiceClient : AhsokaClientBase<SparkMessageTypes.Ids>
    {
        public SparkServiceClient()
            : this(ConfigurationLoader.GetServiceConfig(SparkService.Name))
        {
        }
        public SparkServiceClient(ServiceConfiguration config)
            : base(config, new SparkServiceMessages())
        {
        }

        /// <summary>
        /// With no remote endpoint, the client hosts its own SparkService built from the same
        /// configuration.
        /// </summary>
        protected override IAhsokaServiceEndPoint OnCreateDefaultService()
        {
            return new SparkService(ServiceConfig);
        }

        /// <summary>
        /// Gets the spark subscription.
        /// </summary>
        /// <param name="timeoutInMs">The timeout in ms.</param>
        /// <returns>SparkSubscriptionInfo.</returns>
        public SparkSubscriptionInfo GetSparkSubscription(int timeoutInMs = int.MaxValue)
        {
            // With the default of int.MaxValue milliseconds, the call effectively waits without
            // limit.
            return SendMessageWithResponse<SparkSubscriptionInfo>(SparkMessageTypes.Ids.GetSparkSubscription,
                new EmptyNotification(), timeoutInMs);
        }

        /// <summary>
        /// Sets the spark subscription.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        /// <param name="timeoutInMs">The timeout in ms.</param>
        public void SetSparkSubscription(SparkSubscription subscription , int timeoutInMs = int.MaxValue)
        {
             SendMessageWithResponse<EmptyNotification>(SparkMessageTypes.Ids.SetSparkSubscription,
                subscription, timeoutInMs);
        }

        /// <summary>
        /// Gets the available releases.
        /// </summary>
        /// <returns>SparkReleaseInfo.</returns>
        public SparkReleaseInfo GetAvailableReleases()
        {
            // No timeout is passed, so the base class's default applies.
            return SendMessageWithResponse<SparkReleaseInfo>(SparkMessageTypes.Ids.GetAvailableReleases);
        }

        /// <summary>
        /// Downloads the application.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>SparkReleaseDownloadCompleted.</returns>
        public SparkReleaseDownloadCompleted DownloadApplication(SparkReleaseDownloadRequest request)
        {
            // Returns only after the whole download ends. Progress arrives in the meantime as
            // GetReleaseNotification notifications.
            return SendMessageWithResponse<SparkReleaseDownloadCompleted>(SparkMessageTypes.Ids.GetRelease, request);
        }

        /// <summary>
        /// Replaces the device's module license through the service. Internal, so only this
        /// assembly can call it.
        /// </summary>
        internal void UpdateLicenseInfo(ModuleLicenseInfo licenseInfo)
        {
            SendMessageWithResponse<EmptyNotification>(SparkMessageTypes.Ids.UpdateLicenseInfo, licenseInfo);
        }

        public void SubscribeToAppChanges()
        {
            SendMessageWithResponse<EmptyNotification>(SparkMessageTypes.Ids.SubscribeToAppChange, new EmptyNotification());
        }

        public void UnubscribeToAppChanges()
        {
            SendMessageWithResponse<EmptyNotification>(SparkMessageTypes.Ids.UnsubscribeToAppChange, new EmptyNotification());
        }
    }
}
