/*
 * Implements the device service for a desktop host. USB settings live only in memory: the current
 * UsbInfo starts in Host mode and is replaced wholesale by SetUsbInfo. RS-485 configuration and
 * USB role switching do nothing. Touch-tune requests get an Undetermined reply. OnInit keeps the
 * notification callback and adds one ready Wi-Fi device when the hardware configuration supplied
 * none.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Ahsoka.System;

namespace Ahsoka.Services.Device;

[ExcludeFromCodeCoverage]
internal class DesktopServiceImplementation : DeviceServiceImplementation
{
	/// <summary>
	/// GetUsbInfo returns this same instance, so a caller's changes to it show up in later reads
	/// until SetUsbInfo replaces it.
	/// </summary>
	UsbInfo usbInfo = new UsbInfo { Mode = UsbMode.Host };

	private Action<DeviceMessageTypes.Ids, object, byte[]> sendNotificationHandler;

	internal override void OnInit(Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification, DeviceList list)
	{
		this.sendNotificationHandler = sendNotification;
	
		if (list.Devices.Count == 0)
		{
			// Runs only when the loaded configuration yielded no devices, so a desktop session
			// always has at least one entry for the base Init to visit.
			list.Devices.Add(new DeviceInfo { DeviceType =  DeviceTypes.OnboardWifiModule, Id = 1234, State = DeviceState.Ready });
		}
	}

	internal override UsbInfo GetUsbInfo()
	{
		return usbInfo;
	}

	internal override void SetUsbInfo(UsbInfo usbInfo)
	{
		this.usbInfo = usbInfo;
	}

	internal override void SetUsbRoleMode(UsbMode mode)
	{
	}

	static string GetWMICValue(string args)
	{
		// Runs the wmic tool with the given arguments and reads its whole standard output before
		// waiting for exit. It then keeps only the text from the first CRLF onward, strips every
		// CR and LF, and trims the result.
		ProcessStartInfo startInfo = new ProcessStartInfo { FileName = "wmic", Arguments = args, RedirectStandardOutput = true, UseShellExecute = false };
		Process p = Process.Start(startInfo);

		var small = p.StandardOutput.ReadToEnd();
		p.WaitForExit();

		return small.Substring(small.IndexOf("\r\n")).Replace("\r", "").Replace("\n", "").Trim();
	}

	

	internal override void SetRS485Config(RS485ConfigNotification serial_rs485_config)
	{
	
	}

	internal override TouchTuneInfoReply UpdateTouchTune(TouchTuneInfo updateTouchscreen)
	{
		TouchTuneInfoReply reply = new TouchTuneInfoReply()
		{
			ReplyStatus = MessageReplyStatus.Undetermined,
			ReplyReason = "Not Implemented on Windows"
		};

		return reply;
	}
}
