/*
 * Declares a token source that makes API keys per app id, requests tokens while returning a
 * request id, enables tokens by client code, and checks client tokens.
 */
using System.Security.Cryptography;

namespace Ahsoka.Services.Security
{
    public interface ITokenSource
    {
        string CreateApiKey(byte[] appId);
        Token RequestTokens(TokenRequestInfo tokenRequest, byte[] appId, out byte[] requestId);
        Token EnableToken(byte[] requestId, string clientCode);
        bool IsTokenValid(byte[] clientToken, byte[] clientId);
    }
}
