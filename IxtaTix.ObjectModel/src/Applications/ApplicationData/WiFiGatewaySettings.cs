/*
 * Flags for gateway settings; setting both gives BroadcastSSID | DHCPEnabled = 3.
 */
using System;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    [Flags]
    public enum WiFiGatewaySettings
    {
        BroadcastSSID               = (1 << 0),
        DHCPEnabled                 = (1 << 1)
    }
}
