/*
 * Tests drive the shared SparkAccountClient and its sibling shared clients against a TestServer.
 * The TestServer handler maps each request line (method plus path and query), the Authorization
 * header and the body to a status and a payload, or to null so that the next route is tried.
 * TestServer.TokenService answers the login token request, and each test chains its own routes
 * after it with ??. Every test uses the same static client, so a session lasts until LoginToSpark
 * or RequestLogout replaces it. server.Requests and server.Bodies record the traffic in order,
 * which lets tests assert exact call sequences.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using LanbeTro.Core.Security;

namespace LanbeTro.Core.Tests
{
    public class SparkClientTests
    {
        /// <summary>
        /// Static and shared, so a test that logs in replaces whatever session an earlier test left
        /// on this same object.
        /// </summary>
        static readonly SparkAccountClient client = SparkAccountClient.SharedSparkClient;

        [Fact]
        public void Login_RefreshesOn401_ReadsFeaturesAndRolesFromToken_ThenLogsOut()
        {
            // Account answers 401 unless the bearer is access2, so the token from the login
            // request is refused and the client must call RefreshToken; the refreshed token's
            // claims are what the feature, licence and role assertions read.
            using var server = new TestServer((line, auth, body) => TestServer.TokenService(line, "all, SupportsStoryboard") ?? line switch
            {
                "POST /V1/Security/Service.svc/RefreshToken" => (200, new AuthorizationDTO { Token = "access2", Refresh = TestServer.MakeToken(new { exp = TestServer.Exp(60), Features = "all, SupportsStoryboard", AuthorizedRole = 0b10100, LicenseExpires = "2031-05-01T00:00:00" }) }),
                "GET /V1/SparkAccount/Service.svc/Account" => auth == "Bearer access2" ? (200, new SparkAccountDTO { Email = "user@example.com" }) : (401, ""),
                _ => null
            });
            // Both locals start at values the logout callback must overwrite, so the later asserts
            // prove it ran and was handed a null exception.
            bool loggedOut = false;
            WebException reason = new WebException("not called");
            client.LoginToSpark(server.Host, SparkEndPointType.Azure, SecurityGroopType.RoleBased, "user@example.com", "pw".ToSecureString(), ex => { loggedOut = true; reason = ex; });

            // The login body carries the security group as a JSON string property.
            Assert.Contains("\"SecurityGroup\":\"RoleBased\"", server.Bodies[0]);
            Assert.Equal("user@example.com", client.GetAccount().Email);
            Assert.Equal(new[] { "POST /V1/Security/Service.svc/TokenService", "GET /V1/SparkAccount/Service.svc/Account", "POST /V1/Security/Service.svc/RefreshToken", "GET /V1/SparkAccount/Service.svc/Account" }, server.Requests);
            Assert.Equal("access2", client.CurrentAuthorization.Token);
            Assert.True(client.IsAuthorizedForFeature("SupportsStoryboard"));
            Assert.False(client.IsAuthorizedForFeature("SupportsMaps"));
            // Licence expiry and the write checks come from claims in the refreshed token; with
            // that role, Containers is writable and Accounts is not.
            Assert.Equal(new DateTime(2031, 5, 1), client.LicenseExpiresDate);
            Assert.True(client.IsWriteAuthorized(AdminLevelAccess.Containers));
            Assert.False(client.IsWriteAuthorized(AdminLevelAccess.Accounts));

            // A requested logout calls the callback with null, drops CurrentAuthorization, and
            // afterwards no feature is authorized.
            client.RequestLogout();
            Assert.True(loggedOut);
            Assert.Null(reason);
            Assert.Null(client.CurrentAuthorization);
            Assert.False(client.IsAuthorizedForFeature("all"));
        }

        [Fact]
        public void RefusedRefresh_EndsTheSession_AndOtherErrorsKeepIt()
        {
            // Every route except the token service and Devices answers 401, including
            // RefreshToken, so any refresh is refused; Devices answers 500 with a plain-text body.
            using var server = new TestServer((line, auth, body) => TestServer.TokenService(line) ?? (line.StartsWith("GET /V1/SparkAccount/Service.svc/Devices") ? (500, "database down") : (401, "")));
            WebException reason = null;
            client.LoginToSpark(server.Host, SparkEndPointType.Azure, SecurityGroopType.RoleBased, "u", "pw".ToSecureString(), ex => reason = ex);

            // The 401, then the refused refresh, ends the session: the callback gets the refresh's
            // 401 WebException and the authorization is cleared, yet the call itself still throws.
            Assert.Throws<WebException>(() => client.GetAccount());
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)reason.Response).StatusCode);
            Assert.Null(client.CurrentAuthorization);

            // Logging in again with no callback gives a fresh session holding the token service's
            // access1 token.
            client.LoginToSpark(server.Host, SparkEndPointType.Azure, SecurityGroopType.RoleBased, "u", "pw".ToSecureString());
            // A 500 surfaces as a WebException wrapping a SparkException whose message is the
            // response body, and the session survives because only a refused refresh ends it.
            var error = Assert.Throws<WebException>(() => client.GetDevices());
            Assert.Equal("database down", Assert.IsType<SparkException>(error.InnerException).Message);
            Assert.Equal("access1", client.CurrentAuthorization?.Token);
        }

        [Fact]
        public void SetToken_KeepsOnlyATokenSignedWithTheSecret()
        {
            // The token's role claim is Device, and MakeToken's signing key is the one the third
            // SetToken call passes.
            var token = TestServer.MakeToken(new { exp = TestServer.Exp(5), iss = "spark.local", aud = "display", role = "Device", TokenType = "AccessToken" });

            // The signature is checked before the role: the wrong key fails the signature, and the
            // right key with the Account group fails the role check against the Device claim.
            Assert.Equal(TokenResult.SignatureValidationFailed, client.SetToken(token, "spark.local", "display", "other", SecurityGroopType.Device, TokenType.AccessToken));
            Assert.Equal(TokenResult.TokenInvalidRole, client.SetToken(token, "spark.local", "display", "secret", SecurityGroopType.Account, TokenType.AccessToken));
            Assert.Equal(TokenResult.ValidationSuccessful, client.SetToken(token, "spark.local", "display", "secret", SecurityGroopType.Device, TokenType.AccessToken));
            Assert.Equal(token, client.CurrentAuthorization.Token);
            // After SetToken, the Spark endpoint is built as an https address on the issuer passed
            // in.
            Assert.Equal("https://spark.local/V1/SparkAccount/Service.svc", client.GetEndpointAddress(SparkEndPointType.Spark));
        }

        [Fact]
        public void AccountAndDisplayCalls_ReachTheirEndpoints()
        {
            var release = Guid.NewGuid();
            // GETs for DownloadToken paths or paths ending in /Account return an object with
            // ReleaseName R1, other GETs return an empty array, and any other method returns "ok".
            using var server = new TestServer((line, auth, body) => TestServer.TokenService(line) ??
                (line.StartsWith("GET") ? (200, line.Contains("DownloadToken") || line.EndsWith("/Account") ? "{\"ReleaseName\":\"R1\"}" : "[]") : (200, "ok")));
            server.Login();
            var display = SparkDisplayClient.SharedSparkClient;
            // The display client is a separate shared instance, logged in on the External endpoint
            // as a Device.
            display.LoginToSpark(server.Host, SparkEndPointType.External, SecurityGroopType.Device, "device", "sig".ToSecureString());

            Assert.Empty(client.GetAvailableReleases());
            Assert.Empty(client.GetContainers(release, "R1"));
            // The integer overload goes to DownloadTokenDuration, the DateTime overload to
            // DownloadToken, both keyed by the release id.
            Assert.Equal("R1", client.GetDownloadToken(release, 10).ReleaseName);
            Assert.Equal("R1", client.GetDownloadToken(release, DateTime.Now.AddMinutes(15)).ReleaseName);
            Assert.Empty(client.GetSubscribedReleases());
            Assert.Empty(client.GetDevices());
            Assert.Empty(client.GetLogRecords(release));
            Assert.Equal("ok", client.ReportError(server.Host, new ErrorReportDTO { ErrorType = "crash" }));
            Assert.Empty(display.GetReleases());

            // Query strings are cut off so that only method and path are compared; Skip(2) drops
            // the two login requests.
            var paths = server.Requests.Select(x => x.Split('?')[0]).ToArray();
            Assert.Equal(new[] { "GET /V1/SparkAccount/Service.svc/AvailableReleases", "GET /V1/SparkAccount/Service.svc/Containers", $"GET /V1/SparkAccount/Service.svc/DownloadTokenDuration/{release}",
                $"GET /V1/SparkAccount/Service.svc/DownloadToken/{release}", "GET /V1/SparkAccount/Service.svc/SubscribedReleases", "GET /V1/SparkAccount/Service.svc/Devices",
                "GET /V1/SparkAccount/Service.svc/LogRecords", "PUT /V1/SparkAccount/Service.svc/ReportError", "GET /V1/SparkDevice/Service.svc/Releases" }, paths.Skip(2));
            Assert.Contains($"GET /V1/SparkAccount/Service.svc/Containers?channelID={release}&releaseName=R1", server.Requests);
            // Every request records a body and the display's GET comes last, so the ReportError
            // body is the one before it.
            Assert.Contains("\"ErrorType\":\"crash\"", server.Bodies[server.Bodies.Count - 2]);
        }

        [Fact]
        public void TeamCalls_BuildTheirRestAddresses()
        {
            var team = Guid.NewGuid();
            // Licenses routes return a ProvisioningResult, the team list returns one team,
            // Artifacts routes return an empty array, and everything else returns an empty object.
            using var server = new TestServer((line, auth, body) => TestServer.TokenService(line) ?? (line.Contains("/Licenses")
                ? (200, new ProvisioningResult { ModuleLicenseInfo = new ModuleLicenseInfo { LicenseData = new byte[] { 1, 2 }, DeviceId = "d1" } })
                : (200, line == "GET /V1/Teams" ? "[{\"TeamName\":\"Displays\"}]" : line.Contains("/Artifacts/") ? "[]" : "{}")));
            server.Login();
            var teams = SparkTeamClient.SharedSparkClient;
            // The team client and the account client are the same object, so the login from
            // server.Login also serves the team calls.
            Assert.Same(teams, SparkAccountClient.SharedSparkClient);

            Assert.Equal("Displays", teams.GetTeams().Single().TeamName);
            teams.GetArtifacts(team, "a b", "logs");
            teams.DeleteTeam(team);
            teams.GetTeamContainers("", "Displays (1)", 0);
            teams.GetTeamDevices();
            var result = teams.ProvisionDeviceLicenses(team.ToString(), "d1", new ProvisioningInfo { ModuleLicenseList = new ModuleLicenseList { DeviceId = "d1" } });

            Assert.Equal(new byte[] { 1, 2 }, result.ModuleLicenseInfo.LicenseData);
            // Skip(1) drops the single login request that server.Login made.
            Assert.Equal(new[] { "GET /V1/Teams", $"GET /V1/Teams/{team}/Artifacts/logs/?name=a+b", $"DELETE /V1/Teams/{team}", $"GET /V1/Teams/{Guid.Empty}/Containers/?channelName=Displays%20(1)&count=0",
                $"GET /V1/Teams/{Guid.Empty}/Devices", $"PUT /V1/Teams/{team}/Devices/d1/Licenses" }, server.Requests.Skip(1));
        }
    }
}
