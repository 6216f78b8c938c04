/*
 * Implements the device service for the TI platform with mostly empty operations. OnInit adds no
 * default devices, so the list holds only configured items. USB role, USB info and RS-485 calls do
 * nothing. GetUsbInfo returns an empty mount point with the default mode, and touch-tune replies
 * Undetermined. GetCPUTemp reads the first thermal zone and converts millidegrees to degrees
 * Celsius.
 */
using System.Diagnostics.CodeAnalysis;
using Ahsoka.System;

namespace Ahsoka.Services.Device;

[ExcludeFromCodeCoverage]
internal class TIServiceImplementation : DeviceServiceImplementation
{
	const string SerialPortName = "/dev/ttySTM1\0";

	const string firmwareModelNumberPath = "/sys/firmware/devicetree/base/model";
	const string firmwareSerialNumberPath = "/sys/block/mmcblk0/device/cid";

	readonly string[] logoFileTypes = { ".png", ".jpg" };

	internal override void OnInit(Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification, DeviceList list)
	{
		
	}

	internal override void SetUsbRoleMode(UsbMode mode)
	{
	}

	internal override UsbInfo GetUsbInfo()
	{
		UsbInfo info = new UsbInfo
		{
			MountPoint = "",
		};

		return info;
	}

	internal override void SetUsbInfo(UsbInfo usbInfo)
	{
	}

	internal override void SetRS485Config(RS485ConfigNotification serial_rs485_config)
	{
	}

	internal override TouchTuneInfoReply UpdateTouchTune(TouchTuneInfo updateTouchscreen)
	{

		TouchTuneInfoReply reply = new TouchTuneInfoReply()
		{
			ReplyStatus = MessageReplyStatus.Undetermined,
			ReplyReason = "Not Implemented"
		};

		return reply;
	}

	public double GetCPUTemp()
	{
		const string cpuTemperaturePath = "/sys/devices/virtual/thermal/thermal_zone0/temp";

		// Returns 0 when the thermal zone file does not exist.
		if (File.Exists(cpuTemperaturePath))
		{
			// int.Parse accepts the trailing newline that sysfs writes, because its default number
			// style allows trailing white space.
			int tempInMilliCelcius = int.Parse(File.ReadAllText(cpuTemperaturePath));

			// For example, a reading of 45123 becomes 45.123.
			return (double)tempInMilliCelcius / 1000.0;
		}

		return 0;
	}
}
