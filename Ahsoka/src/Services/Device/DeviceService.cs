/*
 * Device management service that routes client requests to a platform-specific implementation
 * chosen at construction, and relays that implementation's events as notifications once a client
 * has asked for them. Every request runs under a lock on the devices map. That map records the
 * Enabled or Disabled state set through this service and overrides the implementation's reported
 * state when devices are listed. After notifications are first enabled on a non-desktop platform,
 * a USB watcher reports plugged and unplugged devices. Known devices are announced, remembered by
 * name for removal, and enabled automatically when marked AutoEnable. Notifications from the
 * implementation and device handlers pass through SendNotificationIfEnabled, so anything raised
 * before that request is dropped.
 */
using System;
using System.Collections.Generic;
using Ahsoka.Services.Device.Handlers;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Utility;
using Usb.Events;

namespace Ahsoka.Services.Device
{
    /// <summary>
    /// Implementation of the Spark Device Managment Service
    /// </summary>
    [AhsokaService("DeviceService")]
    public class DeviceService : AhsokaServiceBase<DeviceMessageTypes.Ids>
    {
        //This handler task will kick off USB events, bluetooth events, Relay events etc
        //enableing and disabling them as needed
        IUsbEventWatcher usbEventWatcher;
        internal const string Name = "DeviceService";
        /// <summary>
        /// Chosen once by GetInterop in the constructor; every request handler below delegates the
        /// hardware work to it.
        /// </summary>
        readonly DeviceServiceImplementation coreInterop;

        /// <summary>
        /// Ubuntu64, Windows64 and MacosArm64 share the desktop implementation, while OpenViewLinux
        /// and OpenViewLinuxPro each get their own. Any other platform throws
        /// PlatformNotSupportedException, which aborts construction of the service.
        /// </summary>
        internal static DeviceServiceImplementation GetInterop()
        {
            switch (SystemInfo.CurrentPlatform)
            {
                case PlatformFamily.Ubuntu64:
                    return new DesktopServiceImplementation(); //Implementation is similar to other linux desktops
                case PlatformFamily.Windows64:
                    return new DesktopServiceImplementation();
                case PlatformFamily.OpenViewLinux:
                    return new STServiceImplementation();
                case PlatformFamily.MacosArm64:
                    return new DesktopServiceImplementation(); //Implementation is similar to other linux desktops
                case PlatformFamily.OpenViewLinuxPro:
                    return new TIServiceImplementation();
            }
            throw new PlatformNotSupportedException();
        }

        /// <summary>
        /// Loads the configuration registered under the service name and defers to the configured
        /// constructor.
        /// </summary>
        public DeviceService() : this(ConfigurationLoader.GetServiceConfig("DeviceService"))
        {

        }

        //Keep track of which devices are have been enabled
        Dictionary<uint, DeviceState> devices = new Dictionary<uint, DeviceState>();

        //Mappign of active devices
        Dictionary<string, UsbDeviceId> activeDevices = new Dictionary<string, UsbDeviceId>();

        public DeviceService(ServiceConfiguration config) :
            base(config, new DeviceServiceMessages())
        {
            using var scoped = new AhsokaStopwatch("Create DeviceService");
            // Init receives the gated sender rather than SendNotification, so events the
            // implementation raises before a client enables notifications are discarded.
            coreInterop = GetInterop();
            coreInterop.Init(SendNotificationIfEnabled);
            scoped.ResetTiming("Init Completed");
        }
        /// <summary>
        /// False until the first EnableDeviceNotifications request, and never set back to false
        /// afterwards.
        /// </summary>
        bool notificationsEnabled;
        /// <summary>
        /// While notificationsEnabled is false the message is dropped without error; specificClient
        /// is passed through unchanged.
        /// </summary>
        void SendNotificationIfEnabled(DeviceMessageTypes.Ids transportId, object message, byte[] specificClient = null)
        {
            if (notificationsEnabled)
            {
                SendNotification(transportId, message, specificClient);
            }
        }
        protected override void OnHandleServiceRequest(AhsokaServiceRequest request)
        {
            // Holding the devices lock serializes requests with each other and with the state
            // write in UsbAdded, so the map cannot change while devices are being listed.
            // Transport ids without a case here get no response.
            lock (devices)
                switch (request.TransportId)
                {
                    case DeviceMessageTypes.Ids.EnableDeviceNotifications:
                        HandleEnableNotifications(request);
                        break;
                    case DeviceMessageTypes.Ids.GetUsbInfo:
                        HandleGetUsbInfo(request);
                        break;
                    case DeviceMessageTypes.Ids.SetUsbInfo:
                        HandleSetUsbInfo(request);
                        break;
                    case DeviceMessageTypes.Ids.SetSerialConfig:
                        HandleSetRS485Config(request);
                        break;
                    case DeviceMessageTypes.Ids.UpdateTouchTune:
                        HandleUpdateTouchscreen(request);
                        break;
                    case DeviceMessageTypes.Ids.GetDevices:
                       HandleGetDevices(request);
                       break;
                    case DeviceMessageTypes.Ids.EnableDevice:
                        HandleDeviceEnabled(request);
                        break;
                    case DeviceMessageTypes.Ids.DisableDevice:
                        HandleDeviceDisabled(request);
                        break;
                }
        }

