/*
 * Abstract base for the platform device services. Init reads an optional protobuf hardware
 * configuration and turns each item into a DeviceInfo with an id hashed from its name. It then
 * lets the subclass add defaults, initializes a handler for each device type and records every USB
 * id that handler reports. Finally it may start a background USB role switch. Subclasses supply
 * the USB, RS-485 and touch-tune operations. The deviceList built here is the same object OnInit
 * receives and HandleGetDevices returns.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Device.Handlers;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using ProtoBuf;

namespace Ahsoka.Services.Device;

internal abstract class DeviceServiceImplementation
{
	/// <summary>
	/// Maps each USB id reported by a handler's Init to its owning device and handler. GetUsbDevice
	/// answers lookups from this map.
	/// </summary>
	private Dictionary<UsbDeviceId, KeyValuePair<DeviceInfo, DeviceHandlerBase>> usbDevices = new();
	private DeviceList deviceList = new DeviceList();

	internal abstract void OnInit(Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification, DeviceList list);
	internal abstract UsbInfo GetUsbInfo();
	internal abstract void SetUsbRoleMode(UsbMode mode);
	internal abstract void SetUsbInfo(UsbInfo usbInfo);
	internal abstract void SetRS485Config(RS485ConfigNotification serial_rs485_config);
	internal abstract TouchTuneInfoReply UpdateTouchTune(TouchTuneInfo updateTouchscreen);

	internal void Init(Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification)
	{
		HardwareConfiguration hwConfig = null;

		string hwPath = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(RootPaths.ApplicationRoot), ".appinfo", "DeviceConfiguration.pbuff");
		// The configuration file is skipped when the process runs under the installer UI app
		// domain name, leaving only the defaults a subclass adds.
		if (File.Exists(hwPath) && AppDomain.CurrentDomain.FriendlyName != "Ahsoka.Installer.UI")
		{
			AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Device Setup Path Found");

			try
			{
				var file = File.OpenRead(hwPath);
				hwConfig = Serializer.Deserialize<HardwareConfiguration>(file);
			
				AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Device Service Loaded with {hwConfig.HardwareItems.Count} Devices.");
			}
			catch (Exception ex)
			{
				// A missing or unreadable file is not fatal: the message is logged and hwConfig
				// stays null, so the empty configuration below is used.
				AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, ex.Message);
			}
		}

		if (hwConfig == null)
			hwConfig = new HardwareConfiguration();

		foreach (var di in hwConfig.HardwareItems)
		{
			// Ids come from a 32-bit hash of the name, so two items with the same name get the
			// same id. Every device starts in NoState until its handler changes it.
			deviceList.Devices.Add(new DeviceInfo
			{
				Id = (uint)HashCode32.GetHashCode32(di.Name),
				CustomStartup = di.CustomStartup,
				Name = di.Name,
				State = DeviceState.NoState,
				DeviceType = di.DeviceType,
				AutoEnable = di.AutoEnable
			});
		}

		// Called after the configured items are added, so a subclass can tell from an empty list
		// that no configuration was found.
		OnInit(sendNotification, deviceList);

		foreach (var device in deviceList.Devices)
		{
			var dh = GetDeviceHandler(device);
			// A device type without a handler stays in the list but is never initialized.
			if (dh == null)
				continue;
			var deviceIds = dh.Init(device, sendNotification);

			if (deviceIds != null)
			{
				foreach (var usbDeviceId in deviceIds)
				{
					// Indexer assignment, so if two devices report the same USB id, the later
					// device owns it.
					usbDevices[usbDeviceId] = new KeyValuePair<DeviceInfo, DeviceHandlerBase>(device, dh);
				}
			}
			

		}

		// Runs when either start state differs from Device, but only the primary mode is applied.
		// Task.Run keeps Init from waiting for the role switch.
		if (hwConfig.UsbStartStatePrimary != UsbMode.Device || hwConfig.UsbStartStateSecondary != UsbMode.Device)
		{
            Task.Run(() =>
			{
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Setting Primary USB to {hwConfig.UsbStartStatePrimary}");
                SetUsbRoleMode(hwConfig.UsbStartStatePrimary);
			});
		}
	}

	public DeviceInfo GetUsbDevice(UsbDeviceId id)
	{
		// Returns null for any id that no handler reported.
		if (usbDevices.TryGetValue(id, out KeyValuePair<DeviceInfo, DeviceHandlerBase> state))
			return state.Key;

		return null;
	}

	public DeviceList HandleGetDevices()
	{
		// Returns the live list, not a copy, so later state changes on its entries are visible to
		// callers.
		return deviceList; 
	}

	internal DeviceHandlerBase GetDeviceHandler(DeviceInfo deviceInfo)
	{
		return DeviceHandlerBase.GetDeviceHandler(deviceInfo.DeviceType);
	}
}
