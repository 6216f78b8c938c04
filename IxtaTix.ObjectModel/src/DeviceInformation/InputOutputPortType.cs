/*
 * Each port kind takes its own bit, from 1 << 0 to 1 << 17, with Unspecified as 0, so kinds can be
 * ORed together; for example, AnalogIn | DigitalIn is 3.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public enum InputOutputPortType
    {
        Unspecified         = 0,
        AnalogIn            = 1 << 0, // 1
        DigitalIn           = 1 << 1, // 2
        FrequencyIn         = 1 << 2, // 4
        BatteryIn           = 1 << 3, // 8

        /// <summary>
        /// Output kinds begin at bit 4, after the four input bits 0 to 3.
        /// </summary>
        AnalogOut           = 1 << 4, // 16
        DigitalOut          = 1 << 5, // 32
        FrequencyOut        = 1 << 6, // 64

        /// <summary>
        /// From bit 7 onward inputs and outputs are mixed, up to HighSideOutput at bit 17.
        /// </summary>
        ThermocoupleIn      = 1 << 7, // 128
        RateIn              = 1 << 8, // 256
        PotentiometerIn     = 1 << 9, // 512
        PIDAnalogOut        = 1 << 10, // 1024
        LCPResistive        = 1 << 11, // 2048
        TachometerOut       = 1 << 12, // 4096
        ResistiveOut        = 1 << 13, // 8192
        Relay               = 1 << 14, // 16384
        InputOutputMapping  = 1 << 15, // 32768
        PWMOutput           = 1 << 16, // 65536
        HighSideOutput      = 1 << 17, // 131072
    }
}
