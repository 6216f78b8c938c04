using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using Newtonsoft.Json.Linq;

namespace LanbeTro.Core.Security
{
    /// <summary>
    /// Token, hash and device-signature helpers.
    /// Spark tokens are JWTs (header.payload.signature, base64url, HS256) whose payload carries:
    /// "unique_name" (Name), "nameid" (NameIdentifier, a Guid), "role" (SecurityGroopType name),
    /// "aud", "iss", "exp" (Unix seconds), "AuthorizedRole" (role bitmap), "LicenseExpires"
    /// (ISO date), "TokenType" ("AccessToken"/"RefreshToken") and "Features" (CSV).
    /// </summary>
    public static class SecurityUtilities
    {
        #region Tokens
        /// <summary>
        /// Reads the claims of a token without checking its signature; false when it is not a
        /// readable token.
        /// </summary>
        public static bool ParseToken(string token, out TokenValidationInfo info)
        {
            info = null;
            var payload = ReadPayload(token);
            if (payload == null)
                return false;

            info = new TokenValidationInfo();
            FillInfo(payload, info);
            return true;
        }

        public static TokenValidationResults ValidateToken(string token, string issuer, string audience, string secret, SecurityGroopType role, TokenType type)
        {
            var results = new TokenValidationResults();
            var payload = ReadPayload(token);
            if (payload == null)
            {
                results.TokenResult = TokenResult.TokenInvalidFormat;
                return results;
            }
            FillInfo(payload, results);

            var parts = token.Split('.');
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret ?? string.Empty)))
            {
                var expected = Base64UrlEncode(hmac.ComputeHash(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1])));
                if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(parts[2])))
                {
                    results.TokenResult = TokenResult.SignatureValidationFailed;
                    return results;
                }
            }

            if (GetExpiry(payload) <= DateTime.UtcNow)
                results.TokenResult = TokenResult.TokenInvalidTimeout;
            else if (results.SecurityGroup != role)
                results.TokenResult = TokenResult.TokenInvalidRole;
            else if ((string)payload["iss"] != issuer || results.Audience != audience || results.TokenType != type)
                results.TokenResult = TokenResult.TokenValidationFailed;
            else
                results.TokenResult = TokenResult.ValidationSuccessful;

            return results;
        }

        public static bool IsRefreshTokenStillValid(string refreshToken)
        {
            var payload = ReadPayload(refreshToken);
            return payload != null && GetExpiry(payload) > DateTime.UtcNow;
        }

        private static JObject ReadPayload(string token)
        {
            var parts = token?.Split('.');
            if (parts == null || parts.Length != 3)
                return null;
            try
            {
                return JObject.Parse(Encoding.UTF8.GetString(Base64UrlDecode(parts[1])));
            }
            catch (Exception ex) when (ex is FormatException || ex is Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }

        private static void FillInfo(JObject payload, TokenValidationInfo info)
        {
            info.Name = (string)payload["unique_name"];
            Guid.TryParse((string)payload["nameid"], out var nameId);
            info.NameIdentifier = nameId;
            if (Enum.TryParse<SecurityGroopType>((string)payload["role"], out var group))
                info.SecurityGroup = group;
            info.Audience = (string)payload["aud"];
            info.AuthorizedRole = (int?)payload["AuthorizedRole"] ?? 0;
            info.LicenseExpires = (DateTime?)payload["LicenseExpires"] ?? DateTime.MinValue;
            if (Enum.TryParse<TokenType>((string)payload["TokenType"], out var tokenType))
                info.TokenType = tokenType;
            info.Features = (string)payload["Features"] ?? string.Empty;
        }

        private static DateTime GetExpiry(JObject payload)
        {
            var exp = (long?)payload["exp"];
            return exp.HasValue ? DateTimeOffset.FromUnixTimeSeconds(exp.Value).UtcDateTime : DateTime.MinValue;
        }

        private static byte[] Base64UrlDecode(string text)
        {
            text = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
        }

        private static string Base64UrlEncode(byte[] data)
        {
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
        #endregion

        #region MD5
        public static string ComputeMD5Hex(Stream stream, bool closeStream)
        {
            try
            {
                using (var md5 = MD5.Create())
                {
                    return Convert.ToHexString(md5.ComputeHash(stream)).ToLowerInvariant();
                }
            }
            finally
            {
                if (closeStream)
                    stream.Dispose();
            }
        }

        /// <summary>
        /// True when the MD5 of the rest of the stream equals the hex text (any letter case).
        /// </summary>
        public static bool VerifyMD5Hex(Stream stream, string md5Hex)
        {
            return string.Equals(ComputeMD5Hex(stream, false), md5Hex?.Trim(), StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Device Signature
        /// <summary>
        /// The identification a device logs in with: its id and the current UTC time in ticks,
        /// "{deviceId}:{ticks}", so each signature is fresh.
        /// </summary>
        public static string GenerateFingerPrint(Guid deviceId)
        {
            return $"{deviceId}:{DateTime.UtcNow.Ticks}";
        }

        /// <summary>
        /// Signs the fingerprint (UTF-8, SHA-256, PKCS#1) with the device's private RSA key, given
        /// as XML or PEM; returns the signature in base64.
        /// </summary>
        public static string GetDeviceSignature(string fingerPrint, string privateKey)
        {
            using (var rsa = RSA.Create())
            {
                if (privateKey.TrimStart().StartsWith("<"))
                    rsa.FromXmlString(privateKey);
                else
                    rsa.ImportFromPem(privateKey);

                return Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(fingerPrint), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
        }
        #endregion
    }
}
