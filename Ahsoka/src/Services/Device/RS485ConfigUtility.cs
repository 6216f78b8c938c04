/*
 * Applies RS-485 settings to one fixed Linux serial device. It calls libc open on the port, then
 * ioctl with the TIOCSRS485 request, passing a SerialRS485 struct by reference for the kernel to
 * read. The flag constants are the Linux serial_rs485 flag bits. Any failure throws an exception
 * that includes the errno read right after the failing call.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Ahsoka.Services.Device;

[ExcludeFromCodeCoverage]
internal class RS485ConfigUtility
{
	public const uint SER_RS485_ENABLED = 1u;
	public const uint SER_RS485_RTS_ON_SEND = 2u;
	public const uint SER_RS485_RTS_AFTER_SEND = 4u;
	public const uint SER_RS485_RX_DURING_TX = 16u;
	public const uint SER_RS485_TERMINATE_BUS = 32u;

	/// <summary>
	/// Linux ioctl request number for setting a port's RS-485 configuration.
	/// </summary>
	public const int TIOCSRS485 = 0x542f;
	public const int O_RDWR = 0x0002;
	public const int O_NONBLOCK = 0x0800;

	// https://man7.org/linux/man-pages/man5/tty_ioctl.5.html


	// https://unix.stackexchange.com/a/484958
	// For A7 on ST, /dev/ttySTM1 is RS485
	private const string SerialPortName = "/dev/ttySTM1\0";

	[DllImport("libc", EntryPoint = "open", CharSet = CharSet.Ansi, SetLastError = true)]
	internal static extern SafeFileHandle Open(string pathname, int flags);

	[DllImport("libc", EntryPoint = "write", CharSet = CharSet.Ansi, SetLastError = true)]
	internal static extern int Write(SafeFileHandle handle, string pathname, int flags);

	[DllImport("libc", EntryPoint = "close", CharSet = CharSet.Ansi, SetLastError = true)]
	internal static extern int Close(SafeFileHandle handle);

	[DllImport("libc", EntryPoint = "ioctl", SetLastError = true)]
	internal static extern int Ioctl(SafeFileHandle serialHandle, int request, ref SerialRS485 rs485_conf);

	internal static void Configure(SerialRS485 serialRS485Config)
	{
		var serialHandle = Open(SerialPortName, O_RDWR | O_NONBLOCK);

		// An invalid handle means open returned -1; errno is read before any further native call
		// can overwrite it.
		if (serialHandle.IsInvalid == true)
		{
			throw new Exception($"There was an error opening the serial port handle. Errno: {Errno}");
		}

		// Disposing the SafeHandle closes the descriptor even when the ioctl check below throws.
		using (serialHandle)
		{
			var ioctlResult = Ioctl(serialHandle, TIOCSRS485, ref serialRS485Config);

			if (ioctlResult == -1)
			{
				throw new Exception($"Ioctl returned an error. Errno: {Errno}");
			}
		}
	}

	public static int Errno
	{
		get
		{
			// Because the imports set SetLastError, this returns the errno saved after the most
			// recent of those calls on this thread.
			return Marshal.GetLastWin32Error();
		}
	}
}
