/*
 * Runs an in-process Kestrel HTTPS server on loopback that plays the Spark account service,
 * keeping state that tests read and change: Password, ClientVersion and Account. Each request line
 * has the two service path prefixes removed and goes to Answer, which matches the exact method and
 * path. Login succeeds only with the current Password. POST /Account replaces Account wholesale
 * and changes Password when asked to, and the subscribed-release list is built from
 * Account.Subscriptions. One release id serves every channel, and its download token points back
 * at /files/Latest.msi on this same server, so a download round-trips through this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanbeTro.Core.DataTransferObjects;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanbeTro.Windows.Spark.Tests
{
    /// <summary>
    /// In-process HTTPS Spark account service on 127.0.0.1 (self-signed certificate the client is
    /// told to trust) holding one account, the Toolkit and Controllers channels, and one release file.
    /// </summary>
    sealed class SparkTestServer : IDisposable
    {
        /// <summary>
        /// Static, so the ids are the same for every instance in one test run and new in each run.
        /// </summary>
        public static readonly Guid Toolkit = Guid.NewGuid(), Controllers = Guid.NewGuid(), ReleaseId = Guid.NewGuid();
        static readonly X509Certificate2 certificate = CreateCertificate();
        readonly WebApplication app;
        public readonly List<string> Requests = new List<string>();
        /// <summary>
        /// The public fields are live state. Tests may set them between requests, and POST /Account
        /// swaps Account for a new object, so a reference taken earlier goes stale.
        /// </summary>
        public string Password = "secret1";
        public string ClientVersion = "1.0";
        public SparkAccountDTO Account = new SparkAccountDTO { Login = "me@example.com", Email = "me@example.com", FirstName = "Ann", LastName = "Lee" };

        static SparkTestServer()
        {
            // The callback is process-wide and passes only the certificate whose hash equals the
            // generated one.
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert != null && cert.GetCertHashString() == certificate.GetCertHashString();
        }

        public SparkTestServer()
        {
            // The account starts subscribed to Toolkit only, while Controllers is available but
            // not subscribed.
            Account.Subscriptions.Add(new SparkSubscriptionDTO { ChannelID = Toolkit, ReleaseName = "Latest" });
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(certificate)));
            app = builder.Build();
            app.Run(async context =>
            {
                // The query string is left out, so Answer ignores query parameters. The recorded
                // entry is the line, a space and the body.
                string line = $"{context.Request.Method} {context.Request.Path}", body = await new System.IO.StreamReader(context.Request.Body).ReadToEndAsync();
                lock (Requests) Requests.Add(line + " " + body);
                // With either prefix removed, both services share one path table, for example
                // "POST /V1/Security/Service.svc/TokenService" becomes "POST /TokenService".
                var (status, reply) = Answer(line.Replace("/V1/Security/Service.svc", "").Replace("/V1/SparkAccount/Service.svc", ""), body);
                context.Response.StatusCode = status;
                // String replies ("", "MSI!", "wrong password") are written as they are, and every
                // other reply is written as JSON.
                await context.Response.WriteAsync(reply as string ?? JsonConvert.SerializeObject(reply));
            });
            app.StartAsync().GetAwaiter().GetResult();
            Host = "127.0.0.1:" + new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
        }

        public string Host { get; }

        (int, object) Answer(string line, string body)
        {
            if (line == "POST /TokenService")
                return JsonConvert.DeserializeObject<AuthorizationRequestDTO>(body).Secret == Password ? (200, new AuthorizationDTO { Token = "access", Refresh = "refresh" }) : (401, "wrong password");
            if (line == "GET /Account")
                return (200, Account);
            if (line == "POST /Account")
            {
                // The whole account, Subscriptions included, is replaced by what the client sent,
                // so watch-list edits and name changes show up in Account.
                Account = JsonConvert.DeserializeObject<SparkAccountDTO>(body);
                if (Account.UpdatePassword)
                    Password = Account.NewPassword;
                return (200, "");
            }
            if (line == "GET /AvailableReleases")
                return (200, new[] { Info(Toolkit, "Toolkit"), Info(Controllers, "Controllers") });
            if (line == "GET /SubscribedReleases")
                return (200, Account.Subscriptions.Select(x => Subscribed(x.ChannelID == Toolkit ? "Toolkit" : "Controllers", "3.60")));
            if (line == "GET /SparkClientReleases")
                return (200, new[] { Subscribed("Spark", ClientVersion) });
            if (line == $"GET /DownloadToken/{ReleaseId}")
                return (200, new ReleaseDTO { ReleaseID = ReleaseId, ReleaseName = "Latest", ContainerVersion = "3.60", OriginalFileSizeInBytes = 4, Contents = new ReleaseFileCollection { new ReleaseFileDTO { Path = "Latest.msi", DownloadToken = $"https://{Host}/files/Latest.msi" } } });
            if (line == "GET /files/Latest.msi")
                return (200, "MSI!");
            return (404, "");
        }

        static SparkReleaseInfoDTO Info(Guid channel, string name) => new SparkReleaseInfoDTO { ChannelID = channel, ChannelName = name, ReleaseName = "Latest", LatestVersion = "3.60" };

        static SparkSubscribedReleaseDTO Subscribed(string channel, string version)
        {
            // Each subscribed entry holds one release that carries the shared ReleaseId, which the
            // DownloadToken route answers.
            var subscribed = new SparkSubscribedReleaseDTO { ChannelName = channel, ReleaseName = "Latest" };
            subscribed.Releases.Add(new SparkReleaseDTO { ReleaseID = ReleaseId, ContainerVersion = version, ReleaseNotes = "notes" });
            return subscribed;
        }

        public void Dispose() => app.StopAsync().GetAwaiter().GetResult();

        static X509Certificate2 CreateCertificate()
        {
            using var rsa = RSA.Create(2048);
            var cert = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pkcs12), null);
        }
    }
}
