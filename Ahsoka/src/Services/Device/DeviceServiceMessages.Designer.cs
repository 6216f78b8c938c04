using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using System.Collections.Generic;

namespace Ahsoka.Services.Device;

public class DeviceServiceMessages : AhsokaMessagesBase
{
	public DeviceServiceMessages()
	{
		RegisterServiceRequest(DeviceMessageTypes.Ids.GetUsbInfo, typeof(EmptyNotification), typeof(UsbInfo));
		RegisterServiceRequest(DeviceMessageTypes.Ids.SetUsbInfo, typeof(UsbInfo), typeof(EmptyNotification));
		RegisterServiceRequest(DeviceMessageTypes.Ids.SetSerialConfig, typeof(RS485ConfigNotification), typeof(EmptyNotification));
		RegisterServiceRequest(DeviceMessageTypes.Ids.UpdateTouchTune, typeof(TouchTuneInfo), typeof(TouchTuneInfoReply));
		
		RegisterServiceRequest(DeviceMessageTypes.Ids.GetDevices, typeof(DeviceInfoRequest), typeof(DeviceList));
		RegisterServiceRequest(DeviceMessageTypes.Ids.EnableDevice, typeof(DeviceInfo), typeof(EmptyNotification));
		RegisterServiceRequest(DeviceMessageTypes.Ids.DisableDevice, typeof(DeviceInfo), typeof(EmptyNotification));

		RegisterServiceRequest(DeviceMessageTypes.Ids.EnableDeviceNotifications, typeof(EmptyNotification), typeof(EmptyNotification));
		
		RegisterServiceNotification(DeviceMessageTypes.Ids.OnboardDeviceReady, typeof(DeviceInfo));
		RegisterServiceNotification(DeviceMessageTypes.Ids.UsbDeviceAdded, typeof(UsbDeviceInfo));
		RegisterServiceNotification(DeviceMessageTypes.Ids.UsbDeviceRemoved, typeof(UsbDeviceInfo));
		RegisterServiceNotification(DeviceMessageTypes.Ids.DeviceEnabled, typeof(DeviceInfo));
		RegisterServiceNotification(DeviceMessageTypes.Ids.DeviceDisabled, typeof(DeviceInfo));
	}

	protected override void OnGetParameters(out string group, List<ParameterData> values, PackageInformation info)
	{
		group = "DeviceService";
	}

    protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
    {
		var files = base.OnGetAdditionalClientResources(type, true);
		files.Add("Ahsoka.Proto\\DeviceService.proto", Properties.Resources.DeviceService);
		return files;
    }
}
