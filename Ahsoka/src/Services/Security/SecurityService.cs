/*
 * Hosts the security service that hands out client tokens, and the client that asks for them. The
 * service decrypts its SecurityConfiguration from an installer file, using the device id as key,
 * and registers one AppKeyTokenSource as TokenSource.Default. On RequestToken it issues a token,
 * then either broadcasts AuthorizationComplete at once or broadcasts ChallengeReceived so another
 * party can accept. CompleteChallenge checks an RSA signature of the caller's client id against
 * the device signing key before unlocking the token through EnableToken. The client sends both
 * requests, records pending request ids, and blocks in WaitForToken on an AutoResetEvent until an
 * AuthorizationComplete notification arrives.
 */
namespace Ahsoka.Services.Security
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    using Ahsoka.ServiceFramework;
    using Ahsoka.Services.Iot;
    using Ahsoka.System;
    using Hardware = Ahsoka.System.Hardware;
    using static Ahsoka.Services.Security.SecurityMessageTypes;

    /// <summary>
    /// Token Source 
    /// </summary>
    public static class TokenSource
    {
        /// <summary>
        /// The default token source, one time assignment
        /// </summary>
        public static ITokenSource? Default { get; private set; }

        /// <summary>
        /// One time assignment, inside the security server
        /// </summary>
        /// <param name="tokenSource">new soucre</param>
        /// <exception cref="ArgumentException">on multiple assignments of multiple types</exception>
        internal static void RegisterTokenSource(ITokenSource tokenSource)
        {
            // Only a non-null source is refused once one is set; passing null never throws and
            // clears Default.
            if(tokenSource != null && Default != null)
            {
                throw new ArgumentException("Token Source can not be reset");
            }

            Default = tokenSource;
        }
    }

    /// <summary>
    /// This Service provides a non-critical method for generating tokens only on devices with a known secret file shipped with the device
    /// </summary>
    [AhsokaService(Name)]
    public class SecurityService : AhsokaServiceBase<Ids>
    {
        /// <summary>
        /// Used by the service attribute, by the configuration lookup in both constructors, and by
        /// the client to reach this service.
        /// </summary>
        public const string Name = "SecurityService";

        private SecurityConfiguration configuration;

        public SecurityService()
            : this(ConfigurationLoader.GetServiceConfig(Name))
        {
        }

        public SecurityService(ServiceConfiguration config)
            : base(config, new SecurityServiceMessages())
        {
            var configFile = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(Hardware.InstallerPaths.ServiceSecurityFile, true);
            if (global::System.IO.File.Exists(configFile))
            {
                // Decryption uses this device's id as the key, and the plaintext is read as UTF-8
                // JSON of SecurityConfiguration.
                var memoryStream = Utility.AesEncryption.DecryptFile(configFile, SystemInfo.HardwareInfo.FactoryInfo.DeviceId);
                configuration = Utility.JsonUtility.Deserialize<SecurityConfiguration>(global::System.Text.Encoding.UTF8.GetString(memoryStream.ToArray()));
            }

            // Every constructor call registers, so constructing a second SecurityService in one
            // process throws ArgumentException from RegisterTokenSource.
            TokenSource.RegisterTokenSource(new AppKeyTokenSource(configuration));
        }

        /// <summary>
        /// Dispatches on transport id and ignores any id without a case; the payload is cast with
        /// as, so a payload of the wrong type reaches the handler as null.
        /// </summary>
        protected override void OnHandleServiceRequest(AhsokaServiceRequest request)
        {
            switch (request.TransportId)
            {
                case Ids.RequestToken:
                    HandleCreateToken(request, request.Message as TokenRequestInfo);
                    break;
                case Ids.CompleteChallenge:
                    HandleCompleteChallenge(request, request.Message as ChallengeCompleteInfo);
                    break;
            }            
        }

        /// <summary>
        /// Returns true only when the signature is non-empty, the device has a signing key, and RSA
        /// verification of clientId with a 2048-bit key succeeds; a verification exception is
        /// logged and counts as false.
        /// </summary>
        protected bool ValidateLocalSecret(byte[] clientIdSigned, byte[] clientId)
        {
            if (clientIdSigned == null || clientIdSigned.Length == 0)
            {
                return false;
            }

            var myPublicKey = Ahsoka.System.SystemInfo.HardwareInfo.GetDeviceSigningKey(false);
            if (!string.IsNullOrEmpty(myPublicKey))
            {
                try
                {
                    return Utility.RSAEncryption.VerifyDataSignature(clientIdSigned, clientId, myPublicKey, 2048);
                }
                catch
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Error Decoding Signature");
                }
            }

            return false;
        }

        /// <summary>
        /// Responds to client based on challenge configuration and device secrets
        /// </summary>
        private void HandleCreateToken(AhsokaServiceRequest request, TokenRequestInfo? tokenRequestInfo)
        {
            // requestId is produced even when the API key is rejected and result is null, so the
            // caller always gets an id to wait on.
            var result = TokenSource.Default.RequestTokens(tokenRequestInfo!, configuration.ApplicationId, out var requestId);
            var response = new TokenRequestResponse() { RequestId = requestId };

            // The direct reply carries only the request id; the token itself travels later in a
            // notification.
            SendResponse(request, response);

            // With NotRequired the result, null for a rejected key, is broadcast at once; any
            // other option broadcasts a challenge carrying the client's code and description, even
            // when the token was issued unlocked.
            if (configuration.RequireChallenge == ChallengeOptions.NotRequired)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "HandleCreateToken - Not Required");
                SendNotification(Ids.AuthorizationComplete, result);
            }
            else
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "HandleCreateToken - Required");
                SendNotification(Ids.ChallengeReceived, new ChallengeRequestInfo() { RequestId = requestId, ClientCode = tokenRequestInfo.ClientCode, ClientDescription = tokenRequestInfo.ClientDescription });
            }
        }

        /// <summary>
        /// Receives completion notification back from client regarding confirmation 
        /// </summary>
        private void HandleCompleteChallenge(AhsokaServiceRequest messageHeader, ChallengeCompleteInfo? challengeCompleteInfo)
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "HandleCompleteChallenge");
            // Starting value, holding only the request id; this is what goes back when the request
            // is declined.
            var result = new Token() { RequestId = challengeCompleteInfo.RequestId };

            if (challengeCompleteInfo.AcceptRequest)
            {
                // The client id comes from the message header rather than the payload, so the
                // signature must match the connection that sent this reply.
                var validSecret = ValidateLocalSecret(challengeCompleteInfo.ClientIdSigned, messageHeader.Header.ClientId);
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Validated Client Secret for Local Security Client with result {validSecret}");

                if (validSecret)
                {
                    // EnableToken also compares the client code with the one given at request
                    // time; a mismatch yields a token without ClientToken.
                    result = TokenSource.Default.EnableToken(challengeCompleteInfo.RequestId, challengeCompleteInfo.ClientCode);
                }
                else
                {
                    result = new Token() { RequestId = challengeCompleteInfo.RequestId, TokenIsValid = false };
                }
            }

            // The outcome goes both to the replying client and, as a notification, to any client
            // waiting in WaitForToken.
            SendResponse(messageHeader, result);
            SendNotification(Ids.AuthorizationComplete, result);
        }
    }

    /// <summary>
    /// SecurityServiceClient
    /// </summary>
    public class SecurityServiceClient : AhsokaClientBase<SecurityMessageTypes.Ids>
    {
        /// <summary>
        /// Starts unsignalled; each AuthorizationComplete notification releases one waiter in
        /// WaitForToken.
        /// </summary>
        private global::System.Threading.AutoResetEvent waitForChallengeAccept = new global::System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Pending request ids mapped to their received token, null until the notification arrives;
        /// also serves as the lock object.
        /// </summary>
        private Dictionary<Guid, Token?> requests = new Dictionary<Guid, Token?>();

        public SecurityServiceClient()
            : this(ConfigurationLoader.GetServiceConfig(SecurityService.Name))
        {
        }

        /// <summary>
        /// Default service message constructor, loads up service explicitly
        /// </summary>
        /// <param name="config">Configuration instance that defines endpoint</param>
        public SecurityServiceClient(ServiceConfiguration config) :
                base(config, new SecurityServiceMessages(), true)
        {
        }

        /// <inheritdoc/>
        protected override IAhsokaServiceEndPoint OnCreateDefaultService()
        {
            return new SecurityService(ServiceConfig);
        }

        /// <summary>
        /// The lock is held across the send, so a notification handled on another thread waits and
        /// its token replaces the null placeholder rather than being overwritten by it.
        /// </summary>
        public TokenRequestResponse RequestToken(TokenRequestInfo tokenRequest, bool usingWaitMethod = true)
        {
            lock (requests)
            {
                var request = SendMessageWithResponse<TokenRequestResponse>(SecurityMessageTypes.Ids.RequestToken, tokenRequest, int.MaxValue);

                if (usingWaitMethod)
                {
                    // Registers the placeholder WaitForToken looks up; OnReceiveNotification
                    // stores tokens for any request id whether or not one was registered.
                    requests[AhsokaSocketExtensions.ToGuid(request.RequestId)] = null;
                }

                return request;
            }
        }

        public Token CompleteChallenge(ChallengeCompleteInfo completeInfo)
        {
            return SendMessageWithResponse<Token>(SecurityMessageTypes.Ids.CompleteChallenge, completeInfo, int.MaxValue);
        }

        /// <inheritdoc/>
        protected override void OnReceiveNotification(AhsokaNotificationArgs args)
        {
            if (args.TransportId == SecurityMessageTypes.Ids.AuthorizationComplete)
            {
                // Only Token payloads are handled; the event is set even when RequestId is null,
                // though nothing is stored then.
                if (args.NotificationObject is Token token)
                {
                    lock (requests)
                    {
                        if (token.RequestId != null)
                        {
                            requests[AhsokaSocketExtensions.ToGuid(token.RequestId)] = token;
                        }
                    }

                    waitForChallengeAccept.Set();
                    // Marks the notification as consumed here, so it is not raised to other
                    // listeners.
                    args.ShouldRaiseEvent = false;
                }
            }
        }

        /// <summary>
        /// Blocks with no timeout until an AuthorizationComplete signal, then takes and removes the
        /// entry for requestId. The signal is shared by all requests, so the value read is whatever
        /// is stored for this id at that moment, null if only the placeholder is present. The
        /// indexer throws KeyNotFoundException if no entry exists for the id.
        /// </summary>
        public Token WaitForToken(byte[] requestId)
        {
            Token? waitforTokenNotification = null;
            var requestGuid = AhsokaSocketExtensions.ToGuid(requestId);

            waitForChallengeAccept.WaitOne();
            lock (requests)
            {
                waitforTokenNotification = requests[requestGuid];
                requests.Remove(requestGuid);
            }
            
            return waitforTokenNotification;
        }

        /// <summary>
        /// Returns a signed client secret object
        /// </summary>
        public byte[] GetLocalSecret()
        {
            // Decrypts the factory signing key file with the device id, then signs this client's
            // own id with it (RSA, 2048) for the service to check in ValidateLocalSecret; returns
            // null when the file is absent or any step throws.
            var secretPath = Ahsoka.System.SystemInfo.HardwareInfo.TargetPathInfo.GetFactoryPath(Hardware.FactoryPaths.HardwareDeviceSigningKeyPEMFile);

            if (global::System.IO.File.Exists(secretPath))
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Generating Client Secret for Local Security Client");

                try
                {
                    var memoryStream = Utility.AesEncryption.DecryptFile(secretPath, SystemInfo.HardwareInfo.FactoryInfo.DeviceId);
                    var secret = global::System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
                    return Utility.RSAEncryption.GetSignatureWithKey(((IAhsokaClientEndPoint)this).GetClientId(), secret, 2048);
                }
                catch
                {
                }
            }

            return null;
        }
    }
}
