using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using LanbeTro.Core.DataTransferObjects;

namespace LanbeTro.Core.Client
{
    /// <summary>
    /// Single shared instance with a private constructor, so every caller shares one login state
    /// and token.
    /// </summary>
    public class SparkDisplayClient : SparkClientBase
    {
        public static SparkDisplayClient SharedSparkClient { get; } = new SparkDisplayClient();

        private SparkDisplayClient()
        {
            
        }

        // Stops the app-change polling started by SubscribeToAppChanges
        private CancellationTokenSource appChangesSource;

        public DeviceReleaseDTOCollection GetReleases()
        {
            // Uses the ConnectedDisplay endpoint, unlike the account client which uses the Spark
            // endpoint.
            var address = GetEndpointAddress(SparkEndPointType.ConnectedDisplay) + "/Releases";

            return Get<DeviceReleaseDTOCollection>(address);
        }

        public ReleaseDTO GetReleaseManifest(string releaseId)
        {
            var address = $"{GetEndpointAddress(SparkEndPointType.ConnectedDisplay)}/Releases/{WebUtility.UrlEncode(releaseId)}";

            return Get<ReleaseDTO>(address);
        }

        /// <summary>
        /// The release again, with a download token per file valid until the expiration (sent as
        /// ISO 8601 UTC).
        /// </summary>
        public ReleaseDTO GetDownloadToken2(ReleaseDTO release, DateTime expiration)
        {
            var expires = WebUtility.UrlEncode(expiration.ToUniversalTime().ToString("o"));
            var address = $"{GetEndpointAddress(SparkEndPointType.ConnectedDisplay)}/DownloadToken/{release.ReleaseID}?expires={expires}";

            return Get<ReleaseDTO>(address);
        }

        /// <summary>
        /// Provisions this display with the provisioning service of the given host; no login is
        /// needed (the device is not known yet).
        /// </summary>
        public ProvisioningResult AutoProvisionDevice(string host, AutoProvisionDeviceDTO device)
        {
            var address = GetEndpointAddress(host, SparkEndPointType.Provisioning) + "/AutoProvision";

            return RestClient.Execute<ProvisioningResult>(RestRequestType.POST, address, null, device);
        }

        /// <summary>
        /// Polls the changes to the subscribed application (at once, then every 30 seconds) and
        /// hands each one to appChanged, until UnsubscribeToAppChanges.
        /// </summary>
        public void SubscribeToAppChanges(Action<AppChangesDTO> appChanged)
        {
            UnsubscribeToAppChanges();
            var source = appChangesSource = new CancellationTokenSource();
            var address = GetEndpointAddress(SparkEndPointType.ConnectedDisplay) + "/AppChanges";

            Task.Run(async () =>
            {
                while (!source.IsCancellationRequested)
                {
                    try
                    {
                        foreach (var change in Get<List<AppChangesDTO>>(address) ?? new List<AppChangesDTO>())
                        {
                            appChanged(change);
                        }
                        await Task.Delay(TimeSpan.FromSeconds(30), source.Token);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (WebException)
                    {
                        // Server unreachable or the login ended: keep polling
                        await Task.Delay(TimeSpan.FromSeconds(30), source.Token).ContinueWith(t => { });
                    }
                }
            });
        }

        public void UnsubscribeToAppChanges()
        {
            appChangesSource?.Cancel();
            appChangesSource = null;
        }
    }
}
