/*
 * Declares two structs for device information and error messages. Sequential layout keeps their
 * fields in declaration order, so reordering or retyping a field changes the struct's memory
 * layout.
 */
using System;
using System.Runtime.InteropServices;

namespace IxtaTix.ObjectModel.Framework.Utility.ECOM
{
    [CLSCompliant(false)]
    [StructLayout(LayoutKind.Sequential)]
    public struct DeviceInfo
    {
        public UInt32 SerialNumber;
        public byte CANOpen;
        public byte SEROpen;
        public byte _reserved;
        public byte SyncCANTx;
        public uint DeviceHandle;
        public uint reserved1;
        public uint reserved2;
        public UInt16 reserved3;
    }
    [CLSCompliant(false)]
    [StructLayout(LayoutKind.Sequential)]
    public struct ErrorMessage
    {
        public uint ErrorFIFOSize;
        public byte ErrorCode;
        public byte ErrorData;
        /// <summary>
        /// With default packing, ErrorFIFOSize and the two bytes fill 6 bytes, so 2 padding bytes
        /// come before Timestamp, which sits at offset 8.
        /// </summary>
        public double Timestamp;
        public byte reserved1;
        public byte reserved2;
    }
 }
