/*
 * Either Disabled (0) or five-band EQ (1); only the five-band member has a display label.
 */
using System.ComponentModel;

using IxtaTix.ObjectModel.DeviceInformation;

namespace IxtaTix.ObjectModel.Applications
{
    public enum EQMode
    {
        Disabled,
        [Description("5 EQ Bands")]
        FiveEQBands
    }
}
