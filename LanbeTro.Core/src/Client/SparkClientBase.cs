using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Security;
using System.Security;

namespace LanbeTro.Core.Client
{
    /// <summary>
    /// The Description attributes hold display names for the firmware and template kinds.
    /// </summary>
    public enum SparkDependencyReleaseType
    {
        Unknown = 0,

        [System.ComponentModel.Description("M2 Color Display Firmware")]
        M2Firmware = 1,

        [System.ComponentModel.Description("iMX Color Display Firmware")]
        MxFirmware = 2,

        [System.ComponentModel.Description("Color Template")]
        ColorTemplateConfigs = 3
    }

    public abstract class SparkClientBase
    {
        // This needs to stay at version 1
        private const string ServiceVersion = "1";

        // Delegate use to flag that the client has been logged out
        public delegate void LogoutCompleteEvent(WebException ex);

        // The actual event added
        private LogoutCompleteEvent logoutCompleteEvent;

        // This will store the last known add/edit role of the current account
        private List<string> authorizedFeatures = null;

        // this holds the date that the license for the account expires
        private DateTime accountLicenseExpiresDate = new DateTime();

        #region Properties
        /// <summary>
        /// Null until a login succeeds, and null again after RequestLogout or a refused refresh.
        /// CheckRefresh replaces it with the refreshed authorization.
        /// </summary>
        public AuthorizationDTO CurrentAuthorization {get;set;}

        public DateTime LicenseExpiresDate { get => accountLicenseExpiresDate; set => accountLicenseExpiresDate = value; }

        /// <summary>
        /// Host name only, with no scheme or path. It stays empty until a login, and every instance
        /// address is built from it.
        /// </summary>
        protected string currentServer = string.Empty;
        #endregion

        protected SparkClientBase()
        {
        }

        #region Endpoint Urls
        public static string GetRootAddress(string host, string version = ServiceVersion)
        {
            return $"https://{host}/V{version}";
        }

        public static string GetEndpointAddress(string host, SparkEndPointType endPoint, string version = ServiceVersion)
        {
            switch (endPoint)
            {
                case SparkEndPointType.Security:
                    return GetRootAddress(host, version) + "/Security/Service.svc";
                case SparkEndPointType.Management:
                    return GetRootAddress(host, version) + "/Management/Service.svc";
                case SparkEndPointType.ConnectedDisplay:
                    return GetRootAddress(host, version) + "/SparkDevice/Service.svc";
                case SparkEndPointType.Spark:
                    return GetRootAddress(host, version) + "/SparkAccount/Service.svc";
                case SparkEndPointType.Provisioning:
                    return GetRootAddress(host, version) + "/Provisioning/Service.svc";
                // Any endpoint not listed yields an empty string, so a caller that appends a path
                // gets only that path, e.g. "/Account".
                default:
                    // there is an issue here somewhere!
                    return string.Empty;
            }
        }

        public string GetEndpointAddress(SparkEndPointType endPoint)
        {
            return GetEndpointAddress(currentServer, endPoint);
        }
        #endregion

        #region Login
        public virtual AuthorizationDTO LoginToSpark(string baseAddress, SparkEndPointType requestedEndPoint, SecurityGroopType securityGroup, string identification, SecureString secret, LogoutCompleteEvent logoutEvent = null, string client = null)
        {
            // The SecureString secret is turned into a plain string for the request body. Audience
            // is the address of the requested service, so the token is issued for that endpoint.
            var authRequest = new AuthorizationRequestDTO()
            {
                SecurityGroupType = securityGroup,
                Identification = identification,
                Secret = SecureLocalStrings.ToInsecureString(secret),
                Audience = GetEndpointAddress(baseAddress, requestedEndPoint),
                Client = client
            };

            // Tokens are always issued by the Security service on the same host as the requested
            // endpoint.
            var tokenAddress = GetEndpointAddress(baseAddress, SparkEndPointType.Security) + "/TokenService";

            // No authorization is attached because none exists yet. If the server rejects the
            // login, the exception propagates before currentServer and the logout callback change.
            CurrentAuthorization = RestClient.Execute<AuthorizationDTO>(RestRequestType.POST, tokenAddress, null, authRequest);

            TokenValidationInfo info;
            // Features and the licence date change only when the refresh token parses; otherwise
            // the earlier values remain.
            if (SecurityUtilities.ParseToken(CurrentAuthorization.Refresh, out info))
            {
                SetAuthorizedFeatures(info.Features);
                LicenseExpiresDate = info.LicenseExpires;
            }

            currentServer = baseAddress;
            logoutCompleteEvent = logoutEvent;

            return CurrentAuthorization;
        }

