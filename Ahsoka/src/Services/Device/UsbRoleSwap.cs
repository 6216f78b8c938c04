/*
 * Switches the board's USB OTG port between host and device roles. ChangeModes picks a role string
 * and a pin level, then opens GPIO chip 5 and obtains an output line handle for each of two CC
 * enable pins. It writes the role string to a sysfs role file, drives both pins to the level, and
 * closes their line handles. Each helper returns 0 on success or logs and returns -1, and
 * ChangeModes stops at the first non-zero result. libc open, write, close and ioctl are called
 * directly through P/Invoke using the kernel's GPIO line-handle structs.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

using Ahsoka.ServiceFramework;
using Microsoft.Extensions.Hosting;

namespace Ahsoka.Services.Device
{
    internal static class USBRoleSwap
    {
        /// <summary>
        /// This is the sysfs role file that ChangeModes writes the role string into.
        /// </summary>
        internal const string usbRoleDriverPath = "/sys/devices/platform/soc/49000000.usb-otg/usb_role/49000000.usb-otg-role-switch/role";

        /// <summary>
        /// This matches the POSIX O_WRONLY flag used for the role file, while the GPIO chip is
        /// opened with 0, which is read-only.
        /// </summary>
        private const int O_WRONLY = 0x0001;

        private const int GPIO_INDEX = 5;
        private const string GPIO_DEV = "/dev/gpiochip";
        private const int CC_RD_EN_PIN = 7;
        private const int CC_RP_EN_PIN = 9;
        private const string FILE_DESC_HOST_ROLE = "host";
        /// <summary>
        /// These are the byte counts passed to write. Each equals the length of its string, and
        /// ChangeModes requires write to return exactly this many.
        /// </summary>
        private const int FILE_DESC_HOST_ROLE_COUNT = 4;
        private const string FILE_DESC_PERIPHERAL_ROLE = "none";
        private const int FILE_DESC_PERIPHERAL_ROLE_COUNT = 4;
        private const uint GPIO_GET_LINEHANDLE_IOCTL = 0xc16cb403;
        private const uint GPIOHANDLE_SET_LINE_VALUES_IOCTL = 0xc040b409;

        [DllImport("libc", SetLastError = true, CharSet = CharSet.Ansi, EntryPoint = "open")]
        internal static extern SafeFileHandle Open(string pathname, int flags);

        [DllImport("libc", SetLastError = true, CharSet = CharSet.Ansi,  EntryPoint = "write")]
        internal static extern int Write(SafeFileHandle handle, string pathname, int flags);

        [DllImport("libc", SetLastError = true, CharSet = CharSet.Ansi, EntryPoint = "close")]
        internal static extern int Close(IntPtr handle);

        [DllImport("libc", SetLastError = true, EntryPoint = "ioctl")]
        internal static extern int Ioctl(IntPtr serialHandle, uint request, ref GpioHandleData data);

        [DllImport("libc", SetLastError = true, EntryPoint = "ioctl")]
        internal static extern int Ioctl(IntPtr serialHandle, uint request, ref GpioHandleRequest data);

        internal static int ChangeModes(UsbMode device_role)
        {
            int res = 0;

            string to_write = null;
            int to_write_count = 0;
            byte level;
            switch (device_role)
            {
                case UsbMode.Host:
                    to_write = FILE_DESC_HOST_ROLE;
                    to_write_count = FILE_DESC_HOST_ROLE_COUNT;
                    // Host writes host and drives both CC pins low. Device writes none and drives
                    // them high. Any other mode returns -1 before any file is opened.
                    level = 0;
                    break;
                case UsbMode.Device:
                    to_write = FILE_DESC_PERIPHERAL_ROLE;
                    to_write_count = FILE_DESC_PERIPHERAL_ROLE_COUNT;
                    level = 1;
                    break;
                default:
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, "An unrecognized usb role was requested");
                    return -1;
            }

            GpioHandleRequest req_rd, req_rp;
            GpioHandleData data_rd, data_rp;
            SafeFileHandle file_descriptor;
            // All three handles are acquired before the role file is touched, so a GPIO failure
            // here leaves the role unchanged.
            res = OpenDevice(out file_descriptor, GPIO_INDEX);
            if (res != 0) return res;
            res = open_pin_linehandle(out req_rd, out data_rd, ref file_descriptor, CC_RD_EN_PIN);
            if (res != 0) return res;
            res = open_pin_linehandle(out req_rp, out data_rp, ref file_descriptor, CC_RP_EN_PIN);
            if (res != 0) return res;

            SafeFileHandle fd = Open(usbRoleDriverPath, O_WRONLY);
            int ret = Write(fd, to_write, to_write_count);
            // A short or failed write, which returns -1, aborts the switch, and both line handles
            // are closed first.
            if (ret != to_write_count)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "The usb role file descriptor was unsuccessfully written to.");
                close_pin_linehandle(ref req_rd);
                close_pin_linehandle(ref req_rp);
                return -1;
            }

            res = set_pin_value(ref req_rd, ref data_rd, level);
            // The RP pin is set only after the RD pin succeeds. On any failure both line handles
            // are closed and that error is returned.
            if (res == 0) res = set_pin_value(ref req_rp, ref data_rp, level);
            if (res != 0)
            {
                close_pin_linehandle(ref req_rd);
                close_pin_linehandle(ref req_rp);
                return res;
            }
            // On the success path the handles are closed one at a time, and the first close
            // failure is returned.
            res = close_pin_linehandle(ref req_rd);
            if (res != 0) return res;
            res = close_pin_linehandle(ref req_rp);

            return res;
        }
        private static int OpenDevice(out SafeFileHandle file, int gpiochip_index)
        {
            int result = 0;
            // For index 5 this builds /dev/gpiochip5.
            string filepath = $"{GPIO_DEV}{gpiochip_index}";

            file = Open(filepath, 0);
            // libc open returns -1 on failure, which SafeFileHandle reports as invalid.
            if(file.IsInvalid)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Failed to open the file descriptor: " + filepath);
                return -1;
            }

            return result;
        }
        private static int open_pin_linehandle(out GpioHandleRequest req, out GpioHandleData data, ref SafeFileHandle file, uint pin_index)
        {
            int ret = 0;

            req = new GpioHandleRequest();
            data = new GpioHandleData();

            // First setup the GpioHandleRequest struct 
            req.lineoffsets[0] = pin_index;
            req.flags = 1 << 1; // Selects the pin as an output
            // Both arrays are freshly zeroed, so data starts with all values at zero.
            Array.Copy(req.default_values, data.values, 64);
            req.lines = 1; // For this we work with 1 pin at a time

            // Issue the IOCTL to get the line handle
            ret = Ioctl(file.DangerousGetHandle(), GPIO_GET_LINEHANDLE_IOCTL, ref req);
            // On success the kernel stores the new line-handle descriptor in req.fd, which
            // set_pin_value and close_pin_linehandle then use.
            if (ret == -1)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Failed to issue GET LINEHANDLE IOCTL ({ret})");
                return -1;
            }

            return ret;
        }
        private static int set_pin_value(ref GpioHandleRequest request, ref GpioHandleData data, byte gpio_set_value)
        {
            // Only index 0 is used because each handle was requested with a single line.
            data.values[0] = gpio_set_value;

            // Set the the value for the pin
            int ret = Ioctl(request.fd, GPIOHANDLE_SET_LINE_VALUES_IOCTL, ref data);
            if (ret == -1)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Failed to issue GPIOHANDLE_SET_LINE_VALUES_IOCTL ({ret})");
                return -1;
            }

            return ret;
        }
        private static int close_pin_linehandle(ref GpioHandleRequest request)
        {
            // This closes the line-handle descriptor from the request, not the GPIO chip handle.
            int ret = Close(request.fd);

            if (ret == -1)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Failed to close GPIO LINEHANDLE device file");
                return -1;
            }

            return ret;
        }
    }

    /// <summary>
    /// The fixed 64-byte array mirrors the kernel's line-values struct that the ioctl reads and
    /// writes.
    /// </summary>
    internal struct GpioHandleData
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] values;

        public GpioHandleData()
        {
            values = new byte[64];
        }
    };

    /// <summary>
    /// The field order and array sizes follow the kernel's line-handle request struct, and changing
    /// them would make the ioctl read the wrong bytes.
    /// </summary>
    internal struct GpioHandleRequest
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public uint[] lineoffsets;
        public uint flags;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] default_values;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] consumer_label;
        public uint lines;
        public int fd;

        /// <summary>
        /// Allocates every array at its marshalled size so ByValArray has full-length buffers.
        /// default(GpioHandleRequest) would skip this constructor and leave the arrays null. fd
        /// stays 0 until the ioctl fills it.
        /// </summary>
        public GpioHandleRequest()
        {
            flags = 0;
            lines = 0;
            fd = 0;
            lineoffsets = new uint[64];
            default_values = new byte[64];
            consumer_label = new char[32];
        }
    };
}
