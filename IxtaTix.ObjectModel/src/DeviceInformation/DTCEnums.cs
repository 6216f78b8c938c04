/*
 * DTCLamp gives each lamp a bit two places from the next, so Protect | Stop is 1 | 16 = 17;
 * DTCLight is a plain status from 0 to 4.
 */
using System;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    [Flags]
    public enum DTCLamp
    {
        None = 0,

        Protect = 1 << 0, // 1
        Warning = 1 << 2, // 4
        Stop = 1 << 4, // 16
        Malfunction = 1 << 6 // 64
    }

    public enum DTCLight
    {
        Default = 0,
        Yellow = 1,
        Red = 2,
        Status3 = 3,
        Status4 = 4
    }
}