        public TokenResult SetToken(string token, string issuer, string audience, string secret, SecurityGroopType role, TokenType type)
        {
            var results = SecurityUtilities.ValidateToken(token, issuer, audience, secret, role, type);

            if (results.TokenResult == TokenResult.ValidationSuccessful)
            {
                // The issuer becomes the host for every later address, so it must be a bare host
                // name.
                currentServer = issuer;
                // Only Token is set and Refresh stays unset, so features and the licence date are
                // not updated and the logout callback is kept.
                CurrentAuthorization = new AuthorizationDTO() { Token = token };
            }

            return results.TokenResult;
        }

        public void RequestLogout()
        {
            // Logout is local only, and no server call is made; currentServer and the licence date
            // are left as they are.
            CurrentAuthorization = null;
            authorizedFeatures?.Clear();
            
            // A null argument tells the callback that the logout was requested, unlike the
            // WebException passed when a refresh is refused.
            LogoutComplete(null);
        }

        private void LogoutComplete(WebException ex)
        {
            logoutCompleteEvent?.Invoke(ex);
        }
        #endregion

        #region REST
        public T Get<T>(string url) where T : class
        {
            try
            {
                return RestClient.Execute<T>(RestRequestType.GET, url, CurrentAuthorization);
            }
            catch (WebException webEx)
            {
                // webEx.Response is null when no HTTP reply arrived, and then CheckRefresh returns
                // false. The retry uses the refreshed CurrentAuthorization, and a failure there
                // propagates without another refresh.
                if (CheckRefresh(webEx.Response as HttpWebResponse))
                    return RestClient.Execute<T>(RestRequestType.GET, url, CurrentAuthorization);

                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        public String Delete(string url)
        {
            try
            {
                return RestClient.Execute<String>(RestRequestType.DELETE, url, CurrentAuthorization);
            }
            catch (WebException webEx)
            {
                if (CheckRefresh(webEx.Response as HttpWebResponse))
                {
                    return RestClient.Execute<String>(RestRequestType.DELETE, url, CurrentAuthorization);
                }
                throw;
            }
        }

        public String Post(string url, object transmitObject = null)
        {
            try
            {
                return RestClient.Execute<String>(RestRequestType.POST, url, CurrentAuthorization, transmitObject);
            }
            catch (WebException webEx)
            {
                // Same single retry as Get; the body object is sent again on the retry.
                if (CheckRefresh(webEx.Response as HttpWebResponse))
                {
                    return RestClient.Execute<String>(RestRequestType.POST, url, CurrentAuthorization, transmitObject);
                }
                throw;
            }
        }

        public String Put(string url, object transmitObject)
        {
            try
            {
                return RestClient.Execute<String>(RestRequestType.PUT, url, CurrentAuthorization, transmitObject);
            }
            catch (WebException webEx)
            {
                if (CheckRefresh(webEx.Response as HttpWebResponse))
                {
                    return RestClient.Execute<String>(RestRequestType.PUT, url, CurrentAuthorization, transmitObject);
                }
                throw;
            }
        }
        #endregion

        #region Authentication
        /// <summary>
        /// Returns true only when a retry is worth making; any non-401 HTTP error or a
        /// response-less failure returns false and keeps the session.
        /// </summary>
        private bool CheckRefresh(HttpWebResponse httpWebResponse)
        {
            if (httpWebResponse != null)
            {
                if (httpWebResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    try
                    {
                        // The whole current authorization is posted as the body with no
                        // authorization header, so the server reads the refresh token from the
                        // body.
                        var refreshTokenAddress = GetEndpointAddress(currentServer, SparkEndPointType.Security) + "/RefreshToken";
                        CurrentAuthorization = RestClient.Execute<AuthorizationDTO>(RestRequestType.POST, refreshTokenAddress, null, CurrentAuthorization);
                    }
                    catch (WebException webEx)
                    {
                        var resp = webEx.Response as HttpWebResponse;
                        // Only a 401 from the refresh ends the session. Any other refresh failure
                        // is swallowed, and the method still returns true, so the request is
                        // retried with the unchanged token.
                        if (resp != null && resp.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            CurrentAuthorization = null;
                            LogoutComplete(webEx);
                            return false;
                        }
                    }
                    // Reached after a successful refresh or a non-401 refresh failure.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public AuthorizationDTO LoginWithRefreshToken(string baseAddress, AuthorizationDTO authDTO, LogoutCompleteEvent logoutEvent = null)
        {
            // Without a refresh token there is nothing to exchange, so this is rejected before any
            // request.
            if (string.IsNullOrEmpty(authDTO.Refresh))
            {
                throw new ArgumentNullException(nameof(authDTO));
            }

            var refreshTokenAddress = GetEndpointAddress(baseAddress, SparkEndPointType.Security) + "/RefreshToken";
            try
            {
                // The given DTO is stored first so that, if the refresh request throws, the
                // finally block still parses its refresh token.
                CurrentAuthorization = authDTO;
                CurrentAuthorization = RestClient.Execute<AuthorizationDTO>(RestRequestType.POST, refreshTokenAddress, null, authDTO);
            }
            finally
            {
                TokenValidationInfo info;
                if (SecurityUtilities.ParseToken(CurrentAuthorization.Refresh, out info))
                {
                    SetAuthorizedFeatures(info.Features);
                    LicenseExpiresDate = info.LicenseExpires;
                }
                else
                {
                    // Bad token, get out of here before someone does something bad!
                    throw new InvalidOperationException();
                }
            }

            currentServer = baseAddress;
            logoutCompleteEvent = logoutEvent;

            return CurrentAuthorization;
        }

        public bool IsRefreshTokenStillValid(AuthorizationDTO authDTO)
        {
            // A null or empty refresh token is reported invalid without parsing.
            if (string.IsNullOrEmpty(authDTO.Refresh))
                return false;

            return SecurityUtilities.IsRefreshTokenStillValid(authDTO.Refresh);
        }

        private void SetAuthorizedFeatures(string featuresCsv)
        {
            if (featuresCsv != null)
            {
                // "a, b ,c" becomes [a, b, c]. An empty string gives one empty entry, and null
                // keeps the previous list.
                authorizedFeatures = featuresCsv.Split(',').Select((sValue) => { return sValue.Trim(); }).ToList();
            }
        }

        public bool IsAuthorizedForFeature(string feature)
        {
            // List.Contains uses ordinal string equality, so feature names must match exactly,
            // case included.
            return authorizedFeatures != null && authorizedFeatures.Contains(feature);
        }

        public bool IsWriteAuthorized(AdminLevelAccess accessPage)
        {
            // The bitmap stays 0 if the token does not parse, which denies every write.
            int roleAccessBitmap = 0;

            // Bit 0 - Reserved or misc
            // Bit 1 - Unassigned
            // Bit 2 - Channels & Releases Add & Edit
            // Bit 3 - Device Release & Release Mapping Add & Edit
            // Bit 4 - Account Management Add & Edit
            TokenValidationInfo info;
            if (SecurityUtilities.ParseToken(CurrentAuthorization.Refresh, out info))
            {
                roleAccessBitmap = info.AuthorizedRole;
            }

            // The enum's numeric value is the bit index: value 3 with role 8 (binary 01000) gives
            // 8 >> 3 = 1, so true. Shift binds tighter than &, so the mask applies to the shifted
            // value.
            return ((roleAccessBitmap >> (Convert.ToInt16(accessPage) ) & 0x01) == 0x01);
        }
        #endregion
    }
}
