/*
 * Phone subcategories with explicit contiguous values from 0 to 5, each carrying a Description
 * label for display; Uncategorized is 0 and therefore the default.
 */
using System.ComponentModel;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum PhoneMinorDeviceClass
    {
        [Description("Uncategorized")]
        Uncategorized = 0,
        [Description("Cellular Phone")]
        Cellular = 1,
        [Description("Cordless Phone")]
        Cordless = 2,
        [Description("Smartphone")]
        Smartphone = 3,
        [Description("Wired Modem or Voice Gateway")]
        WiredModemOrVoiceGateway = 4,
        [Description("Common ISDN Access")]
        CommonIsdnAccess = 5
    }
}
