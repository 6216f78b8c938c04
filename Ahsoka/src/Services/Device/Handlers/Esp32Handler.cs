/*
 * Brings up an onboard ESP32 module attached to the platform's MMC controller by running Linux
 * shell commands, reports its state from the controller's runtime power status, and installs its
 * firmware either locally or over SSH. Init activates the module on a background task and then
 * sends OnboardDeviceReady. EnableDevice raises a GPIO line, triggers a card rescan, then polls
 * the state before handing off to the base class. DisableDevice undoes those steps. Firmware is
 * read from ESPFirmware.zip in the platform resource path and installed by the bundled
 * esp32_init.sh script.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using Ahsoka.Services.Install;

namespace Ahsoka.Services.Device.Handlers;

using global::System;
using global::System.Threading;
using global::System.Threading.Tasks;
using Ahsoka.Services.Device;
using Renci.SshNet;


/// <summary>
/// Placeholder to identify the Esp32 devices when plugged in
/// </summary>
internal class Esp32Handler : DeviceHandlerBase
{
    private readonly object syncRoot = new object();
    internal Esp32Handler()
    {
        // Marks this handler as having firmware, which GetFirmwareData and the install methods
        // below supply.
        SupportsFirmware = true;
    }

    /// <summary>
    /// Returns an empty USB id list at once, while activation, the state read and the notification
    /// run later on a pool thread, so the device node may not exist yet when this returns.
    /// </summary>
    internal override List<UsbDeviceId> Init(DeviceInfo deviceInfo, Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification)
    {
        Task.Run(() =>
        {
            ActivateESPModule();
            deviceInfo.State = GetDeviceState();
            sendNotification(DeviceMessageTypes.Ids.OnboardDeviceReady, deviceInfo, null);
        });

        return new List<UsbDeviceId>();
    }

    /// <summary>
    /// Maps the controller's runtime power status to a DeviceState: a missing file gives Ready,
    /// text containing "active" gives Enabled, and anything else, such as "suspended", gives
    /// Disabled.
    /// </summary>
    internal override DeviceState GetDeviceState()
    {
        // ESP Device Node
        var deviceNode = "/sys/devices/platform/soc/48004000.mmc/power/runtime_status";
        // An absent status node yields Ready rather than Disabled.
        if (!Path.Exists(deviceNode))
        {
            return DeviceState.Ready; 
        }

        var status = File.ReadAllText(deviceNode);
        
        if (status.Contains("active"))
        {
            return DeviceState.Enabled;
        }
        
        return DeviceState.Disabled;
        
    }

    internal override void EnableDevice(DeviceInfo deviceInfo, Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification)
    {
        // Already enabled means nothing is done and no notification is sent.
        if (GetDeviceState() == DeviceState.Enabled)
        {
            return;
        }

        Task.Run(() =>
            {
                using (new AhsokaStopwatch("ESP Init"))
                {
                    EnableESPDevice();
                    // Polls up to 20 times, 100 ms apart, so about 2 seconds after the 1 second
                    // wait inside EnableESPDevice. Only a poll that sees Enabled calls
                    // base.EnableDevice. If the device never turns active, the loop just ends and
                    // no notification is sent.
                    for (int i = 0; i < 20; i++)
                    {
                        if (GetDeviceState() == DeviceState.Enabled)
                        {
                            base.EnableDevice(deviceInfo, sendNotification);
                            return;
                        }
                        AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Waiting for ESP Device");
                        
                        Thread.Sleep(100);
                    }
                }
            }
        );
    }

    internal override void DisableDevice(DeviceInfo deviceInfo, Action<DeviceMessageTypes.Ids, object, byte[]> sendNotification)
    {
        DisableESPDevice();
        base.DisableDevice(deviceInfo, sendNotification);
    }

    /// <summary>
    /// Recreates /dev/esps0 as a character device with mode 0666 and then loads the esp32_sdio
    /// kernel module. Output and errors from both commands are only logged and never thrown.
    /// </summary>
    private static void ActivateESPModule()
    {
        var output = string.Empty;
        var error = string.Empty;

        ProcessUtility.RunProcess("/bin/sh",
            "-c \"rm -f /dev/esps0 ; /bin/mknod -m 0666 /dev/esps0 c 221 0\"", null,
            out output, out error);
        if (output != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network log: " + output);
        }

        if (error != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network error: " + error);
        }

        ProcessUtility.RunProcess("/bin/sh",
            "-c \"/sbin/modprobe esp32_sdio\"", null,
            out output, out error);
        if (output != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network log: " + output);
        }

        if (error != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network error: " + error);
        }
    }

    private static void EnableESPDevice()
    {
        var output = string.Empty;
        var error = string.Empty;

        ProcessUtility.RunProcess("/bin/sh",
            "-c \"gpioset gpiochip2 15=1\"", null,
            out output, out error);
        if (output != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network log: " + output);
        }

        if (error != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network error: " + error);
        }

        Thread.Sleep(1000);
        
        ProcessUtility.RunProcess("/bin/sh",
            "-c \"echo 1 > /sys/devices/platform/soc/48004000.mmc/manual_detect_card_change\"", null,
            out output, out error);
        if (output != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network log: " + output);
        }

        if (error != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network error: " + error);
        }
    }

    /// <summary>
    /// Reverses EnableESPDevice: the GPIO line goes low and 0 is written to the card-detect
    /// control, with no wait between the two. Errors are only logged.
    /// </summary>
    private static void DisableESPDevice()
    {
        var output = string.Empty;
        var error = string.Empty;

        ProcessUtility.RunProcess("/bin/sh",
            "-c \"gpioset gpiochip2 15=0\"", null,
            out output, out error);
        if (output != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network log: " + output);
        }

        if (error != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network error: " + error);
        }

        ProcessUtility.RunProcess("/bin/sh",
            "-c \"echo 0 > /sys/devices/platform/soc/48004000.mmc/manual_detect_card_change\"", null,
            out output, out error);
        if (output != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network log: " + output);
        }

        if (error != "")
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Network error: " + error);
        }
    }

    /// <summary>
    /// Returns the raw bytes of ESPFirmware.zip, or null when the file is absent, so callers must
    /// handle null.
    /// </summary>
    internal override byte[] GetFirmwareData(PlatformFamily platformFamily, string platformQualifier)
    {
        var fw = Path.Combine(PlatformSupportPathInfo.GetPlatformResourcePath(platformFamily), $"ESPFirmware.zip");
        if (File.Exists(fw))
        {
            return File.ReadAllBytes(fw);
        }

        return null;
    }

    internal override void InstallLocal(string fwFile, LocalProgress<InstallLogInfo> progress)
    {
        // A fresh GUID-named folder under the system temp path keeps each install's extracted
        // files separate.
        var espdir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        progress.Report(new InstallLogInfo()
        {
            LogMessageType = LogMessageType.Information, LogMessage = "Installing ESP Firmware"
        });
        
        ZipFile.ExtractToDirectory(fwFile, espdir);
        // The script runs with espdir as its working directory and gets espdir as a single-quoted
        // argument. Each embedded quote becomes '\'' so the path stays one shell word; for example
        // /tmp/a'b is passed as '/tmp/a'\''b'.
        ProcessUtility.RunProcess("/bin/sh",
            "-c \"chmod +x ./ESPFirmware/esp32_init.sh ; ./ESPFirmware/esp32_init.sh '" + espdir.Replace("'", "'\\''") + "'\"", espdir,
            out var output, out var error);
        // Any text on standard error counts as failure and throws before the completion report and
        // the base install.
        if (error != "")
        {
            throw new Exception(error);
        }

        progress.Report(new InstallLogInfo()
        {
            LogMessageType = LogMessageType.Information, LogMessage = "ESP Firmware Completed"
        });
        Directory.Delete(espdir, true);

        base.InstallLocal(fwFile, progress);
    }

    /// <summary>
    /// Uploads the firmware bytes by SCP to firmware.zip inside a new /tmp/&lt;guid&gt; folder on
    /// the target. It then unzips the archive, deletes the zip, makes esp32_init.sh executable,
    /// runs it with the folder as its argument, and removes the folder.
    /// </summary>
    public void
        InstallRemote(HardwareInfo info, SshClient sshClient, ScpClient scpClient, IProgress<string> progress)
    {
        
        progress.Report("");
        progress.Report("Adding network Firmware");

        byte[] fmData = GetFirmwareData(info.PlatformFamily, info.PlatformQualifier);

        // A missing firmware package throws before anything is created on the target.
        if (fmData == null)
            throw new Exception($"ESP Firmware Package (firmware.zip) is missing from the resources directory");

        if (fmData != null)
        {
            var path = $"/tmp/{Guid.NewGuid()}";
            var toPath = $"{path}/firmware.zip";
            var result = sshClient.RunCommand("mkdir -p " + path);
            // Any output from mkdir is treated as an error.
            if (result.Result != string.Empty)
                throw new Exception(result.Result);

            using (var ms = new MemoryStream(fmData))
            {
                scpClient.Upload(ms, toPath);
                progress.Report("   100% Uploaded");
                progress.Report("");
                progress.Report("Unziping Firmware on Target");
                // The unzip output is only passed to progress and is not checked.
                var unzipResult = sshClient.RunCommand("unzip " + toPath + " -d " + path);
                progress.Report(unzipResult.Result);
                progress.Report("Removing Temp File");
                var delResult = sshClient.RunCommand("rm " + toPath);
                if (delResult.Error != string.Empty)
                    throw new Exception(delResult.Result);
                progress.Report("Granting Execute to Install Script");
                result = sshClient.RunCommand("chmod +x " + path + "/ESPFirmware/esp32_init.sh");
                progress.Report("Installing Network Firmware");
                result = sshClient.RunCommand(path + "/ESPFirmware/esp32_init.sh " + path);
                // Error output from the install script aborts the install before the temp folder
                // is removed.
                if (result.Error != string.Empty)
                    throw new Exception(result.Error);

                result = sshClient.RunCommand("rm -r " + path);
                if (result.Result != string.Empty)
                    throw new Exception(result.Result);
            }
        }

        
    }
}
