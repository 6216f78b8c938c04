// The Spark stand-in's in-memory state and request handling (see Program.cs for what this server is).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Azure;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Sas;
using LanbeTro.Core.Client;
using LanbeTro.Core.DataTransferObjects;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SparkServer
{
    public sealed class SparkState
    {
        // Azurite's well-known development account key.
        private const string DevStoreKey = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";

        private sealed class Account { public SparkAccountDTO Dto; public byte[] Salt, Hash; public int Role; public DateTime? LastLogin; }
        private sealed class Team { public TeamDTO Dto; public string Owner; public List<string> Members = new List<string>(); }
        private sealed class Device { public DeviceDTO Dto; public Guid? Account; public List<LogRecordDTO> Logs = new List<LogRecordDTO>(); public Dictionary<string, Guid> Reported = new Dictionary<string, Guid>(); }
        private sealed class Container { public ContainerDTO Dto; public Guid Team; }
        private sealed class Principal { public JObject Claims; public Account Account; public Device Device; }
        private sealed class Reply { public int Status; public string Body; }

        private readonly object gate = new object();
        private readonly List<Account> accounts = new List<Account>();
        private readonly List<Team> teams = new List<Team>();
        private readonly Dictionary<Guid, Device> devices = new Dictionary<Guid, Device>();
        private readonly Dictionary<Guid, Container> containers = new Dictionary<Guid, Container>();
        private readonly Dictionary<string, Guid> channels = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DeviceFactoryInfoDTO> factoryInfo = new Dictionary<string, DeviceFactoryInfoDTO>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Guid> refreshTokens = new Dictionary<string, Guid>();
        private readonly List<ErrorReportDTO> errorReports = new List<ErrorReportDTO>();
        private readonly byte[] secret;
        private readonly TimeSpan accessLife, refreshLife;
        private readonly string clientChannel;
        private readonly BlobServiceClient blobs;

        public string Issuer { get; set; }

        public SparkState(IConfiguration cfg)
        {
            secret = string.IsNullOrEmpty(cfg["tokensecret"]) ? RandomNumberGenerator.GetBytes(32) : Encoding.UTF8.GetBytes(cfg["tokensecret"]);
            accessLife = TimeSpan.FromSeconds(double.Parse(cfg["accessseconds"] ?? "3600", CultureInfo.InvariantCulture));
            refreshLife = TimeSpan.FromSeconds(double.Parse(cfg["refreshseconds"] ?? "2592000", CultureInfo.InvariantCulture));
            clientChannel = cfg["clientchannel"] ?? "Spark";
            var options = new BlobClientOptions();
            options.Retry.MaxRetries = 1;
            options.Retry.NetworkTimeout = TimeSpan.FromSeconds(20);
            blobs = new BlobServiceClient(new Uri(cfg["blobendpoint"] ?? "http://127.0.0.1:10000/devstoreaccount1"),
                new StorageSharedKeyCredential(cfg["blobaccount"] ?? "devstoreaccount1", cfg["blobkey"] ?? DevStoreKey), options);
            // Accounts given at start: "login:password[:role]" separated by ';' (role = AuthorizedRole bitmap).
            foreach (var user in (cfg["users"] ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                var f = user.Split(':');
                AddAccount(new SparkAccountDTO { Login = f[0], Email = f[0].Contains('@') ? f[0] : null }, f.Length > 1 ? f[1] : "", f.Length > 2 ? int.Parse(f[2]) : 0);
            }
        }

        #region HTTP
        public async Task HandleAsync(HttpContext ctx)
        {
            string body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            Reply reply;
            try
            {
                lock (gate)
                    reply = Route(ctx.Request, body);
            }
            catch (JsonException ex) { reply = Fail(400, "bad request body: " + ex.Message); }
            catch (RequestFailedException ex) { reply = Fail(502, "blob storage: " + ex.Message); }
            catch (Exception ex) { reply = Fail(500, ex.GetType().Name + ": " + ex.Message); }
            Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {reply.Status}");
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(reply.Body ?? "");
        }

        private static Reply Json(object value) => new Reply { Status = 200, Body = JsonConvert.SerializeObject(value) };
        private static Reply Fail(int status, string message) => new Reply { Status = status, Body = JsonConvert.SerializeObject(message) };
        private static readonly Reply Done = new Reply { Status = 200, Body = "" };
        private static T Read<T>(string body) where T : class => JsonConvert.DeserializeObject<T>(body) ?? throw new JsonSerializationException("empty body");
        private static T Clone<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        private static bool Eq(string a, string b) => string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);

        // Every address is https://host/V1/<svc>/Service.svc/<call>; team calls may also come without "<svc>/Service.svc".
        private Reply Route(HttpRequest req, string body)
        {
            string path = req.Path.Value ?? "", m = req.Method.ToUpperInvariant();
            int i = path.IndexOf("/Service.svc", StringComparison.OrdinalIgnoreCase);
            string svc = i >= 0 ? path.Substring(0, i).Split('/').Last() : "";
            var s = (i >= 0 ? path.Substring(i + 12) : path).Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (i < 0 && s.Count > 0 && Regex.IsMatch(s[0], @"^[Vv]\d+$"))
                s.RemoveAt(0);
            string Q(string key) => req.Query[key].FirstOrDefault();
            string head = s.Count > 0 ? s[0].ToLowerInvariant() : "";

            // Calls that need no sign-in.
            if (m == "POST" && head == "tokenservice") return Login(body);
            if (m == "POST" && head == "refreshtoken") return Refresh(body);
            if (m == "POST" && head == "account" && Eq(Q("action"), "reset")) return RequestReset(Q("email"));
            if (m == "POST" && head == "account" && Eq(Q("action"), "requestnew")) return RequestNewAccount(Read<SparkAccountDTO>(body));
            if (m == "PUT" && head == "reporterror") return ReportError(Read<ErrorReportDTO>(body));
            if (head == "autoprovision")
                return Fail(400, "no licence can be issued: this Spark stand-in provisions no device licences");

            var p = Authenticate(req);
            if (p == null)
                return Fail(401, "access token missing, unknown or expired");
            if (s.Any(x => x.StartsWith("licen", StringComparison.OrdinalIgnoreCase) || Eq(x, "preprovision")))
                return Fail(400, "no licence can be issued: this Spark stand-in grants no licences");
            var a = p.Account;

            switch (head)
            {
                case "releases" when m == "GET" && p.Device != null && s.Count == 1: return Json(Collect(new DeviceReleaseDTOCollection(), DeviceReleases(p.Device).Select(x => new DeviceReleaseDTO
                    { ReleaseID = x.R.ReleaseID, TrackType = x.R.TrackType, ChannelName = x.R.ChannelName, ReleaseName = x.R.ReleaseName, ContainerName = x.R.ContainerName, AvailableToVersion = x.R.AvailableToVersion, ContainerVersion = x.R.ContainerVersion })));
                case "releases" when m == "GET" && p.Device != null && s.Count == 2:
                    var manifest = DeviceReleases(p.Device).FirstOrDefault(x => Eq(x.R.ReleaseID.ToString(), s[1])).R;
                    return manifest == null ? Fail(404, "no release " + s[1] + " for this device") : Json(manifest);
                case "appchanges" when m == "GET" && p.Device != null: return AppChanges(p.Device);
                case "downloadtoken" when m == "GET" && s.Count == 2 && p.Device != null:
                    return DownloadToken(s[1], DateTimeOffset.TryParse(Q("expires"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var dexp) ? dexp : DateTimeOffset.UtcNow.AddMinutes(15));
                case "logrecords" when (m == "PUT" || m == "POST") && p.Device != null: return UploadLogs(p.Device, Read<LogRecordDTOCollection>(body));
                case "devices" when m == "PUT" && s.Count == 1: return ProvisionDevice(a, Read<DeviceDTO>(body));
                case "devices" when s.Count >= 2 && Eq(s[1], "factoryinfo"): return FactoryInfo(m, s, body);
                case "teams" when a != null: return Teams(a, m, s, body, Q);
            }
            if (a == null)
                return Fail(403, "this call needs an account sign-in");
            switch (head)
            {
                case "availablereleases" when m == "GET": return AvailableReleases();
                case "containers" when m == "GET": return ReleaseContainers(Releases(ChannelName(Guid.TryParse(Q("channelID"), out var ch) ? ch : Guid.Empty), Q("releaseName")));
                case "searchcontainers" when m == "POST":
                    var search = Read<ClientContainerSearchDTO>(body);
                    var found = Uploaded().Where(x => Eq(x.R.ChannelName, search.ChannelName) && (string.IsNullOrEmpty(search.ContainerVersionFilter) || Eq(x.R.ContainerVersion, search.ContainerVersionFilter)
                            || (x.R.ContainerVersion ?? "").StartsWith(search.ContainerVersionFilter + ".", StringComparison.OrdinalIgnoreCase)))
                        .OrderByDescending(x => x.R.ContainerVersion, Comparer<string>.Create(CompareVersions));
                    return ReleaseContainers(int.TryParse(Q("count"), out var most) && most > 0 ? found.Take(most).ToList() : found.ToList());
                case "downloadtokenduration" when m == "GET" && s.Count == 2:
                    return DownloadToken(s[1], DateTimeOffset.UtcNow.AddMinutes(double.TryParse(Q("duration"), out var minutes) ? minutes : 15));
                case "downloadtoken" when m == "GET" && s.Count == 2:
                    return DownloadToken(s[1], DateTimeOffset.TryParse(Q("expires"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var exp) ? exp : DateTimeOffset.UtcNow.AddMinutes(15));
                case "account" when m == "GET": return Json(AccountView(a));
                case "account" when m == "POST" && Eq(Q("action"), "binddevice"): return BindDevice(a, Q("id"));
                case "account" when m == "POST" && Eq(Q("action"), "updatelogin"): a.LastLogin = DateTime.UtcNow; return Done;
                case "account" when m == "POST" && string.IsNullOrEmpty(Q("action")): return UpdateAccount(a, Read<SparkAccountDTO>(body));
                case "subscribedreleases" when m == "GET": return SubscribedReleases(a.Dto.Subscriptions.Select(x => (ChannelName(x.ChannelID), x.ReleaseName)));
                case "sparkclientreleases" when m == "GET":
                    return SubscribedReleases(Uploaded().Where(x => Eq(x.R.ChannelName, clientChannel)).Select(x => x.R.ReleaseName).Distinct(StringComparer.OrdinalIgnoreCase).Select(r => (clientChannel, r)));
                case "devices" when m == "GET" && s.Count == 1:
                    return Json(Collect(new DeviceDTOCollection(), devices.Values.Where(d => d.Account == a.Dto.AccountID).Select(d => DeviceView(d))));
                case "logrecords" when m == "GET":
                    var dev = Guid.TryParse(Q("deviceid"), out var did) && devices.TryGetValue(did, out var d) && (d.Account == a.Dto.AccountID || TeamOf(d.Dto.GroopID, a) != null) ? d : null;
                    return dev == null ? Fail(404, "no such device for this account") : Json(Collect(new LogRecordDTOCollection(), dev.Logs));
            }
            Console.WriteLine($"not answered by the stand-in: {m} {path} (service '{svc}')");
            return Fail(404, $"the Spark stand-in does not answer {m} {path}");
        }
        #endregion

        #region Tokens and accounts
        private static string B64(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        private static byte[] UnB64(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
        }

        private string Sign(JObject claims)
        {
            string data = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + B64(Encoding.UTF8.GetBytes(claims.ToString(Formatting.None)));
            return data + "." + B64(HMACSHA256.HashData(secret, Encoding.ASCII.GetBytes(data)));
        }

        private JObject ReadToken(string token, string type)
        {
            var part = (token ?? "").Split('.');
            if (part.Length != 3)
                return null;
            try
            {
                if (!CryptographicOperations.FixedTimeEquals(UnB64(part[2]), HMACSHA256.HashData(secret, Encoding.ASCII.GetBytes(part[0] + "." + part[1]))))
                    return null;
                var claims = JsonConvert.DeserializeObject<JObject>(Encoding.UTF8.GetString(UnB64(part[1])), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                return claims.Value<string>("TokenType") == type && claims.Value<long>("exp") > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? claims : null;
            }
            catch (FormatException) { return null; }
            catch (JsonException) { return null; }
        }

        private string MakeToken(string type, TimeSpan life, string jti, Guid subject, string name, SecurityGroopType group, string audience, int role)
        {
            var now = DateTimeOffset.UtcNow;
            return Sign(new JObject
            {
                ["iss"] = Issuer, ["aud"] = audience ?? "", ["iat"] = now.ToUnixTimeSeconds(), ["nbf"] = now.ToUnixTimeSeconds(),
                ["exp"] = now.Add(life).ToUnixTimeSeconds(), ["jti"] = jti,
                ["unique_name"] = name, ["nameid"] = subject.ToString(), ["role"] = group.ToString(),
                ["AuthorizedRole"] = role, ["TokenType"] = type, ["Features"] = "",
            });
        }

        private AuthorizationDTO Issue(Guid subject, string name, SecurityGroopType group, string audience, int role, string refresh = null)
        {
            if (refresh == null)
            {
                string jti = Guid.NewGuid().ToString("N");
                refreshTokens[jti] = subject;
                refresh = MakeToken("RefreshToken", refreshLife, jti, subject, name, group, audience, role);
            }
            return new AuthorizationDTO { Token = MakeToken("AccessToken", accessLife, Guid.NewGuid().ToString("N"), subject, name, group, audience, role), Refresh = refresh, AuthorizedRole = role };
        }

        private Principal Authenticate(HttpRequest req)
        {
            string auth = req.Headers.Authorization.ToString().Trim();
            if (auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                auth = auth.Substring(7).Trim();
            var claims = ReadToken(auth, "AccessToken");
            if (claims == null || !Guid.TryParse(claims.Value<string>("nameid"), out var id))
                return null;
            var p = new Principal { Claims = claims, Account = accounts.FirstOrDefault(x => x.Dto.AccountID == id), Device = devices.GetValueOrDefault(id) };
            return p.Account == null && p.Device == null ? null : p;
        }

        private static SecurityGroopType GroupOf(string body)
        {
            var named = JObject.Parse(body).Value<string>("SecurityGroup");
            return Enum.TryParse(named, true, out SecurityGroopType group) ? group : SecurityGroopType.Account;
        }

        private Reply Login(string body)
        {
            var rq = Read<AuthorizationRequestDTO>(body);
            var group = GroupOf(body);
            if (group == SecurityGroopType.Device || group == SecurityGroopType.DeviceId)
            {
                // Identification is the device id, its serial or a fingerprint "{deviceId}:{ticks}" signed with the
                // device's private RSA key (Key then holds the public key, PEM or XML); else Secret must equal Key.
                var d = FindDevice(rq.Identification) ?? FindDevice(rq.Identification?.Split(':')[0]);
                if (d == null || string.IsNullOrEmpty(d.Dto.Key) || (d.Dto.Key != rq.Secret && !SignedBy(d.Dto.Key, rq.Identification, rq.Secret)))
                    return Fail(401, "unknown device or wrong key");
                return Json(Issue(d.Dto.DeviceID, d.Dto.SerialNumber ?? d.Dto.DeviceID.ToString(), group, rq.Audience, 0));
            }
            var a = FindAccount(rq.Identification);
            if (a == null || a.Hash == null || !CryptographicOperations.FixedTimeEquals(a.Hash, HashPassword(rq.Secret ?? "", a.Salt)))
                return Fail(401, "unknown account or wrong password");
            if (group == SecurityGroopType.Administrator && a.Role == 0)
                return Fail(401, "this account holds no administrator role");
            a.LastLogin = DateTime.UtcNow;
            return Json(Issue(a.Dto.AccountID, a.Dto.Login, group, rq.Audience, a.Role));
        }

        // The refresh token stays valid until it expires or the password changes; each call gives a new access token.
        private Reply Refresh(string body)
        {
            var old = Read<AuthorizationDTO>(body);
            var c = ReadToken(old.Refresh, "RefreshToken");
            if (c == null || !refreshTokens.TryGetValue(c.Value<string>("jti"), out var subject))
                return Fail(401, "refresh token unknown or expired");
            var a = accounts.FirstOrDefault(x => x.Dto.AccountID == subject);
            if (a == null && !devices.ContainsKey(subject))
                return Fail(401, "the token's account no longer exists");
            Enum.TryParse(c.Value<string>("role"), out SecurityGroopType group);
            return Json(Issue(subject, c.Value<string>("unique_name"), group, c.Value<string>("aud"), a?.Role ?? 0, old.Refresh));
        }

        private static bool SignedBy(string publicKey, string data, string signature)
        {
            try
            {
                using var rsa = RSA.Create();
                if (publicKey.TrimStart().StartsWith("<"))
                    rsa.FromXmlString(publicKey);
                else
                    rsa.ImportFromPem(publicKey);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(data), Convert.FromBase64String(signature ?? ""), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is ArgumentException)
            {
                return false;
            }
        }

        private static byte[] HashPassword(string password, byte[] salt) => Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32);

        private void SetPassword(Account a, string password)
        {
            a.Salt = RandomNumberGenerator.GetBytes(16);
            a.Hash = string.IsNullOrEmpty(password) ? null : HashPassword(password, a.Salt);
            foreach (var jti in refreshTokens.Where(x => x.Value == a.Dto.AccountID).Select(x => x.Key).ToList())
                refreshTokens.Remove(jti);
        }

        private Account AddAccount(SparkAccountDTO dto, string password, int role)
        {
            var a = new Account { Role = role, Dto = new SparkAccountDTO { AccountID = Guid.NewGuid(), Login = dto.Login ?? dto.Email, Email = dto.Email, FirstName = dto.FirstName, LastName = dto.LastName, CompanyName = dto.CompanyName, ClientID = dto.ClientID, Notes = dto.Notes } };
            SetPassword(a, password);
            accounts.Add(a);
            return a;
        }

        private Account FindAccount(string who) => string.IsNullOrEmpty(who) ? null : accounts.FirstOrDefault(x => Eq(x.Dto.Login, who) || Eq(x.Dto.Email, who));
        private static string Key(Account a) => a.Dto.Email ?? a.Dto.Login;
        private static bool Is(string who, Account a) => Eq(who, a.Dto.Login) || Eq(who, a.Dto.Email);

        private Reply RequestNewAccount(SparkAccountDTO dto)
        {
            if (string.IsNullOrEmpty(dto.Login ?? dto.Email))
                return Fail(400, "a new account needs a Login or Email");
            if (FindAccount(dto.Login ?? dto.Email) != null || FindAccount(dto.Email) != null)
                return Fail(409, "an account with this login or e-mail exists");
            AddAccount(dto, dto.NewPassword, 0);
            return Done;
        }

        private Reply RequestReset(string email)
        {
            // A real service e-mails a reset link; this one sends no mail and only notes the request.
            var a = FindAccount(email);
            Console.WriteLine(a == null ? $"password reset for unknown address '{email}' ignored" : $"password reset requested for {a.Dto.Login} (no mail is sent)");
            return Done;
        }

        private SparkAccountDTO AccountView(Account a)
        {
            var view = Clone(a.Dto);
            view.AccountDevices = Collect(new AccountDeviceDTOCollection(), devices.Values.Where(d => d.Account == a.Dto.AccountID)
                .Select(d => new AccountDeviceDTO { DeviceID = d.Dto.DeviceID, GroopName = d.Dto.GroopName, Description = d.Dto.Description, SerialNumber = d.Dto.SerialNumber, PartNumber = d.Dto.PartNumber }));
            return view;
        }

        private Reply UpdateAccount(Account a, SparkAccountDTO edit)
        {
            if (edit.Email != null && !Eq(edit.Email, a.Dto.Email) && FindAccount(edit.Email) != null)
                return Fail(409, "another account uses this e-mail");
            a.Dto.Email = edit.Email ?? a.Dto.Email;
            a.Dto.FirstName = edit.FirstName;
            a.Dto.LastName = edit.LastName;
            a.Dto.CompanyName = edit.CompanyName;
            a.Dto.Notes = edit.Notes;
            a.Dto.Subscriptions = edit.Subscriptions ?? new SparkSubscriptionDTOCollection();
            if (edit.UpdatePassword)
            {
                if (string.IsNullOrEmpty(edit.NewPassword))
                    return Fail(400, "the new password is empty");
                SetPassword(a, edit.NewPassword);
            }
            return Done;
        }

        private Reply ReportError(ErrorReportDTO report)
        {
            errorReports.Add(report);
            Console.WriteLine($"error report #{errorReports.Count} from {report.UserName} ({report.Software} {report.Version}): {report.ErrorType}");
            return Done;
        }
        #endregion

        #region Releases
        private static TCollection Collect<TCollection, T>(TCollection collection, IEnumerable<T> items) where TCollection : List<T>
        {
            collection.AddRange(items);
            return collection;
        }

        private static int CompareVersions(string x, string y) =>
            Version.TryParse(x, out var a) && Version.TryParse(y, out var b) ? a.CompareTo(b) : string.Compare(x, y, StringComparison.OrdinalIgnoreCase);

        private Guid Channel(string name)
        {
            if (!channels.TryGetValue(name ?? "", out var id))
                channels[name ?? ""] = id = Guid.NewGuid();
            return id;
        }

        private string ChannelName(Guid id) => channels.FirstOrDefault(x => x.Value == id).Key;

        // Releases of every container whose upload has completed; all signed-in accounts see them.
        private IEnumerable<(Container C, ReleaseDTO R)> Uploaded() =>
            containers.Values.Where(c => c.Dto.ContainerUploaded).SelectMany(c => (c.Dto.ReleaseItems ?? new ReleaseDTOCollection()).Select(r => (c, r)));

        private List<(Container C, ReleaseDTO R)> Releases(string channel, string release) =>
            Uploaded().Where(x => Eq(x.R.ChannelName, channel) && Eq(x.R.ReleaseName, release))
                .OrderByDescending(x => x.R.ContainerVersion, Comparer<string>.Create(CompareVersions)).ToList();

        private Reply AvailableReleases() =>
            Json(Collect(new SparkReleaseInfoDTOCollection(), Uploaded().GroupBy(x => ((x.R.ChannelName ?? "").ToLowerInvariant(), (x.R.ReleaseName ?? "").ToLowerInvariant()))
                .Select(g => Releases(g.First().R.ChannelName, g.First().R.ReleaseName)[0].R)
                .Select(r => new SparkReleaseInfoDTO { ChannelID = Channel(r.ChannelName), ChannelName = r.ChannelName, ReleaseName = r.ReleaseName, LatestVersion = r.ContainerVersion })));

        private Reply SubscribedReleases(IEnumerable<(string Channel, string Release)> wanted) =>
            Json(Collect(new SparkSubscribedReleaseDTOCollection(), wanted.Where(w => w.Channel != null).Select(w =>
            {
                var item = new SparkSubscribedReleaseDTO { ChannelName = w.Channel, ReleaseName = w.Release };
                item.Releases.AddRange(Releases(w.Channel, w.Release).Select(x => new SparkReleaseDTO
                    { ReleaseID = x.R.ReleaseID, TrackType = x.R.TrackType, ContainerVersion = x.R.ContainerVersion, ReleaseNotes = x.R.ReleaseNotes, CreationDate = x.C.Dto.CreationDate ?? DateTime.MinValue }));
                return item;
            })));

        private static Reply ReleaseContainers(List<(Container C, ReleaseDTO R)> releases) =>
            Json(Collect(new SparkContainerDTOCollection(), releases.Select(x => new SparkContainerDTO
                { ReleaseID = x.R.ReleaseID, ContainerID = x.C.Dto.ContainerID, TrackType = x.R.TrackType, Name = x.C.Dto.ContainerName, Version = x.R.ContainerVersion, ExpirationDate = x.C.Dto.ExpirationDate, Protected = x.C.Dto.Protected })));

        // The release with a read SAS address (azurite) for each file; dependencies are given as the releases they name.
        private Reply DownloadToken(string releaseId, DateTimeOffset expires)
        {
            var hit = Guid.TryParse(releaseId, out var id) ? Uploaded().FirstOrDefault(x => x.R.ReleaseID == id) : default;
            if (hit.R == null)
                return Fail(404, "no uploaded release " + releaseId);
            var now = DateTimeOffset.UtcNow;
            expires = expires < now.AddMinutes(1) ? now.AddMinutes(1) : expires > now.AddDays(365) ? now.AddDays(365) : expires;
            var release = Clone(hit.R);
            var container = blobs.GetBlobContainerClient(BlobContainerName(hit.C.Dto.ContainerID));
            foreach (var file in release.Contents ?? new ReleaseFileCollection())
                file.DownloadToken = container.GetBlobClient(file.Path).GenerateSasUri(BlobSasPermissions.Read, expires).ToString();
            if (release.Dependencies != null)
                release.Dependencies = Collect(new ReleaseDTOCollection(), release.Dependencies.Select(dep =>
                    Clone(Uploaded().FirstOrDefault(x => x.R.ReleaseID == dep.ReleaseID && dep.ReleaseID != Guid.Empty).R
                          ?? Releases(dep.ChannelName ?? release.ChannelName, dep.ReleaseName).FirstOrDefault().R ?? dep)));
            return Json(release);
        }

        private static string BlobContainerName(Guid containerId) => "c" + containerId.ToString("N");

        // A device sees its team's releases of its group's track or a steadier one (Development group: all tracks).
        private List<(Container C, ReleaseDTO R)> DeviceReleases(Device d)
        {
            var team = teams.FirstOrDefault(t => Groups(t).Contains(d.Dto.GroopID));
            var track = team == null ? SparkTrackType.None : d.Dto.GroopID == team.Dto.DevelopmentDeviceGroup ? SparkTrackType.Development
                : d.Dto.GroopID == team.Dto.BetaDeviceGroup ? SparkTrackType.Beta : SparkTrackType.Release;
            return Uploaded().Where(x => team != null && x.C.Team == team.Dto.TeamID && x.R.TrackType >= track && x.R.TrackType != SparkTrackType.None)
                .OrderByDescending(x => x.R.ContainerVersion, Comparer<string>.Create(CompareVersions)).ToList();
        }

        // AppEvent 1 (update to a new release) for each channel/release whose newest release the device has not been told of.
        private Reply AppChanges(Device d)
        {
            var changes = new List<object>(); // AppChangesDTO (LanbeTro.Core) shape
            foreach (var latest in DeviceReleases(d).GroupBy(x => (x.R.ChannelName + "/" + x.R.ReleaseName).ToLowerInvariant()).Select(g => g.First()))
            {
                string key = (latest.R.ChannelName + "/" + latest.R.ReleaseName).ToLowerInvariant();
                if (d.Reported.TryGetValue(key, out var seen) && seen == latest.R.ReleaseID)
                    continue;
                d.Reported[key] = latest.R.ReleaseID;
                changes.Add(new { ChannelName = latest.R.ChannelName, ReleaseName = latest.R.ReleaseName, AppEvent = 1, Message = $"{latest.R.ReleaseName} {latest.R.ContainerVersion} is available" });
            }
            return Json(changes);
        }
        #endregion

        #region Devices
        private Device FindDevice(string id) =>
            Guid.TryParse(id, out var g) && devices.TryGetValue(g, out var d) ? d : devices.Values.FirstOrDefault(x => !string.IsNullOrEmpty(id) && Eq(x.Dto.SerialNumber, id));

        private static DeviceDTO DeviceView(Device d)
        {
            var view = Clone(d.Dto);
            view.Key = null;
            return view;
        }

        private static Guid[] Groups(Team t) => new[] { t.Dto.DevelopmentDeviceGroup, t.Dto.BetaDeviceGroup, t.Dto.ReleaseDeviceGroup };

        private Team TeamOf(Guid group, Account a) => teams.FirstOrDefault(t => Groups(t).Contains(group) && (a == null || Member(t, a)));

        private static string GroupName(Team t, Guid group) =>
            t.Dto.TeamName + (group == t.Dto.DevelopmentDeviceGroup ? " Development" : group == t.Dto.BetaDeviceGroup ? " Beta" : " Release");

        private Reply BindDevice(Account a, string id)
        {
            var d = FindDevice(id);
            if (d == null)
                return Fail(404, "no provisioned device " + id);
            if (d.Account != null && d.Account != a.Dto.AccountID)
                return Fail(409, "the device is bound to another account");
            d.Account = a.Dto.AccountID;
            return Done;
        }

        // PUT /Devices: add or update a device (by DeviceID when UseDeviceIDForLookup, else by serial); replies its device token.
        private Reply ProvisionDevice(Account a, DeviceDTO dto)
        {
            var team = dto.GroopID == Guid.Empty ? null : TeamOf(dto.GroopID, a);
            if (dto.GroopID != Guid.Empty && team == null)
                return Fail(403, "the device group belongs to no team of this account");
            var d = dto.UseDeviceIDForLookup ? devices.GetValueOrDefault(dto.DeviceID) : FindDevice(dto.SerialNumber);
            if (d == null)
            {
                d = new Device { Dto = new DeviceDTO { DeviceID = dto.DeviceID == Guid.Empty ? Guid.NewGuid() : dto.DeviceID } };
                devices[d.Dto.DeviceID] = d;
            }
            if (string.IsNullOrEmpty(d.Dto.Key) || dto.UpdateKey)
                d.Dto.Key = string.IsNullOrEmpty(dto.Key) ? B64(RandomNumberGenerator.GetBytes(24)) : dto.Key;
            d.Dto.SerialNumber = dto.SerialNumber ?? d.Dto.SerialNumber;
            d.Dto.PartNumber = dto.PartNumber ?? d.Dto.PartNumber;
            d.Dto.Description = dto.Description ?? d.Dto.Description;
            if (team != null)
            {
                d.Dto.GroopID = dto.GroopID;
                d.Dto.GroopName = GroupName(team, dto.GroopID);
            }
            return new Reply { Status = 200, Body = Issue(d.Dto.DeviceID, d.Dto.SerialNumber ?? d.Dto.DeviceID.ToString(), SecurityGroopType.Device, null, 0).Refresh };
        }

        // GET /Devices/FactoryInfo/{platformFamily}/{hardwareId}; PUT or POST /Devices/FactoryInfo stores one.
        private Reply FactoryInfo(string m, List<string> s, string body)
        {
            if (m == "GET" && s.Count == 4)
                return factoryInfo.TryGetValue(s[2] + "/" + s[3], out var info) ? Json(info) : Fail(404, "no factory info for " + s[2] + "/" + s[3]);
            if ((m == "PUT" || m == "POST") && s.Count == 2)
            {
                var info = Read<DeviceFactoryInfoDTO>(body);
                if (info.DeviceID == Guid.Empty)
                    info.DeviceID = Guid.NewGuid();
                factoryInfo[info.PlatformFamily + "/" + info.DeviceHardwareID] = info;
                return Json(info);
            }
            return Fail(404, "unknown factory info call");
        }

        private Reply UploadLogs(Device d, LogRecordDTOCollection logs)
        {
            foreach (var log in logs)
            {
                log.LogRecordID = log.LogRecordID == Guid.Empty ? Guid.NewGuid() : log.LogRecordID;
                log.UploadLogDate = DateTime.UtcNow;
                d.Logs.Add(log);
            }
            return Done;
        }
        #endregion

        #region Teams
        private static bool Member(Team t, Account a) => Is(t.Owner, a) || t.Members.Any(x => Is(x, a));

        private static TeamDTO TeamView(Team t, string member) => new TeamDTO
        {
            TeamID = t.Dto.TeamID, TeamName = t.Dto.TeamName, IsOwner = Eq(member, t.Owner), MemberEmailAddress = member,
            DevelopmentDeviceGroup = t.Dto.DevelopmentDeviceGroup, BetaDeviceGroup = t.Dto.BetaDeviceGroup, ReleaseDeviceGroup = t.Dto.ReleaseDeviceGroup,
        };

        private Reply Teams(Account a, string m, List<string> s, string body, Func<string, string> Q)
        {
            if (s.Count == 1 && m == "GET")
                return Json(Collect(new TeamDTOCollection(), teams.Where(t => Member(t, a)).Select(t => TeamView(t, Is(t.Owner, a) ? t.Owner : Key(a)))));
            if (s.Count == 1 && m == "PUT")
            {
                var dto = Read<TeamDTO>(body);
                if (string.IsNullOrWhiteSpace(dto.TeamName))
                    return Fail(400, "a team needs a name");
                var t = new Team { Owner = Key(a), Dto = new TeamDTO { TeamID = Guid.NewGuid(), TeamName = dto.TeamName, DevelopmentDeviceGroup = Guid.NewGuid(), BetaDeviceGroup = Guid.NewGuid(), ReleaseDeviceGroup = Guid.NewGuid() } };
                teams.Add(t);
                return Json(TeamView(t, t.Owner));
            }
            if (s.Count < 2 || !Guid.TryParse(s[1], out var teamId))
                return Fail(404, "unknown team call");
            // The all-zero team id stands for every team of the caller (container and device lists).
            var mine = teams.Where(t => Member(t, a) && (teamId == Guid.Empty || t.Dto.TeamID == teamId)).ToList();
            if (mine.Count == 0)
                return Fail(404, "no such team for this account");
            var team = mine[0];
            bool owner = Is(team.Owner, a);
            switch ((s.Count > 2 ? s[2] : "").ToLowerInvariant())
            {
                case "" when m == "GET": return Json(TeamView(team, owner ? team.Owner : Key(a)));
                case "" when m == "DELETE":
                    if (!owner) return Fail(403, "only the owner deletes a team");
                    teams.Remove(team);
                    return Done;
                case "members" when m == "GET":
                    return Json(Collect(new TeamDTOCollection(), new[] { team.Owner }.Concat(team.Members).Select(x => TeamView(team, x))));
                case "members" when m == "PUT":
                    var invite = Read<TeamDTO>(body);
                    if (!owner) return Fail(403, "only the owner invites members");
                    if (string.IsNullOrWhiteSpace(invite.MemberEmailAddress)) return Fail(400, "no e-mail address");
                    if (!Eq(invite.MemberEmailAddress, team.Owner) && !team.Members.Any(x => Eq(x, invite.MemberEmailAddress)))
                        team.Members.Add(invite.MemberEmailAddress);
                    return Json(TeamView(team, invite.MemberEmailAddress));
                case "members" when m == "DELETE":
                    var who = Read<TeamDTO>(body).MemberEmailAddress;
                    if (!owner && !Is(who, a)) return Fail(403, "only the owner revokes other members");
                    return team.Members.RemoveAll(x => Eq(x, who)) > 0 ? Done : Fail(404, "not a member: " + who);
                case "artifacts": return Artifacts(team, a, m, s.Count > 3 ? s[3] : "", body, Q);
                case "containers": return TeamContainers(mine, team, m, s, body, Q);
                case "devices": return TeamDevices(mine, m, s, body);
            }
            return Fail(404, "unknown team call");
        }

        private Reply Artifacts(Team team, Account a, string m, string group, string body, Func<string, string> Q)
        {
            var container = blobs.GetBlobContainerClient("t" + team.Dto.TeamID.ToString("N"));
            var expires = DateTimeOffset.UtcNow.AddHours(1);
            if (m == "POST")
            {
                bool upload = Eq(Q("type"), "upload");
                if (!upload && !Eq(Q("type"), "download"))
                    return Fail(400, "type must be upload or download");
                if (upload)
                    container.CreateIfNotExists();
                var list = Read<ArtifactDTOCollection>(body);
                foreach (var x in list)
                {
                    x.TeamID = team.Dto.TeamID;
                    x.ArtifactCreator ??= Key(a);
                    x.ArtifactToken = container.GetBlobClient(x.ArtifactGroup + "/" + x.ArtifactName)
                        .GenerateSasUri(upload ? BlobSasPermissions.Create | BlobSasPermissions.Write | BlobSasPermissions.Read : BlobSasPermissions.Read, expires).ToString();
                }
                return Json(list);
            }
            string name = Q("name");
            var found = !container.Exists().Value ? new List<BlobItem>()
                : container.GetBlobs(BlobTraits.Metadata, BlobStates.None, group + "/", default).Where(b => string.IsNullOrEmpty(name) || b.Name == group + "/" + name).ToList();
            if (m == "GET")
                return Json(Collect(new ArtifactDTOCollection(), found.Select(b => new ArtifactDTO
                {
                    TeamID = team.Dto.TeamID, ArtifactGroup = group, ArtifactName = b.Name.Substring(group.Length + 1),
                    ArtifactCreator = b.Metadata.TryGetValue("ArtifactCreator", out var creator) ? creator : null,
                    ArtifactToken = container.GetBlobClient(b.Name).GenerateSasUri(BlobSasPermissions.Read, expires).ToString(),
                })));
            if (m == "DELETE")
            {
                foreach (var b in found)
                    container.DeleteBlobIfExists(b.Name);
                return Done;
            }
            return Fail(404, "unknown artifact call");
        }

        private Reply TeamContainers(List<Team> mine, Team team, string m, List<string> s, string body, Func<string, string> Q)
        {
            if (s.Count == 3 && m == "GET")
            {
                string channel = Q("channelName");
                int.TryParse(Q("count"), out var count);
                var list = containers.Values.Where(c => mine.Any(t => t.Dto.TeamID == c.Team)
                        && (string.IsNullOrEmpty(channel) || (c.Dto.ReleaseItems ?? new ReleaseDTOCollection()).Any(r => Eq(r.ChannelName, channel))))
                    .OrderByDescending(c => c.Dto.CreationDate).ToList();
                var result = new ContainerSearchResultsDTO { Count = list.Count };
                result.Containers.AddRange((count > 0 ? list.Take(count) : list).Select(c => { var v = Clone(c.Dto); v.ContainerUploadToken = null; return v; }));
                return Json(result);
            }
            if (s.Count == 3 && m == "PUT")
            {
                var c = Read<ContainerDTO>(body);
                if (c.ContainerID == Guid.Empty)
                    c.ContainerID = Guid.NewGuid();
                if (containers.ContainsKey(c.ContainerID))
                    return Fail(409, "container exists: " + c.ContainerID);
                c.CreationDate ??= DateTime.UtcNow;
                c.ContainerUploaded = false;
                c.ReleaseItems ??= new ReleaseDTOCollection();
                FillReleases(c, null);
                var storage = blobs.GetBlobContainerClient(BlobContainerName(c.ContainerID));
                storage.CreateIfNotExists();
                c.ContainerUploadToken = storage.GenerateSasUri(BlobContainerSasPermissions.Read | BlobContainerSasPermissions.Write | BlobContainerSasPermissions.Create
                    | BlobContainerSasPermissions.Add | BlobContainerSasPermissions.List, DateTimeOffset.UtcNow.AddHours(12)).ToString();
                containers[c.ContainerID] = new Container { Dto = c, Team = team.Dto.TeamID };
                return Json(c);
            }
            if (s.Count != 4 || !Guid.TryParse(s[3], out var id) || !containers.TryGetValue(id, out var stored) || stored.Team != team.Dto.TeamID)
                return Fail(404, "no such container in this team");
            if (m == "POST")
            {
                var u = Read<ContainerDTO>(body);
                var old = stored.Dto;
                u.ContainerID = old.ContainerID;
                u.CreationDate = old.CreationDate;
                u.ContainerUploadToken = old.ContainerUploadToken;
                u.ReleaseItems ??= old.ReleaseItems;
                FillReleases(u, old.ReleaseItems);
                stored.Dto = u;
                return Done;
            }
            if (m == "DELETE")
            {
                containers.Remove(id);
                blobs.GetBlobContainerClient(BlobContainerName(id)).DeleteIfExists();
                return Done;
            }
            return Fail(404, "unknown container call");
        }

        // Releases keep the ids the server gave them (matched by position) and get the container's name/version when they lack them;
        // an id that another container's release holds is not taken (one folder uploaded again under a new version).
        private void FillReleases(ContainerDTO c, ReleaseDTOCollection previous)
        {
            for (int i = 0; i < c.ReleaseItems.Count; i++)
            {
                var r = c.ReleaseItems[i];
                if (r.ReleaseID == Guid.Empty || containers.Values.Any(x => x.Dto.ContainerID != c.ContainerID && x.Dto.ReleaseItems.Any(y => y.ReleaseID == r.ReleaseID)))
                    r.ReleaseID = previous != null && i < previous.Count ? previous[i].ReleaseID : Guid.NewGuid();
                r.ContainerName ??= c.ContainerName;
                r.ContainerVersion ??= c.ContainerVersion;
                Channel(r.ChannelName);
            }
        }

        private Reply TeamDevices(List<Team> mine, string m, List<string> s, string body)
        {
            var groups = mine.SelectMany(Groups).ToHashSet();
            if (s.Count == 3 && m == "GET")
            {
                var result = new DeviceSearchResultsDTO();
                result.Devices.AddRange(devices.Values.Where(d => groups.Contains(d.Dto.GroopID)).Select(DeviceView));
                result.Count = result.Devices.Count;
                return Json(result);
            }
            if (s.Count != 4 || !Guid.TryParse(s[3], out var id) || !devices.TryGetValue(id, out var d) || !groups.Contains(d.Dto.GroopID))
                return Fail(404, "no such device in this team");
            if (m == "DELETE")
            {
                devices.Remove(id);
                return Done;
            }
            if (m != "POST")
                return Fail(404, "unknown device call");
            var u = Read<DeviceDTO>(body);
            d.Dto.Description = u.Description;
            d.Dto.PartNumber = u.PartNumber;
            d.Dto.SerialNumber = u.SerialNumber;
            if (u.UpdateKey && !string.IsNullOrEmpty(u.Key))
                d.Dto.Key = u.Key;
            var team = mine.FirstOrDefault(t => Groups(t).Contains(u.GroopID));
            if (team != null)
            {
                d.Dto.GroopID = u.GroopID;
                d.Dto.GroopName = GroupName(team, u.GroopID);
            }
            return Done;
        }
        #endregion
    }
}