        private void HandleEnableNotifications(AhsokaServiceRequest request)
        {
            // The watcher is built only on the first call, and only off the desktop. Repeated
            // calls skip this block but still rerun the auto-enable pass below.
            if (!notificationsEnabled && !SystemInfo.IsDesktop())
            {
                usbEventWatcher = new UsbEventWatcher(true, true, false, false);
                usbEventWatcher.UsbDeviceRemoved += (_, device) =>
                {
                    UsbRemoved(device);
                };
                usbEventWatcher.UsbDeviceAdded += (_, device) =>
                {
                    UsbAdded(device);
                };
            }
            // Set before the loop so that notifications raised by the auto-enabled handlers below
            // are sent instead of being dropped.
            notificationsEnabled = true;
            var featureList = coreInterop.HandleGetDevices();

            //First, check if onboard is in the list of available devices, if so send a new device notification
            foreach (var device in featureList.Devices)
                if (device.State != DeviceState.NoState)
                {
                    // Matches any device type whose name contains onboard in any letter case. This
                    // notification is addressed to the requesting client and goes out through
                    // SendNotification directly, not the gated sender.
                    if (device.DeviceType.ToString().ToLower().Contains("onboard"))
                    {
                        //Inform the UI that an Onboard device has been discovered
                        SendNotification(DeviceMessageTypes.Ids.OnboardDeviceReady, device, GetClientNotificationId(request.Header.ClientId));
                    }

                    //Check the state, if its not enabled AND this is an AutoEnable device, then enable it
                    if (device.State != DeviceState.Enabled && device.AutoEnable)
                    {
                        // Devices in NoState are skipped entirely. This auto-enable does not
                        // record the new state in the devices map, unlike the one in UsbAdded.
                        AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Auto-Enabling  " + device.Name);
                        //Enable the device
                        coreInterop.GetDeviceHandler(device).EnableDevice(device, SendNotificationIfEnabled);
                    }
                }
            // The reply is sent only after every listed device has been processed, so the client
            // waits for all auto-enables to finish.
            this.SendResponse(request, new EmptyNotification());
        }

        /// <summary>
        /// A FeatureSearch of FeaturesUnknown matches every device; any other value keeps only
        /// devices whose type lists that feature. States recorded in the devices map are then
        /// written onto the same objects already added to the response, so the filtered reply
        /// reports them too.
        /// </summary>
        private void HandleGetDevices(AhsokaServiceRequest request)
        {
            //Parse out the request type
            var devRequest = request.Message as DeviceInfoRequest;

            //Get the default list of devices
            var deviceList = coreInterop.HandleGetDevices();

            //Filter out what we need based on the request
            DeviceList response = new DeviceList();
            foreach (var dev in deviceList.Devices)
            {
                //Get the implemented features
                var implementedFeatures = DeviceInfo.GetSupportedServices(dev.DeviceType);

                if (devRequest.FeatureSearch == SupportedFeatures.FeaturesUnknown || global::System.Linq.Enumerable.Contains(implementedFeatures, devRequest.FeatureSearch))
                {
                    response.Devices.Add(dev);
                }
            }

            //Modify the state in the return object to match up with what we currently have
            foreach (var dev in deviceList.Devices)
            {
                // Devices never enabled or disabled through this service keep whatever state the
                // implementation reported.
                if (devices.TryGetValue(dev.Id, out var state))
                {
                    dev.State = state;
                }
            }

            this.SendResponse(request, response);
        }

