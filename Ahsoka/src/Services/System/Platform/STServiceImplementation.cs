/*
 * Implements the platform service for a Linux board by reading and writing sysfs files: the
 * device-tree model and serial number, the backlight level, the thermal-zone temperature and
 * touch-controller details. Platform versions combine the output of the bsp-info script with the
 * touch data from GetScreenInfo, where a value that cannot be read falls back to "DNE". Reboot
 * goes through LinuxSystemUtilities, and shutdown asks systemctl to stop the application unit
 * before the process exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using static Ahsoka.System.SystemInfo;
using Ahsoka.Utility;

namespace Ahsoka.Services.System.Platform;

[ExcludeFromCodeCoverage]
class STServiceImplementation : IServiceImplementation
{
    const string firmwareModelNumberPath = @"/sys/firmware/devicetree/base/model";

    const string firmwareSerialNumberPath = @"/sys/firmware/devicetree/base/serial-number";

    // Textual version string, e.g. 1.AE
    const string driverFirmwareVersionPath = @"/sys/devices/platform/soc/5c002000.i2c/i2c-0/0-004a/fw_version";

    // Textual version string, e.g. 1
    const string driverHardwareVersionPath = @"/sys/devices/platform/soc/5c002000.i2c/i2c-0/0-004a/hw_version";
    
    // Textual configuration CRC string, e.g. 008B55
    const string driverConfigurationPath = @"/sys/devices/platform/soc/5c002000.i2c/i2c-0/0-004a/config_crc";
    
    const string driverObjectInfoPath = @"/sys/bus/i2c/drivers/atmel_mxt_ts/0-004a/object";

    const string backlightDriverPath =
        @"/sys/devices/platform/panel_backlight/backlight/panel_backlight";


    string IServiceImplementation.GetHardwareModel()
    {
        return File.ReadAllText(firmwareModelNumberPath).Trim();
    }

    string IServiceImplementation.GetHardwareSerialNumber()
    {
        // Device-tree string properties end in a NUL, which Trim does not treat as white space, so
        // it is removed explicitly.
        return File.ReadAllText(firmwareSerialNumberPath).Trim().Replace("\0", "");
    }

    void IServiceImplementation.SetBrightness(int percent)
    {
        if (percent < 0)
        {
            percent = 0;
        }
        else if (percent > 100)
        {
            percent = 100;
        }

        var maxBrightness = int.Parse(File.ReadAllText(Path.Combine(backlightDriverPath, "max_brightness")));
        // Converts the clamped percent into a raw level, rounded up; with max_brightness 255 and
        // 50 percent, 50 / (100/255) = 127.5 becomes 128.
        var brightnessVal = (int)Math.Ceiling((double)(percent / (100f / maxBrightness)));
        File.WriteAllText(Path.Combine(backlightDriverPath, "brightness"), brightnessVal.ToString());
    }

    int IServiceImplementation.GetBrightness()
    {
        using (new AhsokaStopwatch(nameof(IServiceImplementation.GetBrightness)))
        { 
            var maxBrightness = int.Parse(File.ReadAllText(Path.Combine(backlightDriverPath, "max_brightness")));
            var brightnessVal = File.ReadAllText(Path.Combine(backlightDriverPath, "brightness"));
            // Scales the raw level back to a percent, rounded down; level 128 of 255 gives 50.19
            // and returns 50, so that value written by SetBrightness reads back unchanged.
            return (int)Math.Floor((double)(int.Parse(brightnessVal) * (100f / maxBrightness)));
        }
    }

    void IServiceImplementation.Reboot()
    {
        LinuxSystemUtilities.Reboot();
    }

    void IServiceImplementation.ShutdownApplication(int shutDownCode)
    {
        AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Requesting Application Service Shut Down...");
        // The stop request is started without being awaited, and the process then exits with the
        // given code.
        ProcessUtility.RunProcessAsync("systemctl", "stop Ahsoka.Application", null, null, CancellationToken.None);
        Environment.Exit(shutDownCode);
    }

    /// <summary>
    /// Returns the touch controller's vendor and product IDs, firmware and hardware versions and
    /// configuration CRC, keyed by the SystemServiceMessages parameter names; any value that cannot
    /// be read or parsed stays "DNE".
    /// </summary>
    internal static Dictionary<string, string> GetScreenInfo()
    {
        var vendorId = "DNE";
        var productId = "DNE";
        try
        {
            // Check driver info for touch controller
            var str = File.ReadAllText(driverObjectInfoPath);
            // Takes the 11 characters after the "T38:" line, which hold four space-separated byte
            // values.
            var strValues = str.Substring(str.IndexOf("T38:\n") + "T38:\n".Length,
                11).Split(' ');

            // extract touch controller device info            
            vendorId = "0x" + strValues[1] + strValues[0];
            // Each ID is two bytes stored low byte first, so "01 02 03 04" gives vendor 0x0201 and
            // product 0x0403.
            productId = "0x" + strValues[3] + strValues[2];
        }
        catch
        {
            // ignored
        }

        var firmwareVersion = "DNE";
        var hardwareVersion = "DNE";
        var touchConfigurationCRC = "DNE";
        try
        {
            // extract touch controller version info
            firmwareVersion = File.ReadAllText(driverFirmwareVersionPath);
            hardwareVersion = File.ReadAllText(driverHardwareVersionPath);
            // One try block covers all three reads, so a failure leaves the failing value and
            // every value after it at "DNE".
            touchConfigurationCRC = File.ReadAllText(driverConfigurationPath);
        }
        catch
        {
            // ignored
        }

        var screenInfo = new Dictionary<string, string>
        {
            { SystemServiceMessages.TouchVendorID, vendorId },
            { SystemServiceMessages.TouchProductID, productId },
            { SystemServiceMessages.TouchHardwareVersion, hardwareVersion },
            { SystemServiceMessages.TouchFirmwareVersion, firmwareVersion },
            { SystemServiceMessages.TouchConfigCRC, touchConfigurationCRC }
        };

        return screenInfo;
    }

    public double GetCPUTemp()
    {
        var path = "/sys/devices/virtual/thermal/thermal_zone0/hwmon0/temp1_input";
        if (File.Exists(path))
        {
            var temp = int.Parse(File.ReadAllText(path));
            // The sysfs value is in millidegrees Celsius, so 45000 becomes 45.0; a missing file
            // yields 0.
            return temp/1000.0;
        }

        return 0;
    }

    public Dictionary<string, string> GetPlatformVersions()
    {
        // Get BSP Version
        ProcessUtility.RunProcessScript("bsp-info -v", "", out var result, out var error);

        var screenInfo = new Dictionary<string, string>
        {
            {SystemServiceMessages.BSPVersion, result.Replace("BSP Version:", "").Trim() }
        };
        
        // The touch keys all differ from BSPVersion, so Add never meets a duplicate key.
        foreach (var info in GetScreenInfo())
        {
            screenInfo.Add(info.Key, info.Value);
        }

        return screenInfo;
    }

    readonly string[] logoFileTypes = [".png" , ".jpg"];
    void IServiceImplementation.SetBootLogo(string logoPath)
    {
        // Missing files and names not ending in .png or .jpg (matched case-sensitively) are
        // ignored without error.
        if (!File.Exists(logoPath) || !logoFileTypes.Any(x => logoPath.EndsWith(x)))
        {
            return;
        }

        var destination = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.BootLogoFileName, 
            true)!;
        
        // Overwrites any existing logo; unlike the desktop form, the destination folder is not
        // created here.
        File.Copy(logoPath, destination, true);
    }
}
