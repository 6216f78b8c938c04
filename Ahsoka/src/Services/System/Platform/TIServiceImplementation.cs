/*
 * Implements the platform service for a second Linux board. It shares the model, reboot, shutdown
 * and boot-logo steps with the ST form. It reads the serial number from the eMMC
 * card-identification register and the temperature from the generic thermal zone. Brightness reads
 * always report 100. Platform versions hold only the kernel release from uname -r, because
 * GetScreenInfo returns an empty dictionary.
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
class TIServiceImplementation : IServiceImplementation
{
    public const string NativeLibraryName = "AhsokaLib/Ahsoka.Services.ST.so";

    const string firmwareModelNumberPath = @"/sys/firmware/devicetree/base/model";
    /// <summary>
    /// The CID of the mmcblk0 card, read as the hardware serial number.
    /// </summary>
    const string firmwareSerialNumberPath = "/sys/block/mmcblk0/device/cid";
    
    string IServiceImplementation.GetHardwareModel()
    {
        return File.ReadAllText(firmwareModelNumberPath).Trim();
    }

    string IServiceImplementation.GetHardwareSerialNumber()
    {
        return File.ReadAllText(firmwareSerialNumberPath).Trim().Replace("\0", "");
    }

    private void BuzzerInit()
    {
    }

    void IServiceImplementation.SetBrightness(int percent)
    {
        if (percent < 0)
        {
            percent = 0;
            return;
        }

        if (percent > 100)
        {
            percent = 100;
        }
    }

    int IServiceImplementation.GetBrightness()
    {
        return 100;
    }

    void IServiceImplementation.Reboot()
    {
        LinuxSystemUtilities.Reboot();
    }

    void IServiceImplementation.ShutdownApplication(int shutDownCode)
    {
        AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Requesting Application Service Shut Down...");
        ProcessUtility.RunProcessAsync("systemctl", "stop Ahsoka.Application", null, null, CancellationToken.None);
        // Exits right after starting the systemctl stop, without awaiting it.
        Environment.Exit(shutDownCode);
    }

    static Dictionary<string, string> GetScreenInfo()
    {
        return [];
    }

    public double GetCPUTemp()
    {
        var path = "/sys/devices/virtual/thermal/thermal_zone0/temp";
        if(File.Exists(path))
        {
            var temp = int.Parse(File.ReadAllText(path));
            // thermal_zone0/temp reports millidegrees Celsius, so 52000 returns 52.0; without the
            // file the result is 0.
            return temp/1000.0;
        }

        return 0;
    }

    public Dictionary<string, string> GetPlatformVersions()
    {
        // The kernel release string is what gets stored under the BSPVersion key.
        ProcessUtility.RunProcessScript("uname -r", "", out var result, out var error);

        var screenInfo = new Dictionary<string, string>
        {
            { SystemServiceMessages.BSPVersion, result.Replace("BSP Version:", "").Trim() }
        };
        
        foreach (var info in GetScreenInfo())
        {
            screenInfo.Add(info.Key, info.Value);
        }

        return screenInfo;
    }

    readonly string[] logoFileTypes = [".png" , ".jpg"];
    void IServiceImplementation.SetBootLogo(string logoPath)
    {
        // Only existing .png or .jpg files are copied; anything else returns without error.
        if (!File.Exists(logoPath) || !logoFileTypes.Any(x => logoPath.EndsWith(x)))
        {
            return;
        }
        
        var destination = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.BootLogoFileName, 
            true)!;
        
        File.Copy(logoPath, destination, true);
    }
}
