/*
 * Controls a USB cellular modem by running qmicli against a fixed control device through /bin/sh
 * and reading its text output. Init reports the one USB vendor/product id pair this handler
 * claims. GetDeviceState maps the modem's reported operating mode to a DeviceState. The enable and
 * disable overrides switch the operating mode and then delegate to the base class, which records
 * the new state and sends the notification.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.Utility;
using System;
using System.IO;
using System.Collections.Generic;

namespace Ahsoka.Services.Device.Handlers
{
    internal class CellularHandler : DeviceHandlerBase
    {
        /// <summary>
        /// This is the control node that every qmicli command here targets. GetDeviceState checks
        /// that it exists before querying.
        /// </summary>
        string device = "/dev/cdc-wdm0";

        internal override List<UsbDeviceId> Init(DeviceInfo deviceInfo, Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification)
        {
            // The base call returns an empty list and is made only for its side effects; the list
            // built below is what gets returned.
            base.Init(deviceInfo, sendNotification);

            return new List<UsbDeviceId>() 
            { 
                new UsbDeviceId()
                {
                    VendorId = 0x1bc7,
                    ProductId = 0x1031
                }
            };
        }

        internal override DeviceState GetDeviceState()
        {
            // Without the control node the modem is treated as absent, and no command is run.
            if (!Path.Exists(device)) return DeviceState.NoState;

            string run_command = "qmicli -d " + device + "  --dms-get-operating-mode";
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, run_command);

            ProcessUtility.RunProcess("/bin/sh", "-c \"" + run_command, null, out string log_string, out string error_string, -1);

            // Only output containing the quoted word online counts as enabled. Any other mode,
            // empty output or a failed command yields Disabled.
            if (log_string.Contains("'online'")) return DeviceState.Enabled;
            return DeviceState.Disabled;
        }

        internal override void DisableDevice(DeviceInfo deviceInfo, Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification)
        {
            string run_command = "qmicli -d " + device + " --dms-set-operating-mode='persistent-low-power'";
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, run_command);

            ProcessUtility.RunProcess("/bin/sh", "-c \"" + run_command, null, out string log_string, out string error_string, -1);

            // The output is logged only when the success text is missing, and stderr only when it
            // is non-empty. Neither case stops the method.
            if (!log_string.Contains("Operating mode set successfully"))
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "CellularHandler log: " + log_string);
            if (error_string != "")
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "CellularHandler error: " + error_string);

            // This runs regardless of the command's result, so State becomes Disabled and
            // DeviceDisabled is sent even when qmicli did not report success.
            base.DisableDevice(deviceInfo, sendNotification);
        }

        internal override void EnableDevice(DeviceInfo deviceInfo, Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification)
        {
            string run_command = "qmicli -d " + device + " --dms-set-operating-mode='online'";
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, run_command);

            ProcessUtility.RunProcess("/bin/sh", "-c \"" + run_command, null, out string log_string, out string error_string, -1);

            if (!log_string.Contains("Operating mode set successfully"))
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "CellularHandler log: " + log_string);
            if (error_string != "")
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "CellularHandler error: " + error_string);

            // As in the disable path, the state change and the DeviceEnabled notification follow
            // whether or not the mode change succeeded.
            base.EnableDevice(deviceInfo, sendNotification);
        }
    }
}
