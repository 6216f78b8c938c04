/*
 * Flags enumeration that gives each of the 16 buttons one bit in the low 16 bits, so Button1 |
 * Button16 is 0x0001 | 0x8000 = 0x8001; None is 0.
 */
using System;

namespace IxtaTix.ObjectModel.Applications
{
    [Flags]
    public enum MultiButtonKey
    {
        None = 0x0000,
        Button1 = 0x0001,
        Button2 = 0x0002,
        Button3 = 0x0004,
        Button4 = 0x0008,
        Button5 = 0x0010,
        Button6 = 0x0020,
        Button7 = 0x0040,
        Button8 = 0x0080,
        Button9 = 0x0100,
        Button10 = 0x0200,
        Button11 = 0x0400,
        Button12 = 0x0800,
        Button13 = 0x1000,
        Button14 = 0x2000,
        Button15 = 0x4000,
        Button16 = 0x8000
    }
}
