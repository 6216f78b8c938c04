/*
 * NONE is 255 and WPA2 is 2, so the default 0 has no member.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum WifiSecurityType
    {
        NONE = 255,
        WPA2 = 0x02
    }
}
