using System;
using System.Runtime.InteropServices;
using System.Text;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager;

namespace IxtaTix.ObjectModel.Framework.Utility.ECOM
{
    /// <summary>
    /// Calls into the ECOM CAN adapter driver ecommlib.dll (the same entry points as the client's
    /// NativeMethods), with pointer-sized handles. Most calls return a driver status byte, where
    /// <see cref="ECOMError.ECOM_ERR_NONE"/> is success.
    /// </summary>
    [CLSCompliant(false)]
    public static class ECOMLibrary
    {
        const string Driver = "ecommlib.dll";

        [DllImport(Driver, EntryPoint = "CANOpen")]
        public static extern UIntPtr CANOpen(uint serialNumber, byte baudRate, ref byte errorCode);

        [DllImport(Driver, EntryPoint = "CANTransmitMessageEx")]
        public static extern byte CANTransmitMessageEx(UIntPtr deviceHandle, ref EFFMessage message);

        [DllImport(Driver, EntryPoint = "CANTransmitMessage")]
        public static extern byte CANTransmitMessage(UIntPtr deviceHandle, ref SFFMessage message);

        [DllImport(Driver, EntryPoint = "CANReceiveMessageEx")]
        public static extern byte CANReceiveMessageEx(UIntPtr deviceHandle, ref EFFMessage message);

        [DllImport(Driver, EntryPoint = "CANReceiveMessage")]
        public static extern byte CANReceiveMessage(UIntPtr deviceHandle, ref SFFMessage message);

        [DllImport(Driver, EntryPoint = "GetErrorMessage")]
        public static extern byte GetErrorMessage(UIntPtr deviceHandle, ref ErrorMessage message);

        [DllImport(Driver, EntryPoint = "CloseDevice")]
        public static extern byte CloseDevice(UIntPtr deviceHandle);

        [DllImport(Driver, EntryPoint = "CANSetupDevice")]
        public static extern byte CANSetupDevice(UIntPtr deviceHandle, byte setupCommand, byte setupProperty);

        /// <summary>
        /// The caller sizes the StringBuilder and passes that same capacity as bufferSize.
        /// </summary>
        [DllImport(Driver, BestFitMapping = false, CharSet = CharSet.Ansi, ThrowOnUnmappableChar = true, EntryPoint = "GetFriendlyErrorMessage")]
        public static extern void GetFriendlyErrorMessage(byte errorCode, StringBuilder buffer, int bufferSize);

        [DllImport(Driver, EntryPoint = "StartDeviceSearch")]
        public static extern UIntPtr StartDeviceSearch(byte flag);

        [DllImport(Driver, EntryPoint = "CloseDeviceSearch")]
        public static extern byte CloseDeviceSearch(UIntPtr searchHandle);

        [DllImport(Driver, EntryPoint = "FindNextDevice")]
        public static extern byte FindNextDevice(UIntPtr searchHandle, ref DeviceInfo deviceInfo);

        [DllImport(Driver, EntryPoint = "GetDeviceInfo")]
        public static extern byte GetDeviceInfo(UIntPtr deviceHandle, ref DeviceInfo deviceInfo);
    }

    /// <summary>
    /// Driver status codes.
    /// </summary>
    public enum ECOMError : byte
    {
        ECOM_ERR_NONE = 0,
    }

    /// <summary>
    /// Bit rate codes CANOpen takes; they are not in speed order.
    /// </summary>
    public enum BaudRate : byte
    {
        BR_250K = 0,
        BR_500K = 1,
        BR_1M = 2,
        BR_125K = 3,
    }
}
