/*
 * Provides the default device-handler behaviour and the factory that maps a DeviceTypes value to a
 * concrete handler. The base enable and disable methods set DeviceInfo.State and then raise
 * DeviceEnabled or DeviceDisabled through the optional callback. Subclasses such as
 * CellularHandler do their hardware work first and then call these. The firmware methods and
 * GetDeviceState are inert defaults for handlers without such support.
 */
using System;
using System.Collections.Generic;
using Ahsoka.Services.Install;
using Ahsoka.System;
using Ahsoka.Utility;

namespace Ahsoka.Services.Device.Handlers
{
    internal class DeviceHandlerBase
    {
        /// <summary>
        /// This property is init-only, so it can be set only in an object initializer or a
        /// constructor.
        /// </summary>
        internal bool SupportsFirmware { get; init; }
        /// <summary>
        /// Returns the USB vendor/product ids the handler wants matched; the base class claims
        /// none.
        /// </summary>
        internal virtual List<UsbDeviceId> Init(DeviceInfo deviceInfo, Action<DeviceMessageTypes.Ids,object,byte[]> sendNotification)
        {
            return new List<UsbDeviceId>();
        }

        internal virtual void EnableDevice(DeviceInfo deviceInfo, Action<DeviceMessageTypes.Ids,object, byte[]> sendNotification)
        {
            deviceInfo.State = DeviceState.Enabled;
            // The null-conditional call lets callers pass no callback. The DeviceInfo itself is
            // the payload, and no extra bytes are sent.
            sendNotification?.Invoke(DeviceMessageTypes.Ids.DeviceEnabled, deviceInfo, null);
        }

        internal virtual void DisableDevice(DeviceInfo deviceInfo, Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification)
        {
            deviceInfo.State = DeviceState.Disabled;
            sendNotification?.Invoke(DeviceMessageTypes.Ids.DeviceDisabled, deviceInfo, null);
        }

        public static DeviceHandlerBase GetDeviceHandler(DeviceTypes deviceTypes)
        {
            // Any type without a case, including unknown types and IoControlModule, gets null, so
            // callers must check the result before use.
            switch (deviceTypes)
            {
                
                case DeviceTypes.OnboardWirelessComboModule:
                    return new Esp32Handler();
                case DeviceTypes.OnboardWifiModule:
                    return new WiFiModuleHandler();
                case DeviceTypes.OnboardBtModule:
                    return new BTModuleHandler();
                case DeviceTypes.OnboardEthernet:
                    return new EthernetHandler();
                case DeviceTypes.UsbCellularNetwork:
                    return new CellularHandler();
                case DeviceTypes.DeviceTypeUnknown:
                case DeviceTypes.IoControlModule:
                default:
                    return null;
            }
        }

        /// <summary>
        /// A null return means no firmware image is offered, and InstallLocal ignores its
        /// arguments.
        /// </summary>
        internal virtual byte[] GetFirmwareData(PlatformFamily platformFamily, string platformQualifier) { return null; }
        internal virtual void InstallLocal(string fwFile, LocalProgress<InstallLogInfo> log)
        {}
        internal virtual DeviceState GetDeviceState()
        {
            return DeviceState.NoState;
        }
    }
}
