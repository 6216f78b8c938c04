/*
 * Hand-run checks for SystemService and DeviceService on real hardware, printing results to the
 * console. Each entry point creates a client, subscribes a notification printer, starts it, runs
 * its checks and then stops all runtime endpoints.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Device;
using Ahsoka.Services.System.Platform;
using Ahsoka.System;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Ahsoka.Services.System.Platform
{
    [ExcludeFromCodeCoverage]
    internal class SystemTests
    {
        public static void TestSystemService()
        {
            Console.WriteLine("Starting Runtimes for SystemService Test");
            var client = new SystemServiceClient();
            client.NotificationReceived += SystemClient_NotificationReceived;
            client.Start();
            BrightnessTest(client);
            AhsokaRuntime.Default.StopAllEndPoints();
        }

        public static void TestDeviceService()
        {
            Console.WriteLine("Starting Runtimes for DeviceService Test");
            var client = new DeviceServiceClient();
            client.NotificationReceived += DeviceClient_NotificationReceived;
            client.Start();
            // With the constant false, the USB role swap is skipped and only the touchscreen
            // update runs.
            bool doAlwaysRun = (false);
            if (doAlwaysRun)
            {
                USBTest(client);
            }

            TestUpdateTouchscreen(client);
            AhsokaRuntime.Default.StopAllEndPoints();
        }

        /// <summary>
        /// Switches the USB-C port to host mode with a mount point for 20 seconds, then back to
        /// device mode with an empty mount point. Each change is followed by a short pause and a
        /// GetUsbInfo query.
        /// </summary>
        private static void USBTest(DeviceServiceClient client)
        {
            Thread.Sleep(1000);
            Console.WriteLine("Starting USB Role Swapping Test in SystemService");
            client.GetUsbInfo();
            Thread.Sleep(1000);

            Console.WriteLine("Setting USB-C port to Host mode for 20 seconds. Check for USB Stick");
            var newUsbInfo = new UsbInfo {Mode = UsbMode.Host, MountPoint = "/mnt/stick"};
            client.SetUsbInfo(newUsbInfo);
            Thread.Sleep(100);
            client.GetUsbInfo();
            Thread.Sleep(20000);

            Console.WriteLine("Setting USB-C port to Device mode. Check for Gadget connection");
            newUsbInfo.Mode = UsbMode.Device;
            newUsbInfo.MountPoint = "";
            client.SetUsbInfo(newUsbInfo);
            Thread.Sleep(100);
            client.GetUsbInfo();

            Console.WriteLine("Completed USB Role Swapping Test in DeviceService");
        }

        /// <summary>
        /// Sets brightness from 0 to 100 in 101 steps, printing the reply and querying after each
        /// step. At 70 ms per step the sweep takes about 7 seconds plus the initial 1-second pause.
        /// </summary>
        private static void BrightnessTest(SystemServiceClient client)
        {
            Console.WriteLine("Starting Backlight Test in SystemService");
            client.GetBrightness();
            Thread.Sleep(1000);
            var brightnessSetting = new BrightnessInfo();
            for (int i = 0; i <= 100; i++)
            {
                brightnessSetting.Percentage = i;
                var settingReply = client.SetBrightness(brightnessSetting);
                Console.WriteLine($"Set brightness to {brightnessSetting.Percentage}%, response {settingReply.Percentage}%");
                client.GetBrightness();
                Thread.Sleep(70);
            }

            Console.WriteLine("Completed Backlight Test in SystemService");
        }

        /// <summary>
        /// Prints only GetBrightness notifications and ignores every other id.
        /// </summary>
        private static void SystemClient_NotificationReceived(object sender,
            NotificationEventArgs<SystemMessageTypes.Ids> e)
        {
            if (e.TransportId == SystemMessageTypes.Ids.GetBrightness)
            {
                var brightnessInfo = e.NotificationObject as BrightnessInfo;
                Console.WriteLine($"Current Brightness is: {brightnessInfo.Percentage}");
            }
        }

        /// <summary>
        /// Prints only GetUsbInfo notifications and ignores every other id.
        /// </summary>
        private static void DeviceClient_NotificationReceived(object sender,
            NotificationEventArgs<DeviceMessageTypes.Ids> e)
        {
            if (e.TransportId == DeviceMessageTypes.Ids.GetUsbInfo)
            {
                var usbInfo = e.NotificationObject as UsbInfo;
                Console.WriteLine($"Current USB Mode is: {usbInfo.Mode}");
            }
        }

        /// <summary>
        /// Calls UpdateTouchTune three times with fixed paths under /home/root: with both
        /// configuration and firmware, with configuration only, and with neither file. Status and
        /// reason are printed after each call, with a 1-second pause between calls.
        /// </summary>
        private static void TestUpdateTouchscreen(DeviceServiceClient client)
        {
            Console.WriteLine("Testing UpdateTouchscreen function calls...");

            var cfgFileName = "/home/root/maxtouch.cfg";
            var fwFileName = "/home/root/maxtouch.fw";
            var result = client.UpdateTouchTune(new TouchTuneInfo
            {
                ConfigurationFileName = cfgFileName,
                FirmwareFileName = fwFileName,
            });
            Console.WriteLine($"Status = {result.ReplyStatus}");
            Console.WriteLine("Reason = " + result.ReplyReason);
            Console.WriteLine("Tested UpdateTouchscreen configuration and firmware update...\n");
            Thread.Sleep(1000);

            result = client.UpdateTouchTune(new TouchTuneInfo {ConfigurationFileName = cfgFileName});
            Console.WriteLine($"Status = {result.ReplyStatus}");
            Console.WriteLine("Reason = " + result.ReplyReason);
            Console.WriteLine("Tested UpdateTouchscreen configuration update...\n");
            Thread.Sleep(1000);

            result = client.UpdateTouchTune(new TouchTuneInfo());
            Console.WriteLine($"Status = {result.ReplyStatus}");
            Console.WriteLine("Reason = " + result.ReplyReason);
            Console.WriteLine("Tested UpdateTouchscreen update, id only...\n");
            Thread.Sleep(1000);

            Console.WriteLine("Completed UpdateTouchscreen in SystemService");
        }
    }
}
