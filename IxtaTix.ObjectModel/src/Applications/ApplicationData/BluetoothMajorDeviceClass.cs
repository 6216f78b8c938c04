/*
 * Gives two major device class codes with explicit hexadecimal values and display labels; no
 * member has value 0.
 */
using System.ComponentModel;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum BluetoothMajorDeviceClass
    {
        [Description("Phone")]
        Phone = 0x02,
        [Description("Audio/Video")]
        AudioVideo = 0x04
    }
}
