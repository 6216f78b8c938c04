using System;
using System.Net;
using LanbeTro.Core.DataTransferObjects;

namespace LanbeTro.Core.Client
{
    /// <summary>
    /// Shared instance with a protected constructor so subclasses can add calls while using the
    /// same base logic.
    /// </summary>
    public class SparkAccountClient : SparkClientBase
    {
        public static SparkAccountClient SharedSparkClient { get; } = new SparkAccountClient();

        protected SparkAccountClient()
        {
            
        }

        #region GetChannels
        public SparkReleaseInfoDTOCollection GetAvailableReleases()
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark) + "/AvailableReleases";

            return Get<SparkReleaseInfoDTOCollection>(address);
        }
        #endregion

        #region GetContainers
        public SparkContainerDTOCollection GetContainers(Guid channelID, string releaseName)
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark);

            // The release name is inserted without URL encoding, so spaces or '&' in it change the
            // query.
            string fullAddress = $"{address}/Containers?channelID={channelID}&releaseName={releaseName}";

            return this.Get<SparkContainerDTOCollection>(fullAddress);
        }
        #endregion

        #region Get Download Token
        public ReleaseDTO GetDownloadToken(Guid releaseID, int duration)
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark);

            // The duration is sent as given; its unit is decided by the server.
            string fullAddress = $"{address}/DownloadTokenDuration/{releaseID}?duration={duration}";

            return this.Get<ReleaseDTO>(fullAddress);
        }

        public ReleaseDTO GetDownloadToken(Guid releaseID, DateTime expiration)
        {
            string address = this.GetEndpointAddress(SparkEndPointType.Spark);

            // Converted to UTC first so the server gets the same instant whatever the local time
            // zone is.
            DateTime utcExpiration = expiration.ToUniversalTime();
            // Long date and time forms depend on the current culture, so the server must parse
            // that culture's format.
            string expirationString = System.Net.WebUtility.UrlEncode(utcExpiration.ToLongDateString() + " " + utcExpiration.ToLongTimeString());

            string fullAddress = $"{address}/DownloadToken/{releaseID}?expires={expirationString}";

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
        /// <summary>
        /// Takes the server explicitly, since no login and no stored server exist yet when a reset
        /// is requested.
        /// </summary>
        public string RequestPasswordReset(string serverURL, string emailAddress)
        {
            var address = GetEndpointAddress(serverURL, SparkEndPointType.Spark) + $"/Account?action=reset&email={System.Net.WebUtility.UrlEncode(emailAddress)}";

            return Post(address);
        }

        public string BindDevice(string deviceIdentification)
        {
            // The device id is inserted without URL encoding.
            var address = GetEndpointAddress(SparkEndPointType.Spark) + $"/Account?action=binddevice&id={deviceIdentification}";

            return Post(address);
        }

        /// <summary>
        /// Posted without an authorization when nobody is logged in; a 401 there logs the client
        /// out instead of refreshing.
        /// </summary>
        public string RequestNewAccount(string server, SparkAccountDTO newAccount)
        {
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
            var address = $"{GetEndpointAddress(SparkEndPointType.Spark)}/LogRecords?deviceid={deviceId}";

            return Get<LogRecordDTOCollection>(address);
        }
        #endregion

        #region Error Reports
        /// <summary>
        /// Takes the host explicitly so errors can be reported before or without a login.
        /// </summary>
        public string ReportError(string hostname, ErrorReportDTO error)
        {
            return Put(GetEndpointAddress(hostname, SparkEndPointType.Spark) + "/ReportError", error);
        }
        #endregion
        
    }
}
