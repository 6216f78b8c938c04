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

    /// <summary>An upload cancelled after its load reply, then started again: the cancelled one's timeout does not end the new one.</summary>
    [Fact]
    public void UploadStartedAgainAfterACancelOutlastsTheCancelledOnesTimeout()
    {
        var port = Target.FreePort();
        var target = new SystemService(new ServiceConfiguration { ServiceName = "SystemService", TcpListenAddress = "127.0.0.1", DataChannel = port });
        target.Start();
        try
        {
            var client = new SystemServiceClient(Target.Client("SystemService", port));
            LoadApplicationReply Load(int timeout) => client.SendMessageWithResponse<LoadApplicationReply>(SystemMessageTypes.Ids.LoadApplication,
                new LoadApplication { FileName = "again.opv", FileSize = 4, TimeoutInMs = timeout }, 10000);
            var cancelled = Load(1000);
            Assert.Equal(MessageReplyStatus.Cancelled, client.SendMessageWithResponse<LoadApplicationDataReply>(SystemMessageTypes.Ids.LoadApplicationCancelled,
                new LoadApplicationCancelled { UploadId = cancelled.UploadId }, 10000).ReplyStatus);
            var upload = Load(60000);
            Thread.Sleep(2000);

            Assert.Equal(MessageReplyStatus.Success, client.SendMessageWithResponse<LoadApplicationDataReply>(SystemMessageTypes.Ids.LoadApplicationData,
                new LoadApplicationData { UploadId = upload.UploadId, MessageData = [1, 2, 3, 4] }, 10000).ReplyStatus);
        }
        finally
        {
            AhsokaRuntime.Default.StopEndPoints(target);
        }
    }

    /// <summary>
    /// An upload whose chunk the target cannot write (its storage full: the temp file stands on /dev/full) still ends at its
    /// timeout, so the same file can be uploaded again.
    /// </summary>
    [Fact]
    public void UploadWhoseChunkCannotBeWrittenEndsAtItsTimeout()
    {
        var port = Target.FreePort();
        var target = new SystemService(new ServiceConfiguration { ServiceName = "SystemService", TcpListenAddress = "127.0.0.1", DataChannel = port });
        var file = Path.Combine(Directory.CreateDirectory(SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(System.Hardware.InstallerPaths.WatchFolder, true)).FullName, "full.opv");
        File.CreateSymbolicLink(file + ".temp", "/dev/full");
        target.Start();
        try
        {
            var client = new SystemServiceClient(Target.Client("SystemService", port));
            LoadApplicationReply Load() => client.SendMessageWithResponse<LoadApplicationReply>(SystemMessageTypes.Ids.LoadApplication,
                new LoadApplication { FileName = "full.opv", FileSize = 8192, TimeoutInMs = 1000 }, 10000);
            var upload = Load();
            Assert.Equal(MessageReplyStatus.Success, upload.ReplyStatus);
            Assert.Equal(MessageReplyStatus.Error, client.SendMessageWithResponse<LoadApplicationDataReply>(SystemMessageTypes.Ids.LoadApplicationData,
                new LoadApplicationData { UploadId = upload.UploadId, MessageData = new byte[8192] }, 10000).ReplyStatus);
            Thread.Sleep(2000);

            upload = Load();
            Assert.True(upload.ReplyStatus == MessageReplyStatus.Success, upload.ReplyReason);
            client.SendMessageWithResponse<LoadApplicationDataReply>(SystemMessageTypes.Ids.LoadApplicationCancelled, new LoadApplicationCancelled { UploadId = upload.UploadId }, 10000);
        }
        finally
        {
            AhsokaRuntime.Default.StopEndPoints(target);
            File.Delete(file + ".temp");
            File.Delete(file);
        }
    }

    /// <summary>The application key copied to a target folder its SSH user cannot write: the copy error reaches the caller.</summary>
    [Fact]
    public void ApplicationKeyThatCannotBeCopiedIsNotReportedInstalled()
    {
        var folder = Target.Folder("appkey");
        var factory = Directory.CreateDirectory(Path.Combine(folder, "factory")).FullName;
        File.SetUnixFileMode(factory, UnixFileMode.UserRead | UnixFileMode.UserExecute | UnixFileMode.GroupRead | UnixFileMode.GroupExecute
            | UnixFileMode.OtherRead | UnixFileMode.OtherExecute);
        var key = Target.Write(folder, "key.pem", "application key");
        var info = Utility.JsonUtility.Deserialize<System.Hardware.TargetConnectionInfo>(File.ReadAllText(Target.ConnectionFile(folder)));

        Assert.ThrowsAny<Exception>(() => SshUtility.AddApplicationKey(info, key, Path.Combine(factory, "key.enc"), Guid.NewGuid()));
        Assert.False(File.Exists(Path.Combine(factory, "key.enc")));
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

    /// <summary>
    /// FactoryPrep prepares the SSH target (its bsp-info and systemctl are the stand-ins of stubs/SshTarget): the
    /// installer command line and the signed factory information arrive in the target's factory folder, and the factory
    /// information goes to Spark, where Prep finds it for the same device. The licence request that follows is refused
    /// (the Spark stand-in grants none), which ends both before the installer UI, the services and the reboot.
    /// </summary>
    [Fact]
    public void FactoryPrepStoresTheFactoryInfoOnTheTargetAndInSparkWherePrepFindsIt()
    {
        using var spark = new global::Spark.Jobs.Tests.SparkStandIn("dev@example.com:secret");
        var (folder, connection, sparkFile) = PrepFiles("factoryprep", spark);
        var manufacturing = Target.Write(folder, "manufacturing.json", """{ "partNumber": "PN-1", "serialNumber": "SN-1" }""");

        foreach (var args in new[] { new[] { "FactoryPrep", connection, sparkFile, manufacturing }, new[] { "Prep", connection, sparkFile } })
        {
            var (output, factory) = Prep(args);

            Assert.Contains("\"serialNumber\": \"SN-1\"", File.ReadAllText(Path.Combine(factory, "hardware", "HardwareConfiguration.json")));
            Assert.True(File.Exists(Path.Combine(factory, "hardware", "Manifest.sig")), output);
        }
    }

    /// <summary>Prep of a device Spark holds no factory information for: placeholder numbers, no manifest signature.</summary>
    [Fact]
    public void PrepOfADeviceUnknownToSparkPushesUnsignedPlaceholderFactoryInfo()
    {
        using var spark = new global::Spark.Jobs.Tests.SparkStandIn("dev@example.com:secret");
        var (_, connection, sparkFile) = PrepFiles("prep", spark);

        var (output, factory) = Prep("Prep", connection, sparkFile);

        Assert.Contains("WARNING - Device has not been Factory Provisioned", output);
        Assert.Contains("\"serialNumber\": \"22222222\"", File.ReadAllText(Path.Combine(factory, "hardware", "HardwareConfiguration.json")));
        Assert.False(File.Exists(Path.Combine(factory, "hardware", "Manifest.sig")));
    }

    static (string Folder, string Connection, string Spark) PrepFiles(string name, global::Spark.Jobs.Tests.SparkStandIn spark)
    {
        var folder = Target.Folder(name);
        return (folder, Target.ConnectionFile(folder),
            Target.Write(folder, "spark.json", $$"""{ "url": "{{spark.Host}}", "login": "dev@example.com", "password": "secret" }"""));
    }

    /// <summary>Runs a prep command against the SSH target (emptied first) and returns its output and the target's factory folder.</summary>
    static (string Output, string Factory) Prep(params string[] args)
    {
        var root = Path.Combine(Target.Setting("AHSOKA_SSH_HOME"), "Ahsoka");
        if (Directory.Exists(root))
            Directory.Delete(root, true);

        var (code, output) = Target.RunForSshTarget(args);

        Assert.True(code == 1, output);
        Assert.Contains("Prep is compatible with 2099-12-31 bsp version.", output);
        Assert.Contains("Hardware ID: 12345678", output);
        Assert.Contains("An Error Occured during Prep - The remote server returned an error: (400) Bad Request.", output);
        Assert.True(File.Exists(Path.Combine(root, "factory", "commandline", "Ahsoka.CommandLine")), output);
        return (output, Path.Combine(root, "factory"));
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
