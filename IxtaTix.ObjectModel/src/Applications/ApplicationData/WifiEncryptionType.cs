/*
 * Explicit codes: NONE is 255 and AES is 2, so the default 0 has no member.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum WifiEncryptionType
    {
        NONE = 255,
        AES = 0x02
    }
}
