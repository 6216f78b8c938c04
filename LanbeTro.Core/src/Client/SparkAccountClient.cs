/*
 * Account-level calls to the Spark service, built on the session kept by SparkClientBase. Each
 * method builds a URL and sends it through the inherited Get, Post or Put, which retry once after
 * refreshing the token on a 401. Most URLs come from GetEndpointAddress, which resolves to
 * /SparkAccount/Service.svc on the current server, so a login must happen before those calls.
 * RequestPasswordReset, RequestNewAccount and ReportError(hostname, ...) take the host explicitly
 * instead. Get deserializes replies into the DTO type, while Post and Put return the response
 * text, which some methods deserialize with JsonConvert.
 */
using System;
using System.Net;
using LanbeTro.Core.DataTransferObjects;
using Newtonsoft.Json;

namespace LanbeTro.Core.Client
{
    public class SparkAccountClient : SparkClientBase
    {
        /// <summary>
        /// The team client is the fullest account client (teams, containers, devices, licences), so
        /// the shared account client is that one instance.
        /// </summary>
        public static SparkTeamClient SharedSparkClient => SparkTeamClient.SharedSparkClient;

        /// <summary>
        /// The endpoint this client was made for.
        /// </summary>
        public SparkEndPointType EndPointType { get; }

        /// <summary>
        /// Leaves EndPointType at the enum's default value.
        /// </summary>
        protected SparkAccountClient()
        {
            
        }

        protected SparkAccountClient(SparkEndPointType endPointType)
        {
            EndPointType = endPointType;
        }

        /// <summary>
        /// A REST address below the service root of the current server:
        /// https://{host}/V1{relativePath}, e.g. /Teams/{teamID}/Containers.
        /// </summary>
        public UriBuilder GetUrl(string relativePath)
        {
            return new UriBuilder(GetRootAddress(currentServer) + relativePath);
        }

        /// <summary>
        /// PUTs the provisioning info to the team's device licences and returns the signed result.
        /// </summary>
        public virtual ProvisioningResult ProvisionDeviceLicenses(string teamId, string deviceId, ProvisioningInfo provisioningInfo)
        {
            var url = GetUrl($"/Teams/{teamId}/Devices/{deviceId}/Licenses");

            // Put returns the raw response body, and it is parsed into a ProvisioningResult here.
            return JsonConvert.DeserializeObject<ProvisioningResult>(Put(url.ToString(), provisioningInfo));
        }

        #region GetChannels
        public SparkReleaseInfoDTOCollection GetAvailableReleases()
        {
            // The endpoint is the SparkAccount service on the server of the current login.
            string address = this.GetEndpointAddress(SparkEndPointType.Spark) + "/AvailableReleases";

            return Get<SparkReleaseInfoDTOCollection>(address);
        }
        #endregion

        #region GetContainers
        public SparkContainerDTOCollection GetContainers(Guid channelID, string releaseName)
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark);

            // The release name is URL encoded, so spaces or '&' in it do not change the
            // query.
            string fullAddress = $"{address}/Containers?channelID={channelID}&releaseName={WebUtility.UrlEncode(releaseName)}";

