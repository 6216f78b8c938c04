/*
 * Client proxy for the device service. Each public method sends one message id and payload through
 * SendMessageWithResponse. Where the caller needs a result, it returns the reply as the type
 * registered in DeviceServiceMessages. The parameterless constructor loads the "DeviceService"
 * configuration. OnCreateDefaultService builds an in-process DeviceService when the base class
 * asks for a default endpoint.
 */
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Device.Handlers;
using Ahsoka.System;

namespace Ahsoka.Services.Device;

public class DeviceServiceClient : AhsokaClientBase<DeviceMessageTypes.Ids>
{
	public DeviceServiceClient()
	   : this(ConfigurationLoader.GetServiceConfig("DeviceService"))
	{ }

	protected override IAhsokaServiceEndPoint OnCreateDefaultService()
	{
		return new DeviceService(ServiceConfig);
	}


	public DeviceServiceClient(ServiceConfiguration config)
	: base(config, new DeviceServiceMessages())
	{ }

	public UsbInfo GetUsbInfo()
	{
		// Sends a null payload; the request type for this id is registered as EmptyNotification.
		return SendMessageWithResponse<UsbInfo>(DeviceMessageTypes.Ids.GetUsbInfo, null);
	}

	public void SetUsbInfo(UsbInfo usbInfo)
	{
		// The reply is an EmptyNotification and is discarded. The call still waits for it, so the
		// caller knows the service has processed the request.
		SendMessageWithResponse<EmptyNotification>(DeviceMessageTypes.Ids.SetUsbInfo, usbInfo);
	}

	public void SetRS485Config(RS485ConfigNotification serialRS485Config)
	{
		SendMessageWithResponse<EmptyNotification>(DeviceMessageTypes.Ids.SetSerialConfig, serialRS485Config);
	}

	public TouchTuneInfoReply UpdateTouchTune(TouchTuneInfo info)
	{
		return SendMessageWithResponse<TouchTuneInfoReply>(DeviceMessageTypes.Ids.UpdateTouchTune, info);
	}

	public DeviceList GetDevices(DeviceInfoRequest info)
	{
		return SendMessageWithResponse<DeviceList>(DeviceMessageTypes.Ids.GetDevices, info);
	}

	public void EnableDeviceNotifications()
	{
		// Uses the untyped overload because the request and reply for this id are both empty.
		SendMessageWithResponse(DeviceMessageTypes.Ids.EnableDeviceNotifications, null);
	}

	public void EnableDevice(DeviceInfo info)
	{
		SendMessageWithResponse(DeviceMessageTypes.Ids.EnableDevice, info);
	}

	public void DisableDevice(DeviceInfo info)
	{
		SendMessageWithResponse(DeviceMessageTypes.Ids.DisableDevice, info);
	}
}
