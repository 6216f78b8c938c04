using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Framework;
using LanbeTro.Core.Security;
using Newtonsoft.Json;

namespace Spark.Jobs.Tests
{
    /// <summary>The Spark jobs of LanbeTro.Core's clients, run end to end against the Spark stand-in and azurite.</summary>
    public class SparkJobsTests
    {
        const string User = "dev@example.com";
        /// <summary>
        /// A shared static instance, so `CurrentAuthorization` survives between calls and between
        /// tests until a logout clears it.
        /// </summary>
        static readonly SparkTeamClient client = SparkAccountClient.SharedSparkClient;

        /// <summary>
        /// The default password matches the "secret" seed, so a bare `Login(spark)` succeeds unless
        /// the password has been changed.
        /// </summary>
        static void Login(SparkStandIn spark, string password = "secret") =>
            client.LoginToSpark(spark.Host, SparkEndPointType.Spark, SecurityGroopType.Account, User, password.ToSecureString());

        /// <summary>
        /// Fails the test unless the `WebException` wraps a `SparkException`, then returns that
        /// exception's HTTP status.
        /// </summary>
        static HttpStatusCode Status(WebException error) => Assert.IsType<SparkException>(error.InnerException).StatusCode;

        [Fact]
        public void SignIn_RefreshesAnExpiredAccessToken_UpdatesTheAccount_AndLogsOut()
        {
            // The two-second access lifetime lets the three-second sleep below force an expired
            // token within one test.
            using var spark = new SparkStandIn(User + ":secret", accessSeconds: 2);
            // A wrong password must surface as 401, not as a successful login.
            Assert.Equal(HttpStatusCode.Unauthorized, Status(Assert.Throws<WebException>(() => Login(spark, "wrong"))));

            // The first authorization is kept so a later check can prove the token was replaced by
            // a refresh.
            var first = client.LoginToSpark(spark.Host, SparkEndPointType.Spark, SecurityGroopType.Account, User, "secret".ToSecureString());
            var account = client.GetAccount();
            Assert.Equal(User, account.Email);

            Thread.Sleep(3000); // the access token has expired: the update gets 401, refreshes and is sent again
            account.FirstName = "Ada";
            client.UpdateAccount(account);
            // A different token shows the update went through the refresh path rather than reusing
            // the expired token.
            Assert.NotEqual(first.Token, client.CurrentAuthorization.Token);
            Assert.Equal("Ada", client.GetAccount().FirstName);

            // Setting `UpdatePassword` with `NewPassword` changes the credential, so the default
            // "secret" login afterwards must throw.
            account.UpdatePassword = true;
            account.NewPassword = "changed";
            client.UpdateAccount(account);
            Assert.Throws<WebException>(() => Login(spark));
            // `reason` starts non-null, so the later `Assert.Null` passes only if the callback
            // actually ran and received null.
            WebException reason = new WebException("not called");
            client.LoginToSpark(spark.Host, SparkEndPointType.Spark, SecurityGroopType.Account, User, "changed".ToSecureString(), ex => reason = ex);

            // After logout the shared client holds no authorization, which the next assertion
            // checks.
            client.RequestLogout();
            Assert.Null(reason);
            Assert.Null(client.CurrentAuthorization);
        }

        /// <summary>
        /// Serializes the release to `&lt;ReleaseName&gt;.json` under root and returns only the
        /// file name. `CreateContainerData` is then given that name relative to root.
        /// </summary>
        static string WriteRelease(string root, ReleaseDTO release)
        {
            var name = release.ReleaseName + ".json";
            File.WriteAllText(Path.Combine(root, name), JsonConvert.SerializeObject(release));
            return name;
        }

