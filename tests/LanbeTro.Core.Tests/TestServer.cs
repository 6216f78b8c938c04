/*
 * Starts a Kestrel HTTPS listener on the loopback address at a port the OS picks, hands every
 * request to a handler the test supplies, and records each request line and body in arrival order.
 * The certificate is created once per test process, and the static constructor makes the
 * process-wide ServicePointManager callback accept only a certificate with that same hash. The
 * constructor blocks until the server is running, then reads the bound address to set Host;
 * Dispose stops the server. MakeToken, Exp and TokenService build handler answers, such as a login
 * reply whose refresh token is an HS256 JWT carrying an expiry and a feature string. Login then
 * points the shared account client at Host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using LanbeTro.Core.Security;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Newtonsoft.Json;
using LanbeTro.Core.Client;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanbeTro.Core.Tests
{
    /// <summary>
    /// Tiny HTTPS server on 127.0.0.1 (free port, self-signed certificate the client is told to
    /// trust) answering only the requests a test gives it; it records each "METHOD /path?query".
    /// </summary>
    sealed class TestServer : IDisposable
    {
        /// <summary>
        /// Static, so every instance and the validation callback share one key and one hash for the
        /// whole run.
        /// </summary>
        static readonly X509Certificate2 certificate = CreateCertificate();
        readonly WebApplication app;
        /// <summary>
        /// Requests and Bodies are appended together under the lock on Requests, so index i in both
        /// lists is the same request; readers should take that lock while requests may still
        /// arrive.
        /// </summary>
        public readonly List<string> Requests = new List<string>();
        public readonly List<string> Bodies = new List<string>();

        static TestServer()
        {
            // Replaces any earlier callback for the whole process. A certificate passes only when
            // its hash equals the generated one, so the self-signed chain and name errors are
            // ignored while any other certificate fails.
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert != null && cert.GetCertHashString() == certificate.GetCertHashString();
        }

        /// <summary>handler(request line, authorization header, body) gives (status, reply); null gives 404.</summary>
        public TestServer(Func<string, string, string, (int status, object reply)?> handler)
        {
            var builder = WebApplication.CreateSlimBuilder();
            // Port 0 lets the OS choose a free port, and the listener speaks HTTP/1.1 only.
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => { l.Protocols = HttpProtocols.Http1; l.UseHttps(certificate); }));
            app = builder.Build();
            app.Run(async context =>
            {
                // The query string is appended raw with its "?", for example "GET /a?x=1"; an
                // empty query adds nothing.
                var line = $"{context.Request.Method} {context.Request.Path}{context.Request.QueryString}";
                // The whole body is read before the handler runs, so the handler gets it as a
                // string, which is empty for a request without a body.
                var body = await new System.IO.StreamReader(context.Request.Body).ReadToEndAsync();
                lock (Requests) { Requests.Add(line); Bodies.Add(body); }
                // A null handler result becomes 404 with an empty body; a missing Authorization
                // header reaches the handler as an empty string.
                var answer = handler(line, context.Request.Headers.Authorization.ToString(), body) ?? (404, "");
                context.Response.StatusCode = answer.status;
                // A byte array is written raw and a string is written as it is. Anything else is
                // JSON-serialized, and a null reply falls to default and is written as "null".
                switch (answer.reply)
                {
                    case byte[] bytes: await context.Response.Body.WriteAsync(bytes); break;
                    case string text: await context.Response.WriteAsync(text); break;
                    default: await context.Response.WriteAsync(JsonConvert.SerializeObject(answer.reply)); break;
                }
            });
            // Blocks so that the bound address, and with it Host, is known when the constructor
            // returns.
            app.StartAsync().GetAwaiter().GetResult();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Host = "127.0.0.1:" + new Uri(address).Port;
        }

        public string Host { get; }

        public void Dispose() => app.StopAsync().GetAwaiter().GetResult();

        static X509Certificate2 CreateCertificate()
        {
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pkcs12), null);
        }

        /// <summary>An HS256 JWT with the given claims (the shape SecurityUtilities reads).</summary>
        public static string MakeToken(object claims, string secret = "secret")
        {
            // Base64url without padding, the encoding used for each JWT segment.
            static string B64(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            var head = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + B64(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(claims)));
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret));
            // The signature is HMAC-SHA256 over "header.payload", keyed with the UTF-8 bytes of
            // the secret.
            return head + "." + B64(hmac.ComputeHash(Encoding.ASCII.GetBytes(head)));
        }

        /// <summary>
        /// Unix seconds for now plus the given minutes; a negative count gives an expiry that has
        /// already passed.
        /// </summary>
        public static long Exp(int minutes) => DateTimeOffset.UtcNow.AddMinutes(minutes).ToUnixTimeSeconds();

        /// <summary>Answers the login request with a token pair whose refresh token grants the features.</summary>
        public static (int status, object reply)? TokenService(string line, string features = "all")
        {
            // The match is exact, so a login carrying a query string gets null, which the server
            // turns into 404.
            if (line != "POST /V1/Security/Service.svc/TokenService")
                return null;
            // Only the refresh token is a signed JWT; the access token is the plain text
            // "access1". The refresh token expires in 60 minutes.
            return (200, new { Token = "access1", Refresh = MakeToken(new { exp = Exp(60), Features = features, AuthorizedRole = 0b10100, LicenseExpires = "2031-05-01T00:00:00" }) });
        }

        /// <summary>Logs the shared account client in to this server.</summary>
        public void Login() => SparkAccountClient.SharedSparkClient.LoginToSpark(Host, SparkEndPointType.Azure, SecurityGroopType.RoleBased, "user@example.com", "pw".ToSecureString());
    }
}
