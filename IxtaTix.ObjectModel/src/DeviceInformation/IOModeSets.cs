/*
 * Three IO mode sets valued 0 to 2 in declaration order.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public enum IOModeSets
    {
        PV780Modes,
        ScallyModes,
        FuriousModes,
    }
}