        [Fact]
        public void TeamUpload_PublishesReleases_ThatDownloadWithTheirDependencies()
        {
            using var spark = new SparkStandIn(User + ":secret");
            Login(spark);
            var team = client.CreateTeam("Displays");
            Assert.Equal(team.TeamID, client.GetTeams().Single().TeamID);

            // Two containers uploaded through the team (files into azurite): the M2 firmware, and an app that depends on it.
            var root = Directory.CreateTempSubdirectory().FullName;
            // Random bytes make the later byte-for-byte comparison meaningful for binary content,
            // not just text.
            var firmware = RandomNumberGenerator.GetBytes(150_000);
            File.WriteAllBytes(Path.Combine(root, "m2.bin"), firmware);
            File.WriteAllText(Path.Combine(root, "dash.bin"), "dash app");
            // The dependency names only `ChannelName` and `ReleaseName`; it carries no version or
            // ID.
            var files = new[]
            {
                WriteRelease(root, new ReleaseDTO { ChannelName = "Firmware", ReleaseName = "M2Resources", ContainerName = "M2", ContainerVersion = "1.0.0", TrackType = SparkTrackType.Release,
                    Contents = new ReleaseFileCollection { new ReleaseFileDTO { Path = "m2.bin" } } }),
                WriteRelease(root, new ReleaseDTO { ChannelName = "Displays", ReleaseName = "Dash", ContainerName = "Dash", ContainerVersion = "2.1.0", TrackType = SparkTrackType.Release,
                    Contents = new ReleaseFileCollection { new ReleaseFileDTO { Path = "dash.bin" } },
                    Dependencies = new ReleaseDTOCollection { new ReleaseDTO { ChannelName = "Firmware", ReleaseName = "M2Resources" } } }),
            };
            // Each release file is uploaded as its own container, hence the count of 2 afterwards.
            foreach (var file in files)
                client.UploadContainer(client.CreateContainerData(root, new[] { file }, null), team);
            Assert.Equal(2, client.GetTeamContainers(team.TeamID.ToString()).Count);

            // The account sees the release, its container and a download token that fetches the uploaded bytes.
            var dash = client.GetAvailableReleases().Single(r => r.ReleaseName == "Dash");
            Assert.Equal("2.1.0", dash.LatestVersion);
            var container = client.GetContainers(dash.ChannelID, "Dash").Single();
            var release = client.GetDownloadToken(container.ReleaseID, 10);
            // The download token is used directly as a URL, fetching the blob without the client's
            // session.
            Assert.Equal("dash app", new WebClient().DownloadString(release.Contents.Single().DownloadToken));

            var account = client.GetAccount();
            // Subscribing to the Dash channel makes its release the only one
            // `GetSubscribedReleases` returns.
            account.Subscriptions.Add(new SparkSubscriptionDTO { ChannelID = dash.ChannelID, ReleaseName = "Dash" });
            client.UpdateAccount(account);
            Assert.Equal(container.ReleaseID, client.GetSubscribedReleases().Single().Releases.Single().ReleaseID);

            // A display of the team's release group signs in with its key and sees both releases.
            using var key = RSA.Create(2048);
            // The device joins the team's release group with the public half of the key; the
            // private half stays local for signing.
            var deviceToken = client.ProvisionDevice(new DeviceDTO { SerialNumber = "SN-1", GroopID = team.ReleaseDeviceGroup, Key = key.ExportSubjectPublicKeyInfoPem() });
            Assert.NotEmpty(deviceToken);
            var deviceId = client.GetTeamDevices().Devices.Single().DeviceID;
            // The device logs in with a fingerprint derived from its ID as the user name and a key
            // signature as the password. It uses the External endpoint and Device security type.
            var fingerPrint = SecurityUtilities.GenerateFingerPrint(deviceId);
            SparkDisplayClient.SharedSparkClient.LoginToSpark(spark.Host, SparkEndPointType.External, SecurityGroopType.Device, fingerPrint,
                SecurityUtilities.GetDeviceSignature(fingerPrint, key.ExportRSAPrivateKeyPem()).ToSecureString());
            // Sorting makes the comparison independent of the order the server returns releases
            // in.
            Assert.Equal(new[] { "Dash", "M2Resources" }, SparkDisplayClient.SharedSparkClient.GetReleases().Select(r => r.ReleaseName).OrderBy(x => x));

            // The app's dependency (M2 firmware) downloads into Binaries/<release id> with its MD5 checked (LanbeTro.Windows.Spark's channel manager).
            SparkDependencyServiceClient.LoadDependenciesLookup(container.ReleaseID, root);
            Assert.Equal(SparkDependencyReleaseType.M2Firmware, SparkDependencyServiceClient.DownloadList.Single().ReleaseType);
            Assert.True(SparkDependencyServiceClient.DownloadSelectedDependencies(root, SparkDependencyServiceClient.DownloadList, new Progress<ProgressStatusInfo>()));
            // The release metadata is written beside the binaries, and its `ReleaseID` names the
            // folder holding the file.
            var m2 = JsonConvert.DeserializeObject<ReleaseDTO>(File.ReadAllText(Path.Combine(root, "Binaries", "M2Resources.release.json")));
            Assert.Equal(firmware, File.ReadAllBytes(Path.Combine(root, "Binaries", m2.ReleaseID.ToString(), "m2.bin")));

            // The same through SparkService (IxtaTix.ModernClient.Controls' start-up): needed, downloaded, then needed again once a byte differs.
            SparkService.BinariesDirectory = Path.Combine(root, "Binaries2");
            SparkService.LoadDependenciesLookup(container.ReleaseID);
            Assert.True(SparkService.NeedsDownload(SparkDependencyReleaseType.M2Firmware));
            Assert.True(SparkService.DownloadSelectedDependencies(SparkService.DownloadList, new Progress<ProgressStatusInfo>()));
            Assert.False(SparkService.NeedsDownload(SparkDependencyReleaseType.M2Firmware));
            var local = Path.Combine(SparkService.BinariesDirectory, m2.ReleaseID.ToString(), "m2.bin");
            // Flipping one byte of the local copy makes it differ from the published file, so
            // `NeedsDownload` turns true again.
            firmware[0] ^= 0xFF;
            File.WriteAllBytes(local, firmware);
            Assert.True(SparkService.NeedsDownload(SparkDependencyReleaseType.M2Firmware));
        }

