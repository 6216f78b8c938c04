/*
 * Provides the desktop form of the platform service: on Windows the hardware model and serial
 * number come from wmic queries, and elsewhere fixed strings are returned. Brightness and CPU
 * temperature report constants, the version map is empty, and reboot does nothing. Shutdown ends
 * the current process with the requested exit code. The boot logo is copied into the installer
 * path, and its folder is created first if needed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Ahsoka.System;
using Ahsoka.System.Hardware;
using static Ahsoka.System.SystemInfo;
using Ahsoka.Utility;

namespace Ahsoka.Services.System.Platform;

[ExcludeFromCodeCoverage]
class DesktopServiceImplementation : IServiceImplementation
{
    public string GetHardwareSerialNumber()
    {
        return OperatingSystem.IsWindows() ? GetWMICValue("bios get serialnumber") : "12345678";
    }

    public string GetHardwareModel()
    {
        return OperatingSystem.IsWindows() ? GetWMICValue("csproduct get name") : "Generic Desktop";
    }

    public void SetBrightness(int percent)
    {
    }

    public int GetBrightness()
    {
        return 100;
    }

    /// <summary>
    /// Runs wmic with the given query, drops the header line and joins the rest; output
    /// "SerialNumber  \r\nABC123  \r\n\r\n" becomes "ABC123".
    /// </summary>
    private static string GetWMICValue(string args)
    {
        var processStartInfo = new ProcessStartInfo
        {
            FileName = "wmic",
            Arguments = args,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };

        var proc = Process.Start(processStartInfo);
        // Standard output is read to the end before waiting for exit so the child cannot block on
        // a full pipe.
        var output = proc.StandardOutput.ReadToEnd();

        proc.WaitForExit();

        return output[output.IndexOf("\r\n")..].Replace("\r", "").Replace("\n", "").Trim();
    }

    void IServiceImplementation.Reboot()
    {
        return;
    }

    void IServiceImplementation.ShutdownApplication(int shutDownCode)
    {
        Environment.Exit(shutDownCode);
        return;
    }

    public double GetCPUTemp()
    {
        return 0;
    }

    public Dictionary<string, string> GetPlatformVersions()
    {
        return [];
    }

    void IServiceImplementation.SetBootLogo(string logoPath)
    {
        if (!File.Exists(logoPath))
        {
            throw new FileNotFoundException("Logo Path does not Exist");
        }

        var destination = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.BootLogoFileName, 
            true)!;
        
        // A missing destination folder is created here so the copy below has somewhere to write.
        if (!Directory.Exists(Path.GetDirectoryName(destination)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destination)!);    
        }
        
        File.Copy(logoPath, destination, true);
    }
}