        /// <summary>
        /// The handler runs before the state is recorded, so if EnableDevice throws, the map keeps
        /// its previous value. The reply carries no message.
        /// </summary>
        private void HandleDeviceEnabled(AhsokaServiceRequest request)
        {
            var requestedDevice = request.Message as DeviceInfo;
            DeviceHandlerBase handlerBase = coreInterop.GetDeviceHandler(requestedDevice);
            handlerBase.EnableDevice(requestedDevice, SendNotificationIfEnabled);
            devices[requestedDevice.Id] = DeviceState.Enabled;

            this.SendResponse(request, null);
        }
        /// <summary>
        /// Mirrors HandleDeviceEnabled, recording Disabled only after the handler returns.
        /// </summary>
        private void HandleDeviceDisabled(AhsokaServiceRequest request)
        {
            var requestedDevice = request.Message as DeviceInfo;
            DeviceHandlerBase handlerBase = coreInterop.GetDeviceHandler(requestedDevice);
            handlerBase.DisableDevice(requestedDevice, SendNotificationIfEnabled);
            devices[requestedDevice.Id] = DeviceState.Disabled;

            this.SendResponse(request, null);
        }
        /// <summary>
        /// This handler and the three below pass the payload straight to the implementation. A
        /// payload of the wrong type reaches it as null through the as cast.
        /// </summary>
        private void HandleGetUsbInfo(AhsokaServiceRequest message)
        {
            UsbInfo response = coreInterop.GetUsbInfo();
            this.SendResponse(message, response);
        }

        private void HandleSetUsbInfo(AhsokaServiceRequest message)
        {
            coreInterop.SetUsbInfo(message.Message as UsbInfo);
            this.SendResponse(message, null);
        }

        private void HandleSetRS485Config(AhsokaServiceRequest message)
        {
            coreInterop.SetRS485Config(message.Message as RS485ConfigNotification);
            this.SendResponse(message, null);
        }

        private void HandleUpdateTouchscreen(AhsokaServiceRequest message)
        {
            // Unlike SetUsbInfo and SetSerialConfig, this reply carries whatever the
            // implementation returns.
            var response = coreInterop.UpdateTouchTune(message.Message as TouchTuneInfo);
            this.SendResponse(message, response);
        }


        /// <summary>
        /// Runs from the USB watcher's add event, outside OnHandleServiceRequest. Vendor and
        /// product ids arrive as hex strings, so "1a2b" parses to 6699. Text that fails to parse,
        /// including values above FFFF, leaves the id at 0. Only devices the implementation
        /// recognises by that id pair are tracked, announced and possibly auto-enabled.
        /// </summary>
        void UsbAdded(UsbDevice device)
        {
            //Check if the serial port was a known registered device
            _ = UInt16.TryParse(device.ProductID, global::System.Globalization.NumberStyles.HexNumber, null, out ushort productId);
            _ = UInt16.TryParse(device.VendorID, global::System.Globalization.NumberStyles.HexNumber, null, out ushort vendorId);
            var deviceId = new UsbDeviceId() { ProductId = productId, VendorId = vendorId };
            var result = coreInterop.GetUsbDevice(deviceId);
            if (result != null)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Device Added VendorId: {vendorId} Product: {productId} - {device.DeviceName}");
                // Keyed by device name because UsbRemoved looks the ids up by name; a later add
                // with the same name replaces the entry.
                activeDevices[device.DeviceName] = deviceId;
                //Device was found in the list, so lets send a message to subscribers.
                SendNotificationIfEnabled(DeviceMessageTypes.Ids.UsbDeviceAdded, new UsbDeviceInfo
                {
                    ProductId = productId,
                    VendorId = vendorId,
                    DevicePath = device.DeviceName,
                    DeviceInfo = result,
                });

                // Auto-enable happens only after the UsbDeviceAdded notification has been sent.
                if (result.AutoEnable)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Auto-Enabling  " + result.Name);
                    //Enable the device
                    var handler = coreInterop.GetDeviceHandler(result);
                    handler.EnableDevice(result, SendNotificationIfEnabled);

                    // Locked here because this event runs outside the request lock that guards
                    // every other access to the map.
                    lock (devices)
                        devices[result.Id] = DeviceState.Enabled;
                }
            }
        }
        /// <summary>
        /// Ignores removals of devices that UsbAdded never recorded. Known ones are dropped from
        /// the name map first, then looked up again by their stored ids, and the removal
        /// notification goes out only if the implementation still recognises them. The devices
        /// state map is left unchanged.
        /// </summary>
        void UsbRemoved(UsbDevice device)
        {
            if (activeDevices.TryGetValue(device.DeviceName, out var deviceId))
            {
                activeDevices.Remove(device.DeviceName);
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Device Removed VendorId: {deviceId.VendorId} Product: {deviceId.ProductId} - {device.DeviceName}");

                var result = coreInterop.GetUsbDevice(deviceId);
                if (result != null)
                {
                    //Device was found in the list, so lets send a message to subscribers.
                    SendNotificationIfEnabled(DeviceMessageTypes.Ids.UsbDeviceRemoved, new UsbDeviceInfo
                    {
                        ProductId = deviceId.ProductId,
                        VendorId = deviceId.VendorId,
                        DevicePath = device.DeviceName,
                        DeviceInfo = result,
                    });
                }
            }
        }
    }
}