        [Fact]
        public void TeamMembersDevicesAndArtifacts_Work_ErrorsAreReported_AndLicencesAreRefused()
        {
            // Two accounts are seeded so the second one can be invited into the team.
            using var spark = new SparkStandIn(User + ":secret;mate@example.com:pw");
            // Error reporting works before any login and yields an empty string.
            Assert.Equal("", client.ReportError(spark.Host, new ErrorReportDTO { ErrorType = "crash", UserName = User }));
            Login(spark);
            var team = client.CreateTeam("Fleet");
            client.InviteTeamMember(team.TeamID, "mate@example.com");
            // Members are listed with the team's creator first, then the invitee.
            Assert.Equal(new[] { User, "mate@example.com" }, client.GetTeamMembers(team.TeamID).Select(m => m.MemberEmailAddress));
            client.RevokeTeamMember(team.TeamID, "mate@example.com");
            Assert.Single(client.GetTeamMembers(team.TeamID));

            // Artifacts: upload token -> blob upload -> listed -> downloaded -> deleted.
            var bytes = RandomNumberGenerator.GetBytes(5000);
            // One upload token is requested per artifact, and the name deliberately contains a
            // space.
            var upload = client.GetArtifactUploadTokens(team.TeamID, new ArtifactDTOCollection { new ArtifactDTO { ArtifactGroup = "logs", ArtifactName = "run 1.log" } }).Single();
            client.UploadDTO(upload, new MemoryStream(bytes));
            // Listing filters by name and group, and records the logged-in user as creator.
            var listed = client.GetArtifacts(team.TeamID, "run 1.log", "logs").Single();
            Assert.Equal(User, listed.ArtifactCreator);
            var copy = new MemoryStream();
            client.DownloadDTO(listed, copy);
            Assert.Equal(bytes, copy.ToArray());
            client.DeleteArtifact(team.TeamID, "run 1.log", "logs");
            Assert.Empty(client.GetArtifacts(team.TeamID, "run 1.log", "logs"));

            // Devices: provisioned into the team, bound to the account, edited, their (empty) logs read, removed.
            client.ProvisionDevice(new DeviceDTO { SerialNumber = "SN-7", GroopID = team.DevelopmentDeviceGroup });
            // Binding by serial number attaches the device to the account, so `GetDevices` returns
            // it.
            client.BindDevice("SN-7");
            var device = client.GetDevices().Single();
            // Group names are built from the team name plus a group suffix.
            Assert.Equal("Fleet Development", device.GroopName);
            Assert.Empty(client.GetLogRecords(device.DeviceID));
            device.Description = "bench unit";
            device.GroopID = team.BetaDeviceGroup;
            // Changing `GroopID` moves the device, and the team listing then reports the new group
            // name.
            client.UpdateTeamDevice(device, team);
            Assert.Equal(("bench unit", "Fleet Beta"), client.GetTeamDevices(team.TeamID.ToString()).Devices.Select(d => (d.Description, d.GroopName)).Single());

            // Licences: the stand-in grants none, through either client; a refused call keeps the team client's session.
            var info = new ProvisioningInfo { ModuleLicenseList = new ModuleLicenseList { TeamId = team.TeamID, DeviceId = device.DeviceID.ToString() }, DeviceInfo = device };
            var projects = SparkProjectClient.SharedSparkClient;
            // A second shared client logs in separately on the Teams endpoint.
            projects.LoginToSpark(spark.Host, SparkEndPointType.Teams, SecurityGroopType.Account, User, "secret".ToSecureString());
            // Licence provisioning is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, Status(Assert.Throws<WebException>(() => projects.ProvisionDeviceLicenses(team.TeamID.ToString(), device.DeviceID.ToString(), info))));
            client.DeleteTeamDevice(device, team);
            // The no-argument `GetTeamDevices` overload is empty once the only device is deleted.
            Assert.Empty(client.GetTeamDevices().Devices);
            Assert.Equal(HttpStatusCode.BadRequest, Status(Assert.Throws<WebException>(() => client.ProvisionDeviceLicenses(team.TeamID.ToString(), device.DeviceID.ToString(), info))));
            // The refused licence call must not log the team client out.
            Assert.NotNull(client.CurrentAuthorization);
        }
    }
}
