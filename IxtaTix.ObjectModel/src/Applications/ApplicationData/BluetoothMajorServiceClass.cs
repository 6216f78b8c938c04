/*
 * Flags enumeration of service class bits that can be combined with bitwise OR, each carrying a
 * Description label for display.
 */
using System;
using System.ComponentModel;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    [Flags]
    public enum BluetoothMajorServiceClass
    {
        [Description("Limited Discoverable Mode")]
        LimitedDiscoverableMode = 1 << 0,
        /// <summary>
        /// Bits 1 and 2 have no member, so a combined value containing them prints as a plain
        /// number instead of member names.
        /// </summary>
        [Description("Positioning")]
        Positioning             = 1 << 3,
        [Description("Networking")]
        Networking              = 1 << 4,
        [Description("Rendering")]
        Rendering               = 1 << 5,
        [Description("Capturing")]
        Capturing               = 1 << 6,
        [Description("Object Transfer")]
        ObjectTransfer          = 1 << 7,
        /// <summary>
        /// For example, Audio | Telephony combines to 256 + 512 = 768.
        /// </summary>
        [Description("Audio")]
        Audio                   = 1 << 8,
        [Description("Telephony")]
        Telephony               = 1 << 9,
        [Description("Information")]
        Information             = 1 << 10
    }
}
