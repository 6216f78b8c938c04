/*
 * Flags enumeration giving each profile its own bit, from 1 << 0 to 1 << 17, so a set of profiles
 * fits in one int; for example, Spp | Hfp = 1 + 4 = 5.
 */
using System;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    [Flags]
    public enum BluetoothProfileName
    {
        Spp = 1 << 0,
        HfpAg = 1 << 1,
        Hfp = 1 << 2,
        Opp = 1 << 3,
        A2dpSink = 1 << 4,
        A2dpSource = 1 << 5,
        AvrcpSource = 1 << 6,
        AvrcpTarget = 1 << 7,
        Hid = 1 << 8,
        HspAg = 1 << 9,
        Hsp = 1 << 10,
        HdpSink = 1 << 11,
        HdpSource = 1 << 12,
        Pbap = 1 << 13,
        Bgio = 1 << 14,
        Ota = 1 << 15,
        Map = 1 << 16,
        IAp = 1 << 17
    }
}
