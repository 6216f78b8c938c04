/*
 * Outcomes returned by SecurityUtilities.ValidateToken, as checked in SetToken, and the kind of
 * token that a validation expects.
 */
namespace LanbeTro.Core.DataTransferObjects
{
    public enum TokenResult
    {
        ValidationSuccessful,
        TokenInvalidTimeout,
        TokenInvalidRole,
        TokenValidationFailed,
        TokenInvalidFormat,
        SignatureValidationFailed
    }

    public enum TokenType
    {
        Invalid,
        AccessToken,
        RefreshToken
    }
}
