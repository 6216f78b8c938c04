/*
 * Managed mirror of the Linux serial_rs485 struct: flags, two RTS delays and five padding words in
 * declaration order, passed by reference to the ioctl. Helpers set or clear flag bits and build a
 * default configuration.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Ahsoka.Services.Device;

internal struct SerialRS485
{
	public uint flags;
	public uint delay_rts_before_send;
	public uint delay_rts_after_send;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)] public uint[] padding;

	[ExcludeFromCodeCoverage]
	public static void SetRS485FieldBit(ref SerialRS485 serial_rs485_config, uint flag, bool enable)
	{
		if (enable == true)
		{
			serial_rs485_config.flags |= flag;
		}
		else
		{
			// Clears only the given bits; for example, flags 3 with flag 2 becomes 1.
			serial_rs485_config.flags &= ~flag;
		}
	}

	[ExcludeFromCodeCoverage]
	public static SerialRS485 GetDefaultRS485Config()
	{
		// flags 3 is SER_RS485_ENABLED (1) plus SER_RS485_RTS_ON_SEND (2), with both RTS delays
		// set to 60.
		return new SerialRS485 { flags = 3, delay_rts_after_send = 60, delay_rts_before_send = 60 };
	}
}
