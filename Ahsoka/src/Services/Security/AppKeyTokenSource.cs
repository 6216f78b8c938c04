/*
 * Issues random GUID tokens to callers whose API key is an ECDsa signature over the application
 * id, and tracks each issued token in memory for later checks. RequestTokens verifies the key and
 * stores a TokenInfo under a new token. That token is already unlocked unless the configuration
 * demands a display challenge. EnableToken later unlocks an entry found by its request id and
 * client code. IsTokenValid accepts a token only when it is stored, lists the caller's client id
 * and is unlocked. CreateApiKey makes such keys only where a private key is configured.
 */
namespace Ahsoka.Services.Security
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    using Ahsoka.ServiceFramework;
    using Ahsoka.Utility;

    /// <summary>
    /// Token Source that is generates UUIDs for acceptable application keys.
    /// </summary>
    internal class AppKeyTokenSource : ITokenSource
    {
        private SecurityConfiguration configuration;
        /// <summary>
        /// Keyed by the issued token; entries live only in this instance's memory and are never
        /// removed here.
        /// </summary>
        private Dictionary<Guid, TokenInfo> clientInfo = new Dictionary<Guid, TokenInfo>();

        public AppKeyTokenSource(SecurityConfiguration configuration, string? pathToDeviceInfoFile = null)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Signs appId with the configured private key and returns the signature as Base64;
        /// RequestTokens checks exactly this form against the public key, so the result serves as
        /// the API key.
        /// </summary>
        public string CreateApiKey(byte[] appId)
        {
            if (configuration.TokenPrivateKey == null)
            {
                throw new ApplicationException("Private Key is not available on target devices, " + 
                    "API Keys can only be created by the OpenPV Developer Toolkit.");
            }

            var signature = ECDsaEncryption.GetSignatureWithKey(appId, configuration.TokenPrivateKey);

            return Convert.ToBase64String(signature);
        }

        /// <summary>
        /// The out requestId is assigned before validation, so the caller gets an id even when null
        /// is returned for a rejected key.
        /// </summary>
        public Token? RequestTokens(TokenRequestInfo tokenRequest, byte[] appId, out byte[] requestId)
        {
            requestId = Guid.NewGuid().ToByteArray();
            // Convert.FromBase64String throws FormatException for text that is not Base64, so a
            // malformed key raises instead of returning null.
            var apiKey = Convert.FromBase64String(tokenRequest.ApiKey);
            var publicKey = configuration.TokenPublicKey;
            var isApiKeyValid = ECDsaEncryption.VerifyDataSignature(apiKey, appId, publicKey);
            // Under RequireDisplayChallenge the token starts locked and needs EnableToken; every
            // other option issues it unlocked.
            var tokenIsValid = configuration.RequireChallenge != ChallengeOptions.RequireDisplayChallenge;
            var token = Guid.NewGuid();

            if(isApiKeyValid)
            {
                // Each client id must be exactly 16 bytes, because new Guid(byte[]) throws for any
                // other length.
                var clientIDs = tokenRequest.ClientIds.Select(x => new Guid(x)).ToList();
                clientInfo[token] = new TokenInfo
                {
                    RequestID = new Guid(requestId),
                    ClientIDs = clientIDs,
                    Token = token,
                    ClientCode = tokenRequest.ClientCode,
                    IsUnlocked = tokenIsValid
                };

                var assignedTokenResult = new Token
                {
                    ClientToken = token.ToByteArray(),
                    TokenIsValid = tokenIsValid,
                    RequestId = requestId
                };
                return assignedTokenResult;
            }

            return null;
        }

        public Token? EnableToken(byte[] requestId, string clientCode)
        {
            // Linear scan by request id; when nothing matches, FirstOrDefault yields a default
            // pair whose Value is null.
            var tokenInfo = clientInfo.FirstOrDefault(x => x.Value.RequestID == AhsokaSocketExtensions.ToGuid(requestId)).Value;
            if (tokenInfo != null && tokenInfo.ClientCode == clientCode)
            {
                tokenInfo.IsUnlocked = true;

                return new Token()
                {
                    ClientToken = tokenInfo.Token.ToByteArray(),
                    TokenIsValid = true,
                    RequestId = requestId
                };
            }

            // On no match or a client code mismatch, only the request id is echoed, with
            // ClientToken unset and TokenIsValid false.
            return new Token()
            {
                RequestId = requestId
            };
        }

        public bool IsTokenValid(byte[] clientToken, byte[] clientId)
        {
            if (clientToken == null)
            {
                return false;
            }

            // All three must hold: the token is known, the caller's client id was among those sent
            // with the request, and the entry is unlocked.
            return clientInfo.TryGetValue(AhsokaSocketExtensions.ToGuid(clientToken), out var tokenInfo) &&
                tokenInfo.ClientIDs.Contains(AhsokaSocketExtensions.ToGuid(clientId)) &&
                tokenInfo.IsUnlocked;
        }

        private class TokenInfo
        {
            public Guid RequestID { get; set; }
            public List<Guid> ClientIDs { get; set; } = new List<Guid>();
            public Guid Token { get; set; }
            public bool IsUnlocked { get; set; }
            public string? ClientCode { get; set; }
        }
    }
}
