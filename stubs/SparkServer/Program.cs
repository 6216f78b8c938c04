// SparkServer: a plain stand-in for the Spark cloud service (sign-in, releases, containers, devices, teams,
// artifacts, logs, licences), which cannot be had here. It is not part of the product: an HTTPS server on
// 127.0.0.1 that answers the calls of LanbeTro.Core's Spark clients (007 src/Client) from its own in-memory
// state, with the client's own DTOs (LanbeTro.Core.DataTransferObjects) as JSON (Newtonsoft, DataContract names, PascalCase, enums as numbers).
//
// Start:  dotnet run --project stubs/SparkServer -- [--port 0] [--users "me@x.com:secret[:role];..."]
//         [--cert spark.crt --certkey spark.key | --cert spark.pfx --certpassword pw] [--portfile f]
//         [--tokensecret s] [--accessseconds 3600] [--refreshseconds 2592000] [--clientchannel Spark]
//         [--blobendpoint http://127.0.0.1:10000/devstoreaccount1 --blobaccount devstoreaccount1 --blobkey k]
//   Every setting may also come from the environment as SPARK_<NAME> (SPARK_PORT, SPARK_USERS, SPARK_CERT...).
//   Port 0 picks a free port; the server prints "SPARK_LISTENING https://127.0.0.1:<port>" (and writes the port
//   to --portfile). Clients use the host "127.0.0.1:<port>". Without --cert, the ASP.NET Core dev certificate.
// Certificate (run once, as root, so the client's TLS trusts it):
//   openssl req -x509 -newkey rsa:2048 -nodes -days 30 -keyout spark.key -out spark.crt \
//     -subj "/CN=127.0.0.1" -addext "subjectAltName=IP:127.0.0.1,DNS:localhost"
//   cp spark.crt /usr/local/share/ca-certificates/spark-stand-in.crt && update-ca-certificates
//   (or, for one client process only: SSL_CERT_FILE=spark.crt). Without --cert the server needs the ASP.NET Core
//   development certificate: dotnet dev-certs https (and dotnet dev-certs https --trust for the client side).
// Blob storage: the SAS addresses it hands out point at azurite (npm package), started beforehand, e.g.
//   azurite-blob --blobHost 127.0.0.1 --blobPort 10000 --skipApiVersionCheck --inMemoryPersistence
//
// Tokens are HS256 JWTs (key: UTF-8 of --tokensecret, random when unset) in the shape LanbeTro.Core's
// SecurityUtilities reads: unique_name, nameid (account or device id), role (SecurityGroopType name), aud
// (the requested audience), iss (= "127.0.0.1:<port>"), exp, AuthorizedRole (bitmap), TokenType
// ("AccessToken"/"RefreshToken"), Features (CSV) and, were there a licence, LicenseExpires; plus iat, nbf, jti.
// Requests carry "Authorization: Bearer <access token>"; an unknown or expired one gets 401.
// Licences: this stand-in grants none. Features is always empty, LicenseExpires is never set, and every
// licence/provisioning-licence call is refused with 400.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using SparkServer;

var builder = WebApplication.CreateBuilder(args);
builder.Configuration.AddEnvironmentVariables("SPARK_");
builder.Configuration.AddCommandLine(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var cfg = builder.Configuration;
string cert = cfg["cert"], certKey = cfg["certkey"];
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, int.Parse(cfg["port"] ?? "0"), l =>
{
    if (string.IsNullOrEmpty(cert)) l.UseHttps();
    else if (!string.IsNullOrEmpty(certKey)) l.UseHttps(X509Certificate2.CreateFromPemFile(cert, certKey));
    else l.UseHttps(cert, cfg["certpassword"]);
}));

var app = builder.Build();
var spark = new SparkState(cfg);
((IApplicationBuilder)app).Run(spark.HandleAsync);
await app.StartAsync();

var address = new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First());
spark.Issuer = address.Authority;
Console.WriteLine($"SPARK_LISTENING https://127.0.0.1:{address.Port}");
if (!string.IsNullOrEmpty(cfg["portfile"]))
    File.WriteAllText(cfg["portfile"], address.Port.ToString());
await app.WaitForShutdownAsync();
