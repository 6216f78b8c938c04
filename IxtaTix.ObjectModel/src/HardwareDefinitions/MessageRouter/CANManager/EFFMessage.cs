using System;
using System.Runtime.InteropServices;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
{
    /// <summary>
    /// One extended-format (29-bit ID) CAN frame. The layout matches the driver's EFFMessage
    /// (ecommlib.dll), which takes it by reference: do not reorder or retype the fields.
    /// </summary>
    [CLSCompliant(false)]
    [StructLayout(LayoutKind.Sequential)]
    public struct EFFMessage
    {
        public uint ID;
        public byte data1;
        public byte data2;
        public byte data3;
        public byte data4;
        public byte data5;
        public byte data6;
        public byte data7;
        public byte data8;
        public byte options;
        public byte DataLength;
        public uint TimeStamp;
    }

    /// <summary>
    /// One standard-format (11-bit ID, split in IDH/IDL) CAN frame, laid out as the driver's
    /// SFFMessage.
    /// </summary>
    [CLSCompliant(false)]
    [StructLayout(LayoutKind.Sequential)]
    public struct SFFMessage
    {
        public byte IDH;
        public byte IDL;
        public byte data1;
        public byte data2;
        public byte data3;
        public byte data4;
        public byte data5;
        public byte data6;
        public byte data7;
        public byte data8;
        public byte options;
        public byte DataLength;
        public uint TimeStamp;
    }
}
