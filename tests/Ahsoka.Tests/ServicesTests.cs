/*
 * Runs every listed service in one separate command-line process and checks each through its own
 * client. The first test prepares ports, a generated configuration, an encrypted security file and
 * a built package before starting the process. It polls SystemService until it answers and sends
 * the install request last, because it expects a finished install to shut the process down. The
 * second test starts only the install service on its fixed port and checks the install log. Both
 * tests stop their local endpoints and the process in finally blocks, so a failed assertion leaves
 * nothing running.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Device;
using Ahsoka.Services.Gateway;
using Ahsoka.Services.Install;
using Ahsoka.Services.Iot;
using Ahsoka.Services.Network;
using Ahsoka.Services.Security;
using Ahsoka.Services.System;
using Ahsoka.System;
using Ahsoka.Utility;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Ahsoka.Tests;

/// <summary>
/// `StartServices Configuration.json` run as its own process on free ports of 127.0.0.1; each service answers its
/// client over NetMQ/tcp. The install request comes last: a finished install stops every service.
/// </summary>
public class ServicesTests
{
    // started in this order: SystemService, which the test waits for, last
    static readonly string[] names = ["GatewayService", "SecurityService", "IotService", "WiFiClientService", "WiFiAPService",
        "DeviceService", "CellularService", "InstallService", "SystemService"];

    [Fact]
    public void StartedServicesAnswerTheirClients()
    {
        var folder = Target.Folder("services");
        // Keyed by service name, so each client later looks up the same port the configuration
        // gave that service.
        var ports = names.ToDictionary(x => x, _ => Target.FreePort());
        // One JSON object per name, joined with commas; the doubled braces in the interpolated
        // string give literal braces.
        var configuration = Target.Write(folder, "Configuration.json", "{ \"services\": [" + string.Join(",", names.Select(x =>
            $"{{ \"serviceName\": \"{x}\", \"tcpListenAddress\": \"127.0.0.1\", \"tcpConnectionAddress\": \"127.0.0.1\", \"dataChannel\": {ports[x]} }}")) + "] }");
        // A new key pair and application id for each run: the public key goes into the security
        // file, and the private key later signs the id to form the API key.
        var keys = ECDsaEncryption.GenerateNewKeyPair();
        var applicationId = Guid.NewGuid().ToByteArray();
        // With NotRequired, the token request is expected to be granted without a completed
        // challenge.
        WriteSecurityConfiguration(new SecurityConfiguration { ApplicationId = applicationId, TokenPublicKey = keys.Value, RequireChallenge = ChallengeOptions.NotRequired });
        // Two GetDirectoryName calls step from the .opv in out back up to the application folder
        // that Package builds.
        var opv = Path.Combine(CommandLineJobTests.MakeApplication("install"), "out", "App.opv");
        Assert.Equal(0, Target.Run("Package", Path.GetDirectoryName(Path.GetDirectoryName(opv))).Code);

        // A null exe runs dotnet with the command-line dll; stdout and stderr are collected for
        // Output and Finish.
        var services = Target.Start(null, "StartServices", configuration);
        try
        {
            // System: hardware information (also the wait for the process), echo, statistics, brightness, boot logo
            var system = new SystemServiceClient(Target.Client("SystemService", ports["SystemService"]));
            GetHardwareInformationReply hardware = null;
            // Up to 30 tries of 2000 ms each, ending early on a reply or when the process exits;
            // this is also the wait for the services to come up.
            for (int i = 0; i < 30 && hardware == null && !services.HasExited; i++)
                hardware = system.GetHardwareInformation(2000);
            if (hardware == null)
                Assert.Fail(Target.Finish(services, 0).Output);
            Assert.Equal(PlatformFamily.Ubuntu64, hardware.PlatformFamily);
            Assert.Equal("hello From Server", system.EchoValue("hello"));
            // Both sides are sorted, so the order the service reports them in does not matter, but
            // each listed name must appear exactly once.
            Assert.Equal(names.Order(), system.GetRunningServices().ServiceStats.Select(x => x.ServiceName).Order());
            Assert.Equal(40, system.SetBrightness(new BrightnessInfo { Percentage = 40 }).Percentage);
            // Set returns the value it applied, and a later Get reads the same 40 back.
            Assert.Equal(40, system.GetBrightness().Percentage);
            var logo = Path.Combine(folder, "logo.png");
            // A 4 by 2 pixel image, so a turn of 90 degrees shows up as a width of 2.
            new Image<Rgba32>(4, 2).SaveAsPng(logo);
            system.SetBootLogo(new BootLogoInfo { Path = logo, Rotation = BootLogoRotation.Rotate90 });
            // Identify reads only the image header at the installer's boot-logo path in the temp
            // home: a width of 2 means the rotation was applied.
            Assert.Equal(2, Image.Identify(SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(System.Hardware.InstallerPaths.BootLogoFileName)).Width);

            // Gateway: a message injected for SystemService is routed to it and its reply comes back
            var gateway = new GatewayServiceClient("SystemService", Target.Client("GatewayService", ports["GatewayService"]));
            // The gateway client addresses SystemService; the echo must return through the gateway
            // with the same " From Server" suffix.
            Assert.Equal("routed From Server", gateway.SendMessageWithResponse<EchoValue>((int)SystemMessageTypes.Ids.Echo, new EchoValue { DataValue = "routed" }, 10000).DataValue);

            // Security: an application token for a valid API key; a challenge without the device's secret is refused
            var security = new SecurityServiceClient(Target.Client("SecurityService", ports["SecurityService"]));
            // The API key is the application id signed with the private key, Base64-encoded,
            // matching the public key in the security file.
            var request = security.RequestToken(new TokenRequestInfo
            {
                ApiKey = Convert.ToBase64String(ECDsaEncryption.GetSignatureWithKey(applicationId, keys.Key)),
                ClientIds = { security.GetClientId() }, ClientCode = "1234"
            });
            // Blocks until the service has decided on the request with this id.
            var token = security.WaitForToken(request.RequestId);
            Assert.True(token.TokenIsValid);
            Assert.Equal(16, token.ClientToken.Length);
            var challenge = security.CompleteChallenge(new ChallengeCompleteInfo { RequestId = request.RequestId, AcceptRequest = true, ClientCode = "1234", ClientIdSigned = security.GetLocalSecret() });
            Assert.False(challenge.TokenIsValid);

            // Iot: an MQTT client on the broker (TLS with the run's certificates), subscribe, publish, receive, destroy
            var iot = new IotServiceClient(Target.Client("IotService", ports["IotService"]));
            TopicMessage received = null;
            var arrived = new ManualResetEventSlim();
            // received is stored before the event is set, so reading it after a successful Wait
            // sees the message.
            iot.NotificationReceived += (_, e) => { received = e.NotificationObject as TopicMessage; arrived.Set(); };
            // The broker port and certificate paths come from the settings file the CI script
            // writes; Setting fails the test when a name is missing.
            var connection = iot.CreateClient(new ClientInfo
            {
                BrokerAddress = "127.0.0.1", BrokerPort = int.Parse(Target.Setting("AHSOKA_MQTT_PORT")), UseCustomTlsCert = true,
                CustomTlsRootCAPath = Target.Setting("AHSOKA_MQTT_CA"), CustomTlsPublicKeyPath = Target.Setting("AHSOKA_MQTT_CERT"),
                CustomTlsCertPrivateKeyPath = Target.Setting("AHSOKA_MQTT_KEY")
            });
            // ResultText becomes the failure message when the client did not connect.
            Assert.True(connection.ClientState == ClientState.Connected, connection.ResultText);
            Assert.Equal(TopicResultStatus.Success, iot.SubscribeTopic(new TopicSubscription { ClientId = connection.ClientId, TopicName = "ahsoka/test" }).Status);
            // Gives the subscription time to take effect at the broker before the publish on the
            // same topic.
            Thread.Sleep(500);
            Assert.Equal(TopicResultStatus.Success, iot.PublishTopic(new TopicMessage { ClientId = connection.ClientId, TopicName = "ahsoka/test", Payload = Encoding.UTF8.GetBytes("payload") }).Status);
            // Waits up to 10 s for the published payload to come back through the subscription.
            Assert.True(arrived.Wait(10000), "no message from the broker");
            Assert.Equal("payload", Encoding.UTF8.GetString(received.Payload));
            Assert.Equal(ClientState.Disconnected, iot.DestroyClient(new ClientMessage { ClientId = connection.ClientId }).ClientState);

            // Network, device and cellular services on their desktop implementations
            var wifi = new WiFiClientServiceClient(Target.Client("WiFiClientService", ports["WiFiClientService"]));
            // Only that a reply arrives within 10 s is checked, not its content.
            Assert.NotNull(wifi.GetAdapters(10000));
            var accessPoint = new WiFiAPServiceClient(Target.Client("WiFiAPService", ports["WiFiAPService"]));
            Assert.NotNull(accessPoint.GetAdapters(10000));
            var device = new DeviceServiceClient(Target.Client("DeviceService", ports["DeviceService"]));
            Assert.NotNull(device.GetDevices(new DeviceInfoRequest()));
            var cellular = new CellularServiceClient(Target.Client("CellularService", ports["CellularService"]));
            Assert.NotNull(cellular.GetAdapters(10000));

            // Install: the package is installed by the install engine, then the services stop
            ConfigurationLoader.SetRuntimeConfiguration(new RuntimeConfiguration { Services = { Target.Client("InstallService", ports["InstallService"]) } });
            // The client takes no configuration, so it reaches the test's port through the runtime
            // configuration set just before.
            var install = new InstallServiceClient();
            var log = new StringBuilder();
            // A notification that is not a log entry makes the cast yield null, and
            // AppendLine(null) adds only an empty line.
            install.NotificationReceived += (_, e) => log.AppendLine((e.NotificationObject as InstallLogInfo)?.LogMessage);
            // The result may be null, which is why the check below uses ?..
            var result = install.SendMessageWithResponse<InstallCompleteInfo>(InstallMessageTypes.Ids.InstallPackage, new InstallPackageRequest { InstallPackagePath = opv }, 60000);
            // On failure, the message combines the install log with the service process output.
            Assert.True(result?.Result == InstallResult.Success, log + Target.Output(services));
            // The installed application is expected under current/app in the target root inside
            // the temp home.
            Assert.True(File.Exists(Path.Combine(Target.AhsokaRoot, "current", "app")));
            // Waits up to 30 s for the process to exit on its own after the install and looks for
            // its shutdown line.
            Assert.Contains("Service Shutdown Completed", Target.Finish(services, 30).Output);
        }
        finally
        {
            // Stops the endpoints this test process opened as a client, before the service process
            // is ended.
            AhsokaRuntime.Default.StopAllEndPoints(true, false);
            // With a 0 timeout, this kills the process if it is still running; after a normal exit
            // it only returns.
            Target.Finish(services, 0);
        }
    }

    /// <summary>
    /// `StartInstallService` (the installer's default configuration: InstallService on 5008) installs a package that
    /// needs a module licence this device does not hold: the licence check refuses it in the install log. A request for
    /// a missing package, made first, fails without leaving the service busy.
    /// </summary>
    [Fact]
    public void StartInstallServiceInstallsAndReportsAMissingLicence()
    {
        var folder = CommandLineJobTests.MakeApplication("licensed");
        var info = Path.Combine(folder, "App.PackageInfo.json");
        // Inserts a licences array ahead of the "version": key, so the built package requires the
        // Vision module licence.
        File.WriteAllText(info, File.ReadAllText(info).Replace("\"version\":", "\"licenses\": [ { \"licenseId\": \"vision-1\", \"licenseName\": \"Vision\" } ], \"version\":"));
        Assert.Equal(0, Target.Run("Package", folder).Code);

        var installer = Target.Start(null, "StartInstallService");
        try
        {
            // The client reaches the fixed port 5008 through the runtime configuration, as in the
            // first test.
            ConfigurationLoader.SetRuntimeConfiguration(new RuntimeConfiguration { Services = { Target.Client("InstallService", 5008) } });
            var install = new InstallServiceClient();
            var log = new StringBuilder();
            install.NotificationReceived += (_, e) => log.AppendLine((e.NotificationObject as InstallLogInfo)?.LogMessage);
            // The package path was never built; the request is expected to throw SecurityException
            // rather than return a failed result.
            Assert.Throws<global::System.Security.SecurityException>(() => install.SendMessageWithResponse<InstallCompleteInfo>(InstallMessageTypes.Ids.InstallPackage,
                new InstallPackageRequest { InstallPackagePath = Path.Combine(folder, "out", "Missing.opv") }, 60000));
            // Sent right after that failure, so a reply here shows the service accepts a new
            // install.
            var result = install.SendMessageWithResponse<InstallCompleteInfo>(InstallMessageTypes.Ids.InstallPackage,
                new InstallPackageRequest { InstallPackagePath = Path.Combine(folder, "out", "App.opv") }, 60000);

            // The install as a whole succeeds; the licence refusal shows up only in the log lines
            // checked next.
            Assert.True(result?.Result == InstallResult.Success, log.ToString());
            Assert.Contains("Failed to find License for Module Vision on Target", log.ToString());
            Assert.Contains("One or more licenses were not valid.", log.ToString());
            // The installer process is expected to stop on its own within 30 s of the install.
            var output = Target.Finish(installer, 30).Output;
            Assert.Contains("Starting Installer Service", output);
            Assert.Contains("Service Shutdown Completed", output);
        }
        finally
        {
            AhsokaRuntime.Default.StopAllEndPoints(true, false);
            Target.Finish(installer, 0);
        }
    }

    /// <summary>The security file an installed application carries, encrypted for this device as the installer does.</summary>
    static void WriteSecurityConfiguration(SecurityConfiguration configuration)
    {
        // The security file's path under the installer paths in the temp home; its folder may not
        // exist yet.
        var file = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(System.Hardware.InstallerPaths.ServiceSecurityFile);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // EncryptFile is given the file path, so the JSON is written there first and is then
        // overwritten with the result encrypted under the device id.
        File.WriteAllText(file, JsonUtility.Serialize(configuration));
        File.WriteAllBytes(file, AesEncryption.EncryptFile(file, SystemInfo.HardwareInfo.FactoryInfo.DeviceId).ToArray());
    }
}