            // Get sends the current token and retries once after a token refresh if the server
            // answers 401.
            return this.Get<SparkContainerDTOCollection>(fullAddress);
        }

        /// <summary>
        /// Up to maxCount containers of the searched channel whose version matches the filter.
        /// </summary>
        public SparkContainerDTOCollection SearchContainers(ClientContainerSearchDTO search, int maxCount)
        {
            // maxCount is sent in the query string while the search object is the POST body; the
            // JSON text that comes back is parsed into the collection.
            string address = $"{GetEndpointAddress(SparkEndPointType.Spark)}/SearchContainers?count={maxCount}";

            return JsonConvert.DeserializeObject<SparkContainerDTOCollection>(Post(address, search));
        }
        #endregion

        #region Get Download Token
        public ReleaseDTO GetDownloadToken(Guid releaseID, int duration)
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark);

            // duration is sent exactly as given, with no conversion.
            string fullAddress = $"{address}/DownloadTokenDuration/{releaseID}?duration={duration}";

            return this.Get<ReleaseDTO>(fullAddress);
        }

        public ReleaseDTO GetDownloadToken(Guid releaseID, DateTime expiration)
        {
            // Calls the three-argument overload with logDownload true, so the token counts as a
            // download.
            return GetDownloadToken(releaseID, expiration, true);
        }

        /// <summary>
        /// logDownload false asks the server not to count this token as a download of the release
        /// (dependency checks and refreshed tokens).
        /// </summary>
        public ReleaseDTO GetDownloadToken(Guid releaseID, DateTime expiration, bool logDownload)
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark);

            // The time is converted to UTC first, so callers may pass local or UTC times.
            DateTime utcExpiration = expiration.ToUniversalTime();
            // ToLongDateString and ToLongTimeString use the current culture's long patterns, so
            // the exact text sent depends on the thread culture. The result is URL-encoded because
            // it holds spaces and commas.
            string expirationString = System.Net.WebUtility.UrlEncode(utcExpiration.ToLongDateString() + " " + utcExpiration.ToLongTimeString());

            // The bool is written as True or False by the interpolation.
            string fullAddress = $"{address}/DownloadToken/{releaseID}?expires={expirationString}&logDownload={logDownload}";

            return this.Get<ReleaseDTO>(fullAddress);
        }
        #endregion

        #region GetAccount
        public SparkAccountDTO GetAccount()
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark) + "/Account";

            return Get<SparkAccountDTO>(address);
        }

        public void UpdateAccount(SparkAccountDTO editAccount)
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark) + "/Account";

            // The response text from Post is discarded.
            this.Post(address, editAccount);
        }
        #endregion

        #region Get Subscribed Releases
        public SparkSubscribedReleaseDTOCollection GetSubscribedReleases()
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark) + "/SubscribedReleases";

            return Get<SparkSubscribedReleaseDTOCollection>(address);
        }
        #endregion

        #region Get Client Releases
        public SparkSubscribedReleaseDTOCollection GetSparkClientReleases()
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark) + "/SparkClientReleases";

            return Get<SparkSubscribedReleaseDTOCollection>(address);
        }
        #endregion

        #region Account Services
        public string RequestPasswordReset(string serverURL, string emailAddress)
        {
            // The host is passed in rather than taken from the session, so this works without a
            // login. The email is URL-encoded so that characters such as '+' survive the query.
            var address = GetEndpointAddress(serverURL, SparkEndPointType.Spark) + $"/Account?action=reset&email={System.Net.WebUtility.UrlEncode(emailAddress)}";

            return Post(address);
        }

        public string BindDevice(string deviceIdentification)
        {
            var address = GetEndpointAddress(SparkEndPointType.Spark) + $"/Account?action=binddevice&id={deviceIdentification}";

            return Post(address);
        }

        public string RequestNewAccount(string server, SparkAccountDTO newAccount)
        {
            // The host is passed in explicitly, so this needs no prior login; the new account
            // object is the POST body.
            var address = GetEndpointAddress(server, SparkEndPointType.Spark) + "/Account?action=requestnew";

            return Post(address, newAccount);
        }
        #endregion
        #region Device Services

        public DeviceDTOCollection GetDevices()
        {
            var address = GetEndpointAddress(SparkEndPointType.Spark) + "/Devices";

            return Get<DeviceDTOCollection>(address);
        }

        public LogRecordDTOCollection GetLogRecords(Guid deviceId)
        {
            // The Guid is written in its default hyphenated form.
            var address = $"{GetEndpointAddress(SparkEndPointType.Spark)}/LogRecords?deviceid={deviceId}";

            return Get<LogRecordDTOCollection>(address);
        }
        #endregion

        #region Error Reports
        public string ReportError(string hostname, ErrorReportDTO error)
        {
            // The report is PUT to the given host's SparkAccount service, and the response text is
            // returned.
            return Put(GetEndpointAddress(hostname, SparkEndPointType.Spark) + "/ReportError", error);
        }

        /// <summary>
        /// Reports to the server of the current login.
        /// </summary>
        public string ReportError(ErrorReportDTO error)
        {
            // currentServer is empty until a login, so the address has no host before then.
            return ReportError(currentServer, error);
        }
        #endregion
        
    }
}
