/*
 * Address kinds are valued 0 and 1; the mapping directions are Read at 1 and Write at 2, so 0 has
 * no direction member.
 */
using System;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public enum DMAddressType
    {
        Memory,
        Spatial,
    }

    public enum DMMappingDirection
    {
        Read = 0x01,
        Write = 0x02
    }
}
