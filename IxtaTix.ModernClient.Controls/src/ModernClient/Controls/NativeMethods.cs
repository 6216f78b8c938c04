/*
 * Declares P/Invoke entry points into a native CAN interface DLL for opening and closing a device,
 * sending and receiving standard and extended frames through CANManager's message structs, reading
 * errors, configuring the device and enumerating devices. Each managed name adds a 32 suffix to
 * its native EntryPoint. Device and search handles are plain uint values returned by the open and
 * search calls and passed back into the others.
 */
using System.Runtime.InteropServices;
using System.Text;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;

namespace IxtaTix.ModernClient.Controls
{
    class NativeMethods
    {
        [DllImport("ecommlib.dll", EntryPoint = "CANOpen")]
        internal static extern uint CANOpen32(uint serial, byte baud, ref byte error);

        [DllImport("ecommlib.dll", EntryPoint = "CANTransmitMessageEx")]
        internal static extern byte CANTransmitMessageEx32(uint deviceHandle, ref CANManager.EFFMessage message);

        [DllImport("ecommlib.dll", EntryPoint = "CANTransmitMessage")]
        internal static extern byte CANTransmitMessage32(uint deviceHandle, ref CANManager.SFFMessage message);
        
        [DllImport("ecommlib.dll", EntryPoint = "CANReceiveMessageEx")]
        internal static extern byte CANReceiveMessageEx32(uint deviceHandle, ref CANManager.EFFMessage message);

        [DllImport("ecommlib.dll", EntryPoint = "CANReceiveMessage")]
        internal static extern byte CANReceiveMessage32(uint deviceHandle, ref CANManager.SFFMessage message);

        [DllImport("ecommlib.dll", EntryPoint = "GetErrorMessage")]
        internal static extern byte GetErrorMessage32(uint deviceHandle, ref ErrorMessage message);

        [DllImport("ecommlib.dll", EntryPoint = "CloseDevice")]
        internal static extern byte CloseDevice32(uint deviceHandle);

        [DllImport("ecommlib.dll", EntryPoint = "CANSetupDevice")]
        internal static extern byte CANSetupDevice32(uint deviceHandle, byte setupCommand, byte setupProperty);

        /// <summary>
        /// The caller must supply a StringBuilder with capacity of at least bufferSize. Text is
        /// marshalled as ANSI with best-fit mapping turned off, and an unmappable character throws
        /// an exception.
        /// </summary>
        [DllImport("ecommlib.dll", BestFitMapping = false, CharSet = CharSet.Ansi, ThrowOnUnmappableChar = true, EntryPoint = "GetFriendlyErrorMessage")]
        internal static extern void GetFriendlyErrorMessage32(byte error, StringBuilder buffer, int bufferSize);

        [DllImport("ecommlib.dll", EntryPoint = "StartDeviceSearch")]
        internal static extern uint StartDeviceSearch32(byte flag);

        [DllImport("ecommlib.dll", EntryPoint = "CloseDeviceSearch")]
        internal static extern byte CloseDeviceSearch32(uint searchHandle);

        /// <summary>
        /// Takes the handle returned by StartDeviceSearch32 and fills deviceInfo in place.
        /// CloseDeviceSearch32 takes the same handle.
        /// </summary>
        [DllImport("ecommlib.dll", EntryPoint = "FindNextDevice")]
        internal static extern byte FindNextDevice32(uint searchHandle, ref DeviceInfo deviceInfo);

        [DllImport("ecommlib.dll", EntryPoint = "GetDeviceInfo")]
        internal static extern byte GetDeviceInfo32(uint deviceHandle, ref DeviceInfo deviceInfo);
    }
}
