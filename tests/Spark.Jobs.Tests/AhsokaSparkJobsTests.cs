/*
 * Runs Ahsoka's command line as child dotnet processes and checks each outcome through exit codes,
 * combined output, files on disk, and the request Log of a SparkStandIn server. A module
 * initializer points HOME at a temp root before any test code runs, so children inherit it unless
 * Start passes another home. Team logs in the shared team client and creates the team, and
 * connection files let each child reach the same server. The service test also runs Prep against
 * an SSH target read from an env file, then starts the services and talks to SparkService over
 * TCP. Its finally block stops the endpoints, kills the service process tree and deletes the
 * target root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Spark;
using Ahsoka.System;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Framework;
using LanbeTro.Core.Security;

namespace Spark.Jobs.Tests
{
    /// <summary>
    /// Ahsoka's Spark jobs against the Spark stand-in: its command line (run as its own process, as scripts do) and its
    /// SparkService (started by `StartServices` on 127.0.0.1:5002, the port the provisioning command connects to).
    /// The shipped desktop platform data (Ubuntu64, root %HOME%/Ahsoka) is used from a temp HOME; the display the service
    /// runs for is this machine as the SSH target (.ci/services-ahsoka.sh), prepared by Prep.
    /// </summary>
    public class AhsokaSparkJobsTests
    {
        const string User = "dev@example.com";
        /// <summary>
        /// One temp root for the whole run; each test writes under its own subfolder of it.
        /// </summary>
        static readonly string Root = Directory.CreateTempSubdirectory("ahsoka-spark-").FullName;

        /// <summary>
        /// A module initializer runs once when the assembly loads, before any test, so this process
        /// and every child started without an explicit home share Root as HOME.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void SetHome() => Environment.SetEnvironmentVariable("HOME", Root);

        /// <summary>
        /// Inherits HOME and gives the child 120 seconds.
        /// </summary>
        static (int Code, string Output) Run(params string[] args) => Finish(Start(null, args), 120);

        /// <summary>Starts the command line, with <paramref name="home"/> for its HOME when given.</summary>
        static Process Start(string home, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            if (home != null)
                start.Environment["HOME"] = home;
            // The command-line assembly is run from beside the test assembly; ArgumentList passes
            // each argument as-is, so spaces and quotes need no escaping.
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Ahsoka.CommandLine.dll"));
            args.ToList().ForEach(start.ArgumentList.Add);
            return Process.Start(start);
        }

        static (int Code, string Output) Finish(Process process, int seconds)
        {
            // Both pipes are drained asynchronously before waiting, so a child that fills one pipe
            // cannot stall while the test waits for it to exit.
            var output = process.StandardOutput.ReadToEndAsync();
            var error = process.StandardError.ReadToEndAsync();
            // On timeout the whole process tree is killed; the second wait ensures the exit code
            // can be read. A limit of 0 seconds kills at once and just collects the output.
            if (!process.WaitForExit(seconds * 1000))
                process.Kill(true);
            process.WaitForExit();
            // Standard output then standard error, concatenated rather than interleaved.
            return (process.ExitCode, output.Result + error.Result);
        }

        /// <summary>A setting .ci/services-ahsoka.sh wrote (the SSH target).</summary>
        static string Setting(string name) => File.ReadAllLines(Path.Combine(Environment.GetEnvironmentVariable("IXTATIX_CI_DIR") ?? "/tmp/ixtatix-ci", "ahsoka.env"))
            .First(x => x.StartsWith(name + "="))[(name.Length + 1)..];

        static string Write(string folder, string name, string text)
        {
            // Creates the folder when needed and overwrites any existing file.
            var path = Path.Combine(Directory.CreateDirectory(folder).FullName, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>Signs in with the team client and makes the team (Spark project) the jobs use.</summary>
        static TeamDTO Team(SparkStandIn spark)
        {
            // The same shared client that the service test later uses to register the device, so
            // this login also serves that call.
            var client = SparkTeamClient.SharedSparkClient;
            client.LoginToSpark(spark.Host, SparkEndPointType.Spark, SecurityGroopType.Account, User, "secret".ToSecureString());
            return client.CreateTeam("Displays");
        }

        /// <summary>
        /// The connection file the commands read: server url plus login and password.
        /// </summary>
        static string ConnectionFile(SparkStandIn spark, string folder) =>
            Write(folder, "spark.json", $$"""{ "url": "{{spark.Host}}", "login": "{{User}}", "password": "secret" }""");

        [Fact]
        public void CommandLine_CreatesAManifest_UploadsTheRelease_AndDownloadsItByteForByte()
        {
            using var spark = new SparkStandIn(User + ":secret");
            Team(spark);
            var folder = Path.Combine(Root, "release");
            var package = RandomNumberGenerator.GetBytes(200_000);
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "bin")).FullName, "App.opv"), package);
            Write(folder, "notes.txt", "first release");
            var connection = ConnectionFile(spark, Path.Combine(Root, "cl"));

            // The manifest is written into the release folder as <name>.release.json.
            var manifest = Run("CreateSparkManifest", folder, "Dash", "1.0.0");
            Assert.True(manifest.Code == 0, manifest.Output);
            Assert.True(File.Exists(Path.Combine(folder, "Dash.release.json")));
            // The first upload reads connection and version from the files; the second passes
            // host, login, password and a new version directly on the command line.
            var upload = Run("UploadToSparkWithInfo", connection, folder);
            Assert.True(upload.Code == 0, upload.Output);
            // The same folder, one file changed, uploaded again under a new version: each version downloads as itself.
            Write(folder, "notes.txt", "second release");
            upload = Run("UploadToSpark", folder, spark.Host, User, "secret", "1.1.0");
            Assert.True(upload.Code == 0, upload.Output);

            // Each version downloads into its own folder: App.opv is identical in both, and only
            // notes.txt tells them apart.
            foreach (var (version, notes) in new[] { ("1.0.0", "first release"), ("1.1.0", "second release") })
            {
                var down = Path.Combine(Root, "down", version);
                var download = Run("DownloadFromSpark", connection, down, "Dash", version);
                Assert.True(download.Code == 0, download.Output);
                Assert.Equal(package, File.ReadAllBytes(Path.Combine(down, "bin", "App.opv")));
                Assert.Equal(notes, File.ReadAllText(Path.Combine(down, "notes.txt")));
            }
            // An unknown version makes the download exit non-zero.
            Assert.NotEqual(0, Run("DownloadFromSpark", connection, Path.Combine(Root, "none"), "Dash", "9.9.9").Code);
        }

        /// <summary>A device file with a blank line (here a trailing one): the line is passed over, the listed device reaches Spark, which refuses its licence.</summary>
        [Fact]
        public void PreProvisioning_PassesABlankLineOfTheDeviceFile()
        {
            using var spark = new SparkStandIn(User + ":secret");
            var team = Team(spark);
            var folder = Path.Combine(Root, "pre");
            var connection = ConnectionFile(spark, folder);
            var request = Write(folder, "provisioning.json", $$"""
                { "packageName": "Dash", "applicationId": "{{team.TeamID}}", "licenses": [ { "licenseId": "vision-1", "licenseName": "Vision" } ] }
                """);
            // The trailing "\n\n" leaves a blank last line, and the random device id is one Spark
            // has never seen.
            var devices = Write(folder, "devices.csv", $"Ubuntu64,PN-1,SN-1,{Guid.NewGuid()}\n\n");

            var pre = Run("PreProvisonDisplays", devices, connection, request);

            Assert.True(pre.Code != 0 && pre.Output.Contains("no licence can be issued"), pre.Output);
        }

        [Fact]
        public void SparkService_IsProvisionedWithoutLicence_ListsAndDownloadsReleases_AndPreProvisioningIsRefused()
        {
            using var spark = new SparkStandIn(User + ":secret");
            var team = Team(spark);
            var folder = Path.Combine(Root, "app");
            // Two distinct packages, so each download can be matched to the version it came from.
            var packages = new[] { RandomNumberGenerator.GetBytes(100_000), RandomNumberGenerator.GetBytes(100_000) };
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(folder).FullName, "App.opv"), packages[0]);
            Assert.Equal(0, Run("CreateSparkManifest", folder, "Dash", "2.0.0").Code);
            var connection = ConnectionFile(spark, Path.Combine(Root, "svc"));
            Assert.Equal(0, Run("UploadToSparkWithInfo", connection, folder).Code);
            File.WriteAllBytes(Path.Combine(folder, "App.opv"), packages[1]);
            // The extra argument uploads the changed folder under version 2.2.0 rather than the
            // manifest's 2.0.0.
            Assert.Equal(0, Run("UploadToSparkWithInfo", connection, folder, "2.2.0").Code);

            // Prep gives the display its factory information (device id from its hardware serial number) and signing key
            // pair in <root>/factory/hardware: the root as the SSH target user's home makes it, where the services read it.
            var home = Setting("AHSOKA_SSH_HOME");
            var targetRoot = Path.Combine(home, "Ahsoka");
            // Removes a root left by an earlier run so that Prep creates the factory information
            // afresh.
            if (Directory.Exists(targetRoot))
                Directory.Delete(targetRoot, true);
            var sshTarget = Write(Path.Combine(Root, "svc"), "ssh-target.json", $$"""
                { "hostName": "127.0.0.1", "userName": "{{Setting("AHSOKA_SSH_USER")}}", "privateKeyFile": "{{Setting("AHSOKA_SSH_KEY")}}",
                  "port": {{Setting("AHSOKA_SSH_PORT")}}, "platformFamily": "Ubuntu64", "platformQualifier": "Desktop" }
                """);
            // Prep runs with HOME set to the SSH user's home; the test expects exit code 1
            // together with a printed device id.
            var prep = Finish(Start(home, "Prep", sshTarget, connection), 120);
            Assert.True(prep.Code == 1 && prep.Output.Contains("Device ID: "), prep.Output);

            var configuration = Write(Path.Combine(Root, "svc"), "Configuration.json",
                """{ "services": [ { "serviceName": "SparkService", "tcpListenAddress": "127.0.0.1", "tcpConnectionAddress": "127.0.0.1", "dataChannel": 5002 } ] }""");
            // The services run in the background for the rest of the test and are polled until
            // SparkService answers.
            var services = Start(home, "StartServices", configuration);
            var service = new SparkServiceClient(new ServiceConfiguration { ServiceName = "SparkService", DataChannel = 5002, TcpListenAddress = "127.0.0.1", TcpConnectionAddress = "127.0.0.1", Behaviors = EndPointBehaviors.NoBehavior });
            try
            {
                SparkSubscriptionInfo subscription = null;
                // Up to 30 polls with a 2000 timeout each, stopping early if the services process
                // has exited; if none answered, the test fails with that process's output.
                for (int i = 0; i < 30 && subscription == null && !services.HasExited; i++)
                    subscription = service.GetSparkSubscription(2000);
                if (subscription == null)
                    Assert.Fail(Finish(services, 0).Output);
                var deviceId = Guid.Parse(subscription.DeviceId);
                // The subscription's device id must be non-empty and match the id Prep printed.
                Assert.True(deviceId != Guid.Empty && prep.Output.Contains($"Device ID: {deviceId}"), prep.Output);

                // ProvisionDisplay subscribes the display to the project's channel; the licence is refused: exit code 1.
                var target = Write(Path.Combine(Root, "svc"), "target.json", """{ "hostName": "127.0.0.1", "platformFamily": "Ubuntu64", "platformQualifier": "Desktop" }""");
                var request = Write(Path.Combine(Root, "svc"), "provisioning.json", $$"""
                    { "packageName": "Dash", "applicationId": "{{team.TeamID}}", "licenses": [ { "licenseId": "vision-1", "licenseName": "Vision" } ] }
                    """);
                var provision = Run("ProvisionDisplay", target, connection, request);
                Assert.True(provision.Code == 1, provision.Output);
                Assert.Contains("Display Provisioning failed.", provision.Output);
                Assert.Contains($"PUT /V1/Teams/{team.TeamID}/Devices/{deviceId}/Licenses -> 400", spark.Log);
                Assert.Equal($"Displays ({team.TeamID})", service.GetSparkSubscription(2000).ChannelName);

                // PreProvisonDisplays: the licence request for each listed device is refused.
                var devices = Write(Path.Combine(Root, "svc"), "devices.csv", $"Ubuntu64,PN-1,SN-1,{Guid.NewGuid()}\n");
                var pre = Run("PreProvisonDisplays", devices, connection, request);
                Assert.True(pre.Code != 0 && pre.Output.Contains("no licence can be issued"), pre.Output);

                // Once Spark knows the display (its public key, in the project's development group), the service lists and downloads each version.
                SparkTeamClient.SharedSparkClient.ProvisionDevice(new DeviceDTO { DeviceID = deviceId, UseDeviceIDForLookup = true, SerialNumber = "SN-0", GroopID = team.DevelopmentDeviceGroup, Key = subscription.DeviceKey });
                var releases = service.GetAvailableReleases();
                Assert.True(releases.Result == MessageReplyStatus.Success, releases.ResultText);
                // Sorted, so the order in which the service lists releases does not matter.
                Assert.Equal(new[] { ("Dash", "2.0.0"), ("Dash", "2.2.0") }, releases.Releases.Select(x => (x.ReleaseName, x.ContainerVersion)).Order());
                // Ascending by version string puts 2.0.0 before 2.2.0, matching the upload order
                // of packages.
                foreach (var (release, package) in releases.Releases.OrderBy(x => x.ContainerVersion).Zip(packages))
                {
                    var local = Path.Combine(Root, "svc", release.ContainerVersion + ".opv");
                    var done = service.DownloadApplication(new SparkReleaseDownloadRequest { ReleaseId = release.ReleaseId, PathToFile = local, TimeoutInSeconds = 60 });
                    Assert.True(done.Status == MessageReplyStatus.Success, done.ResultText);
                    Assert.Equal(package, File.ReadAllBytes(local));
                }
            }
            finally
            {
                // Stops this process's endpoints before killing the services tree and waiting,
                // then removes the target root so the next run starts clean.
                AhsokaRuntime.Default.StopAllEndPoints(true, false);
                if (!services.HasExited)
                    services.Kill(true);
                services.WaitForExit();
                Directory.Delete(targetRoot, true);
            }
        }
    }
}
