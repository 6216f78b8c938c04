using System;
using System.IO;
using System.Threading;
using Ahsoka.ServiceFramework;
using Ahsoka.Services.System;
using Ahsoka.System;

namespace Ahsoka.Tests;

/// <summary>
/// Commands against a target: this machine's own SystemService (the fixed port 5001 the commands use, so one class)
/// and the SSH target .ci/services-ahsoka.sh started; then the `Test` scripts on this machine.
/// </summary>
public class TargetCommandTests
{
    [Fact]
    public void LoadApplicationUploadsThePackageToTheTargetsWatchFolder()
    {
        var folder = CommandLineJobTests.MakeApplication("load");
        Assert.Equal(0, Target.Run("Package", folder).Code);
        var opv = Path.Combine(folder, "out", "App.opv");
        var connection = Target.Write(folder, "target.json", """{ "hostName": "127.0.0.1" }""");
        var target = new SystemService(new ServiceConfiguration { ServiceName = "SystemService", TcpListenAddress = "127.0.0.1", DataChannel = 5001 });
        LoadApplicationCompleteEventArgs received = null;
        var arrived = new ManualResetEventSlim();
        target.AutoLoadReceived += (_, e) => { received = e; arrived.Set(); };
        target.Start();
        try
        {
            var (code, output) = Target.Run("LoadApplication", connection, opv);

            Assert.True(code == 0, output);
            Assert.Contains("Connecting to tcp://127.0.0.1:5001...", output);
            Assert.True(arrived.Wait(5000), "AutoLoadReceived did not fire");
            Assert.True(received.Autoload);
            Assert.Equal(File.ReadAllBytes(opv), File.ReadAllBytes(received.FileName));
            Assert.StartsWith(SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(System.Hardware.InstallerPaths.WatchFolder), received.FileName);
        }
        finally
        {
            AhsokaRuntime.Default.StopEndPoints(target);
        }
    }

    /// <summary>
    /// The target's installer (this command line started under the installer's name, serving SystemService on 5001)
    /// answers once the application is stopped over SSH; the target lacks systemd, which the command does not check.
    /// </summary>
    [Fact]
    public void ReturnToInstallerStopsTheApplicationOverSshAndFindsTheInstaller()
    {
        var folder = Target.Folder("return");
        var configuration = Target.Write(folder, "Configuration.json",
            """{ "services": [ { "serviceName": "SystemService", "tcpListenAddress": "127.0.0.1", "dataChannel": 5001 } ] }""");
        var installerName = Path.GetFileName(SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(System.Hardware.InstallerPaths.InstallerUIExecutablePath));
        var installer = Path.Combine(AppContext.BaseDirectory, installerName);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Ahsoka.CommandLine"), installer, true);
        var services = Target.Start(installer, "StartServices", configuration);
        try
        {
            var (code, output) = Target.Run("ReturnToInstaller", Target.ConnectionFile(folder));

            Assert.True(code == 0, output);
            Assert.Contains("The target is currently running an application...Rebooting to Installer.", output);
            Assert.Contains("Return To Installer Succeeded.", output);
        }
        finally
        {
            Target.Finish(services, 0);
        }
    }

    /// <summary>Prep and FactoryPrep reach the SSH target, whose missing bsp-info stops them with the code's error.</summary>
    [Fact]
    public void PrepAndFactoryPrepReachTheSshTargetAndReportItsMissingFirmwareTool()
    {
        var folder = Target.Folder("prep");
        var connection = Target.ConnectionFile(folder);
        var spark = Target.Write(folder, "spark.json", """{ "url": "https://127.0.0.1:1/", "login": "user", "password": "none" }""");
        var manufacturing = Target.Write(folder, "manufacturing.json", """{ "partNumber": "PN-1", "serialNumber": "SN-1" }""");

        foreach (var (code, output) in new[] { Target.Run("Prep", connection, spark), Target.Run("FactoryPrep", connection, spark, manufacturing) })
        {
            Assert.True(code == 0, output);
            Assert.Contains("An Error Occured during Prep - ", output);
            Assert.Contains("While compatible, the currently installed BSP is older", output);
        }
    }

    [Fact]
    public void TestScriptsRunTheirCodePathsOnThisMachine()
    {
        var wifi = Target.Run("Test", "WiFi");
        Assert.NotEqual(0, wifi.Code);
        Assert.Contains("Unable to load shared library 'AhsokaLib/Ahsoka.Wifi.OpenViewLinux.so'", wifi.Output);

        var system = Target.Run("Test", "SystemService");
        Assert.Contains("Set brightness to 100%, response 100%", system.Output);
        Assert.Contains("Completed Backlight Test in SystemService", system.Output);

        var device = Target.Run("Test", "DeviceService");
        Assert.Contains("Starting Runtimes for DeviceService Test", device.Output);
        Assert.Contains("Completed UpdateTouchscreen in SystemService", device.Output);

        var video = Target.Write(Target.Folder("video"), "clip.mp4", "not a video");
        Assert.Contains("Stopped: An error occurred trying to start process 'gst-launch-1.0'", Target.Run("Test", "VideoTest", video).Output);

        // the WiFi service script is interactive: it lists the networks in range and waits for a choice
        var service = Target.Start(null, "Test", "WiFiService");
        for (int i = 0; i < 300 && !Target.Output(service).Contains("Please enter the number of the AP to connect"); i++)
            Thread.Sleep(100);
        Assert.Contains("Discovered Networks", Target.Finish(service, 0).Output);
    }
}
