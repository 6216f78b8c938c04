/*
 * Implements the device service for the ST platform. USB mode is read from a sysfs role file and
 * changed through USBRoleSwap. SetUsbInfo in Host mode starts a background task that polls blkid
 * every second for a vfat or exfat device and mounts the first one found. Device mode cancels that
 * task, unmounts and switches roles back. RS-485 settings are copied into a SerialRS485 and
 * applied with RS485ConfigUtility. Touch-tune updates copy files into /lib/firmware, trigger the
 * maxtouch driver through sysfs and delete the copies. tokenSource, task and currentMountPoint are
 * shared between SetUsbInfo calls and the polling task.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Utility;

namespace Ahsoka.Services.Device;

[ExcludeFromCodeCoverage]
internal class STServiceImplementation : DeviceServiceImplementation
{
	private Action<DeviceMessageTypes.Ids, object, byte[]> sendNotificationHandler;

	private Task task;
	private CancellationTokenSource tokenSource;
	/// <summary>
	/// Empty means nothing is mounted. The polling task sets it after a mount, Device mode clears
	/// it after unmounting, and GetUsbInfo reports it.
	/// </summary>
	string currentMountPoint = "";

	readonly string[] logoFileTypes = { ".png", ".jpg" };

	internal override void OnInit(Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification, DeviceList deviceList)
	{
		this.sendNotificationHandler = sendNotification;
	
		if (deviceList.Devices.Count == 0)
		{
			AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Device Setup Path Not Found, Adding Default Modules");
			// Hashes the same name string it stores, matching how the base Init assigns ids to
			// configured devices.
			deviceList.Devices.Add(new DeviceInfo
			{
				Id = (uint)HashCode32.GetHashCode32("ESP32 Onboard Combo Module"), 
				Name = "ESP32 Onboard Combo Module", 
				DeviceType = DeviceTypes.OnboardWirelessComboModule,
			});
		}
	}

	internal override UsbInfo GetUsbInfo()
	{
		UsbInfo currentUsbInfo = new UsbInfo { MountPoint = currentMountPoint };

		// "host" maps to Host and "none" maps to Device; any other text, such as "device", maps to
		// Default.
		string modeStr = File.ReadAllText(@"/sys/devices/platform/soc/49000000.usb-otg/usb_role/49000000.usb-otg-role-switch/role").Trim();

		if ("host" == modeStr)
		{
			currentUsbInfo.Mode = UsbMode.Host;
		}
		else if ("none" == modeStr)
		{
			currentUsbInfo.Mode = UsbMode.Device;
		}
		else
		{
			currentUsbInfo.Mode = UsbMode.Default;
		}

		return currentUsbInfo;
	}

	internal override void SetUsbInfo(UsbInfo usbInfo)
	{
		if (usbInfo.Mode == UsbMode.Host)
		{
			// Mount a USB device on the filesystem
			SetUsbRoleMode(UsbMode.Host);

			tokenSource = new CancellationTokenSource();
			task = Task.Run(() =>
			{
				// blkid with -l and -o device prints the device path of the first block device
				// whose filesystem type matches, or nothing.
				const string cmd = @"/sbin/blkid -l -t TYPE=""{0}"" -o device";

				while (tokenSource.IsCancellationRequested == false)
				{
					ProcessUtility.RunProcessScript(string.Format(cmd, "vfat"), null, out string output, out string error);

					// exfat is searched only when no vfat device was found on this pass.
					if (output == "")
					{
						ProcessUtility.RunProcessScript(string.Format(cmd, "exfat"), null, out output, out error);
					}

					if (output != "")
					{
						string path = output.Trim();
						Console.WriteLine("Found USB Stick at " + path);

						var process = Process.Start("mount", new[] { path, usbInfo.MountPoint ?? "" });
						process.WaitForExit();

						Console.WriteLine("Mounted USB Stick at " + path + " on " + usbInfo.MountPoint);
						currentMountPoint = usbInfo.MountPoint;

						// Returning ends the polling after the first mount, so a stick inserted
						// later is not picked up until Host mode is set again.
						return;
					}
					else
					{
						// Retries once a second; the loop condition stops it once the token is
						// cancelled.
						Thread.Sleep(1000);
					}
				}
			}, tokenSource.Token);

		}
		else if (usbInfo.Mode == UsbMode.Device)
		{
			// A null source means no polling task was started, so there is nothing to stop or
			// unmount.
			if (tokenSource != null)
			{
				tokenSource.Cancel();
				// Waits for the polling loop to notice the cancellation, which can take up to one
				// sleep interval. currentMountPoint is final before it is checked.
				task.Wait();
				tokenSource = null;
				task = null;

				if (currentMountPoint != "")
				{
					var process = Process.Start("umount", new[] { currentMountPoint ?? "" });
					process.WaitForExit();

					Console.WriteLine("Unmounted USB Stick at " + currentMountPoint);
					currentMountPoint = "";
				}
			}

			// The role is switched only after any unmount, so the stick is released first.
			SetUsbRoleMode(UsbMode.Device);
		}
	}

	internal override void SetRS485Config(RS485ConfigNotification config)
	{
		SerialRS485 serialRS485Config = new SerialRS485
		{
			flags = config.Flags,
			delay_rts_after_send = config.DelayRtsAfterSend,
			delay_rts_before_send = config.DelayRtsBeforeSend
		};

		// Exceptions from opening the port or from the ioctl propagate to the caller.
		RS485ConfigUtility.Configure(serialRS485Config);
	}

	internal override TouchTuneInfoReply UpdateTouchTune(TouchTuneInfo updateTouchscreen)
	{
		TouchTuneInfoReply reply = new TouchTuneInfoReply()
		{
			ReplyStatus = MessageReplyStatus.Undetermined,
			ReplyReason = "Not Implemented on ST"
		};

		// Screen version info is added first, so every reply carries it whichever branch runs.
		foreach (var kvp in Ahsoka.Services.System.Platform.STServiceImplementation.GetScreenInfo())
			reply.VersionInfoes.Add(kvp.Key, kvp.Value);

		const string configFileName = @"/lib/firmware/maxtouch.cfg";
		const string firmwareFileName = @"/lib/firmware/maxtouch.fw";

		const string scriptMaxTouchUpdateConfig = @"/sys/bus/i2c/drivers/atmel_mxt_ts/0-004a/update_cfg";
		const string scriptMaxTouchUpdateFirmware = @"/sys/bus/i2c/drivers/atmel_mxt_ts/0-004a/update_fw";

		// Both files present: both are copied, but only the firmware update attribute is
		// triggered.
		if (File.Exists(updateTouchscreen.ConfigurationFileName) && File.Exists(updateTouchscreen.FirmwareFileName))
		{
			File.Copy(updateTouchscreen.FirmwareFileName, firmwareFileName, true);
			File.Copy(updateTouchscreen.ConfigurationFileName, configFileName, true);

			// Echoes the copied file path into the driver's update_fw attribute through a shell
			// script; output and errors are ignored.
			ProcessUtility.RunProcessScript("echo " + firmwareFileName + " > " + scriptMaxTouchUpdateFirmware, null, out _, out _);

			// The copies are deleted once the trigger script returns.
			File.Delete(firmwareFileName);
			File.Delete(configFileName);

			reply.ReplyStatus = MessageReplyStatus.Success;
			reply.ReplyReason = "Updated touchscreen firmware and configuration.";
		}
		else if (File.Exists(updateTouchscreen.ConfigurationFileName))
		{
			File.Copy(updateTouchscreen.ConfigurationFileName, configFileName, true);

			ProcessUtility.RunProcessScript("echo " + configFileName + " > " + scriptMaxTouchUpdateConfig, null, out _, out _);

			File.Delete(configFileName);

			reply.ReplyStatus = MessageReplyStatus.Success;
			reply.ReplyReason = "Updated touchscreen configuration.";
		}
		else
		{
			// No file exists, so the reply reports Success with only the version info gathered
			// above.
			reply.ReplyStatus = MessageReplyStatus.Success;
			reply.ReplyReason = "Returned touchscreen VendorId and ProductId.  No updates applied.";
		}

		return reply;
	}

	internal override void SetUsbRoleMode(UsbMode mode)
	{
		//swap between host and device
		int returnCode = 0;
		// A nonzero return code is logged, not thrown, so callers of SetUsbInfo continue either
		// way.
		returnCode = USBRoleSwap.ChangeModes(mode);

		if (returnCode != 0)
		{
			AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Ahsoka.Services (ST): SetPlatformUsbRoleMode failed: returnCode{returnCode}");
		}
		else
		{
			AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Ahsoka.Services (ST): SetPlatformUsbRoleMode succeeded");
		}
	}
}
