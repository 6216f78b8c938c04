/*
 * Flags enumeration with one bit, value 1, for connecting without SSID broadcasting.
 */
using System;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    [Flags]
    public enum ConnectionChoiceValue
    {
        ConnectWithoutSSIDBroadcasting = (1 << 0)
    }
}
