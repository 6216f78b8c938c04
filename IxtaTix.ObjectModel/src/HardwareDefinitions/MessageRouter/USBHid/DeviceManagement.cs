using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.USBHid
{
    /// <summary>
    /// Finds devices by interface class and registers for device attach and removal notifications.
    /// </summary>
    internal sealed class DeviceManagement
    {
        #region Constants

        // From dbt.h
        internal const Int32 DBT_DEVICEARRIVAL = 0x8000;
        internal const Int32 DBT_DEVICEREMOVECOMPLETE = 0x8004;
        internal const Int32 DBT_DEVTYP_DEVICEINTERFACE = 5;
        internal const Int32 DBT_DEVTYP_HANDLE = 6;
        internal const Int32 DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;
        internal const Int32 DEVICE_NOTIFY_SERVICE_HANDLE = 1;
        internal const Int32 DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        // From Winuser.h
        internal const Int32 WM_DEVICECHANGE = 0x0219;
        // Used in SetupDiGetClassDevs.
        internal const Int32 DIGCF_PRESENT = 0x00000002; // Return only devices that are currently present in a system.
        internal const Int32 DIGCF_DEVICEINTERFACE = 0x00000010;

        #endregion

        #region Structures

        // Special case results when the thing that sent the WM_DEVICECHANGE
        // message is using DEV_BROADCAST_DEVICEINTERFACE to specify a namestring.
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        internal class DEV_BROADCAST_DEVICEINTERFACE
        {
            internal Int32 dbcc_size;
            internal Int32 dbcc_devicetype;
            internal Int32 dbcc_reserved;
            internal Guid dbcc_classguid;
            /// <summary>
            /// Holds only the first character of the variable-length name. Registration leaves it
            /// at 0, and it adds 2 bytes to Marshal.SizeOf.
            /// </summary>
            internal Int16 dbcc_name;
        }

        // This structure is required for the DEV_BROADCAST_DEVICEINTERFACE and DEV_BROADCAST_HANDLE structures.
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal class DEV_BROADCAST_DEVICEINTERFACE_1
        {
            /// <summary>
            /// Same header fields, then the class GUID as 16 raw bytes and the name as a fixed
            /// 255-character array. CharSet.Auto marshals these characters as Unicode on .NET 8.
            /// </summary>
            internal int dbcc_size;
            internal int dbcc_devicetype;
            internal int dbcc_reserved;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = System.Runtime.InteropServices.UnmanagedType.U1)]
            internal byte[] dbcc_classguid;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 255)]
            internal char[] dbcc_name;
        }

        // Structures needed for DEV_BROADCAST_DEVICEINTERFACE
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        internal class DEV_BROADCAST_HDR
        {
            /// <summary>
            /// The three leading fields shared by every broadcast structure. dbch_devicetype tells
            /// which full structure follows.
            /// </summary>
            internal Int32 dbch_size;
            internal Int32 dbch_devicetype;
            internal Int32 dbch_reserved;
        }

        // Structures needed for the API calls.
        internal struct SP_DEVICE_INTERFACE_DATA
        {
            /// <summary>
            /// cbSize must equal Marshal.SizeOf before enumeration. Because of the IntPtr, that is
            /// 28 bytes in a 32-bit process and 32 in a 64-bit one.
            /// </summary>
            internal Int32 cbSize;
            internal System.Guid InterfaceClassGuid;
            internal Int32 Flags;
            internal IntPtr Reserved;
        }

        #endregion

        #region DLL Access

        // API declarations.
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, Int32 Flags);

        [System.Runtime.InteropServices.DllImport("setupapi.dll", SetLastError = true)]
        internal static extern Int32 SetupDiCreateDeviceInfoList(ref System.Guid ClassGuid, Int32 hwndParent);

        [System.Runtime.InteropServices.DllImport("setupapi.dll", SetLastError = true)]
        internal static extern Int32 SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        [System.Runtime.InteropServices.DllImport("setupapi.dll", SetLastError = true)]
        internal static extern Boolean SetupDiEnumDeviceInterfaces(IntPtr DeviceInfoSet, IntPtr DeviceInfoData, ref System.Guid InterfaceClassGuid, Int32 MemberIndex, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        [System.Runtime.InteropServices.DllImport("setupapi.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern IntPtr SetupDiGetClassDevs(ref System.Guid ClassGuid, IntPtr Enumerator, IntPtr hwndParent, Int32 Flags);

        [System.Runtime.InteropServices.DllImport("setupapi.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern Boolean SetupDiGetDeviceInterfaceDetail(IntPtr DeviceInfoSet, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData, IntPtr DeviceInterfaceDetailData, Int32 DeviceInterfaceDetailDataSize, ref Int32 RequiredSize, IntPtr DeviceInfoData);

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        internal static extern System.Boolean UnregisterDeviceNotification(IntPtr Handle);

        #endregion

        // Purpose: Retrieves a list of the available HID devices.

        // Accepts: A HID device's Guid and an empty array list of strings.
        // Returns: True if at least one device found, False otherwise.
        internal Boolean FindDeviceFromGuid(System.Guid myGuid, ref string[] devicePathName)
        {
            // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/hardware/hh/hardware/setupapi_2vr9.asp

            // ***
            // API function: SetupDiGetClassDevs
            // Purpose: Retrieves a device information set for a specified class of devices.
            // Accepts: The device's GUID, a null enumerator, a null window handle, and a flag 
            // to return only those devices that are present.
            // Returns: Handle to the device information set.
            // ***

            Int32 BufferSize = new Int32();
            // devicePathName must already hold at least as many slots as there are matching
            // interfaces. Entries are written at MemberIndex and the array never grows, so a short
            // array throws IndexOutOfRangeException.
            IntPtr deviceInfoList = new IntPtr();
            Boolean foundDevice = new Boolean();
            IntPtr deviceInterfaceDetailDataPtr = IntPtr.Zero;
            Boolean lastDevice = new Boolean();
            Int32 MemberIndex = new Int32();
            SP_DEVICE_INTERFACE_DATA mydeviceInterfaceData = new SP_DEVICE_INTERFACE_DATA();

            try
            {
                // DIGCF_DEVICEINTERFACE makes myGuid an interface class GUID, and DIGCF_PRESENT
                // limits the set to devices attached now.
                deviceInfoList = SetupDiGetClassDevs(ref myGuid, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);
                foundDevice = false;
                MemberIndex = 0;

                // Prepare to call SetupDiEnumDeviceInterfaces.
                mydeviceInterfaceData.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(mydeviceInterfaceData);

                // Start looping through all the HIDs.
                do
                {
                    // ***
                    // API function: SetupDiEnumDeviceInterfaces
                    // Purpose: Retrieves a device interface and supplies information about the interface.
                    // Accepts: The device information set returned by SetupDiGetClassDevs, 
                    // an SP_DEVINFO_DATA structure that specifies a specific device, the Guid, 
                    // a value representing one member of the device information set, and 
                    // a empty SP_DEVICE_INTERFACE_DATA structure.
                    // Returns: True on success, False on failure or if there are no more devices.
                    // ***

                    // Begin with 0 and increment through the device information set until 
                    // no more devices are available.

                    lastDevice = !SetupDiEnumDeviceInterfaces(deviceInfoList, IntPtr.Zero, ref myGuid, MemberIndex, ref mydeviceInterfaceData);

                    // Find out if a device information set was retrieved.

                    if (lastDevice != true)
                    {
                        // A device is present.

                        // ***
                        // API function: SetupDiGetDeviceInterfaceDetail 
                        // Purpose: Retrieves details about a device 
                        // interface including the device path name. 
                        // Accepts: The SP_DEVICE_INTERFACE_DATA structure returned by 
                        // SetupDiEnumDeviceInterfaces, an empty 
                        // SP_DEVICE_INTERFACE_DETAIL_DATA structure, 
                        // the size of the detail structure, the address of a size variable, 
                        // and a pointer to an SP_DEVINFO_DATA structure. 
                        // Returns: True on success, False on failure. 
                        // sideeffect: The size variable contains the returned required buffer size.
                        // ***

                        SetupDiGetDeviceInterfaceDetail(deviceInfoList, ref mydeviceInterfaceData, IntPtr.Zero, 0, ref BufferSize, IntPtr.Zero);
                        // Allocate memory for the SP_DEVICE_INTERFACE_DETAIL_DATA structure using the returned buffer size.

                        deviceInterfaceDetailDataPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(BufferSize);
                        // cbSize is the size of the fixed part of SP_DEVICE_INTERFACE_DETAIL_DATA,
                        // not BufferSize. That is 4 + 2 = 6 in a 32-bit process and 8 in a 64-bit
                        // one. A wrong value makes the second detail call fail.
                        System.Runtime.InteropServices.Marshal.WriteInt32(deviceInterfaceDetailDataPtr, (System.IntPtr.Size == 4) ? (4 + System.Runtime.InteropServices.Marshal.SystemDefaultCharSize) : 8);

                        // Store cbSize in the first 4 bytes of the buffer.
                        // The cbSize member of the SP_DEVICE_INTERFACE_DETAIL_DATA structure takes into account any padding.
                        // Even if you declare the size of the structure to be 6, the structure actually contains padding to a 4-byte boundary.

                        // Call SetupDiGetDeviceInterfaceDetail again.
                        // This time, pass a pointer to the DeviceInterfaceDetailData buffer
                        // and the required buffer size.
                        // The call populates the buffer with a 
                        // structure that contains the device path.

                        SetupDiGetDeviceInterfaceDetail(deviceInfoList, ref mydeviceInterfaceData, deviceInterfaceDetailDataPtr, BufferSize, ref BufferSize, IntPtr.Zero);

                        // Skip over cbsize (4 bytes) to get the address of the devicePathName.
                        IntPtr pDevicePathName = IntPtr.Add(deviceInterfaceDetailDataPtr, 4);
                        // Get the String containing the devicePathName.
                        devicePathName[MemberIndex] = System.Runtime.InteropServices.Marshal.PtrToStringAuto(pDevicePathName);

                        // Freed each pass and zeroed, so the finally block frees only a buffer
                        // left behind by an exception.
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(deviceInterfaceDetailDataPtr);
                        deviceInterfaceDetailDataPtr = IntPtr.Zero;

                        foundDevice = true;
                    }
                    // Enumeration stops at the first false result from
                    // SetupDiEnumDeviceInterfaces, whatever its cause. Later members are not
                    // tried.
                    MemberIndex = MemberIndex + 1;

                } while (lastDevice != true);

                // Free the memory reserved for devInfo by SetupDiClassDevs.

                // ***
                // API function: SetupDiDestroyDeviceInfoList
                // Purpose: Frees the memory reserved for a device information set.
                // Accepts: A handle to a device information set.
                // Returns: True on success, False on failure.
                // ***

                return foundDevice;

            }
            catch
            {
                throw;
            }
            finally
            {
                if (deviceInterfaceDetailDataPtr != System.IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(deviceInterfaceDetailDataPtr);
                }

                if (deviceInfoList != System.IntPtr.Zero)
                {
                    // Runs on every exit, including the normal return, so the device information
                    // set is always released.
                    SetupDiDestroyDeviceInfoList(deviceInfoList);
                }
            }
        }

        // Requests that Windows send notification messages to the form when a device is attached or removed.
        internal Boolean RegisterForDeviceNotifications(String devicePathName, IntPtr formHandle, Guid classGuid, ref IntPtr deviceNotificationHandle)
        {
            // The filter buffer is needed only for the registration call and is freed on every
            // path. A non-zero handle returned through deviceNotificationHandle stays registered
            // until StopReceivingDeviceNotifications.
            DEV_BROADCAST_DEVICEINTERFACE devBroadcastDeviceInterface = new DEV_BROADCAST_DEVICEINTERFACE();
            IntPtr devBroadcastDeviceInterfaceBuffer = new IntPtr();
            Int32 Size = new Int32();

            try
            {
                // Set the parameters in the DEV_BROADCAST_DEVICEINTERFACE structure.

                Size = System.Runtime.InteropServices.Marshal.SizeOf(devBroadcastDeviceInterface);
                // Marshal.SizeOf counts 4+4+4+16+2 = 30 bytes, padded to 32 for 4-byte alignment.
                // Windows reads this size to know how much of the filter to use.
                devBroadcastDeviceInterface.dbcc_size = Size;
                devBroadcastDeviceInterface.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
                devBroadcastDeviceInterface.dbcc_reserved = 0;
                // Only arrivals and removals of this interface class reach formHandle as
                // WM_DEVICECHANGE.
                devBroadcastDeviceInterface.dbcc_classguid = classGuid;

                // Allocate memory for the buffer that holds the DEV_BROADCAST_DEVICEINTERFACE structure.
                devBroadcastDeviceInterfaceBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(Size);

                // Copy the DEV_BROADCAST_DEVICEINTERFACE structure to the buffer.
                // Set fDeleteOld True to allow multiple buffers (one for each handle opened by a device) in the future.

                System.Runtime.InteropServices.Marshal.StructureToPtr(devBroadcastDeviceInterface, devBroadcastDeviceInterfaceBuffer, true);

                // ***
                // API function: RegisterDeviceNotification
                // Purpose: Request that Windows send notifications when a device is attached or removed.
                // Accepts: 
                // A handle to the window that will receive the notification messages.
                // A pointer to a buffer that contains info identifying the class of devices for which notifications are requested.
                // A flag with a value that indicates that the handle is a window handle.
                // Returns: A device notification handle or, if an error occurs, NULL.
                // ***
                deviceNotificationHandle = RegisterDeviceNotification(formHandle, devBroadcastDeviceInterfaceBuffer, DEVICE_NOTIFY_WINDOW_HANDLE);

                // Marshal data from an unmanaged block of memory to a managed object.
                System.Runtime.InteropServices.Marshal.PtrToStructure(devBroadcastDeviceInterfaceBuffer, devBroadcastDeviceInterface);

                // A zero handle means registration failed. Because the import sets SetLastError,
                // Debugging.ResultOfAPICall can report why if it is called next.
                if (deviceNotificationHandle == System.IntPtr.Zero)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (devBroadcastDeviceInterfaceBuffer != System.IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(devBroadcastDeviceInterfaceBuffer);
                }
            }
        }


        // Purpose: Requests that Windows stop sending notification messages when the form is closed.
        // Accepts: A handle returned by RegisterDeviceNotification when registering to receive device notifications.
        internal void StopReceivingDeviceNotifications(IntPtr deviceNotificationHandle)
        {
            try
            {
                // Takes a handle from RegisterForDeviceNotifications. The Boolean result is not
                // checked, so a failed unregister is not reported.
                UnregisterDeviceNotification(deviceNotificationHandle);
            }
            catch
            {
                throw;
            }
        }
    }
}
