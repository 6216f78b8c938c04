// Stand-in display, its service side (see StandInDisplay.cs): what the unit offers besides its
// protocol, on 127.0.0.1:
//  - FTP (FubarDev.FtpServer over the folder DisplayState.FileSystemRoot, which holds the unit's
//    /tmp and /fs/etfs): stores uploads and serves them, for the user root;
//  - a telnet shell: asks login and password, echoes each command and answers it from
//    DisplayState.ShellAnswers ("mount" lists /fs/etfs), ending with the "# " prompt; "reboot"
//    counts a boot (DisplayState.RebootCount), drops the shell sessions and refuses new ones for a
//    moment (RebootTime), like a restart; the protocol stays up, so a client finds the display
//    again at the same address; "exit" ends the session a moment later.
// No command is run: the shell only answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;

namespace IxtaTix.StandInDisplay
{
    public partial class StandInDisplay
    {
        ServiceProvider ftp;
        TcpListener telnet;
        /// <summary>Open protocol connections (Dispose drops them) and shell sessions (a reboot drops them too).</summary>
        readonly List<TcpClient> connections = new List<TcpClient>(), shells = new List<TcpClient>();
        bool rebooting;

        public int FtpPort { get; private set; }
        public int TelnetPort { get; private set; }

        /// <summary>How long the shell stays away after "reboot".</summary>
        public TimeSpan RebootTime { get; set; } = TimeSpan.FromSeconds(1);

        void StartShell()
        {
            if (FtpPort >= 0)
            {
                State.FileSystemRoot ??= Directory.CreateTempSubdirectory("StandInDisplay-").FullName;
                Directory.CreateDirectory(Path.Combine(State.FileSystemRoot, "tmp"));
                Directory.CreateDirectory(Path.Combine(State.FileSystemRoot, "fs", "etfs"));
                var services = new ServiceCollection();
                services.Configure<DotNetFileSystemOptions>(o => o.RootPath = State.FileSystemRoot);
                services.Configure<FtpServerOptions>(o => { o.ServerAddress = Address.ToString(); o.Port = FtpPort; });
                services.AddSingleton<IMembershipProvider>(new RootUser(State));
                services.AddFtpServer(builder => builder.UseDotNetFileSystem());
                ftp = services.BuildServiceProvider();
                ftp.GetRequiredService<IFtpServerHost>().StartAsync(CancellationToken.None).Wait();
                FtpPort = ftp.GetRequiredService<IFtpServer>().Port;
            }
            if (TelnetPort >= 0)
            {
                telnet = Listen(TelnetPort);
                TelnetPort = ((IPEndPoint)telnet.LocalEndpoint).Port;
                tasks.Add(Task.Run(TelnetLoop));
            }
        }

        void StopShell()
        {
            if (ftp != null)
            {
                try { ftp.GetRequiredService<IFtpServerHost>().StopAsync(CancellationToken.None).Wait(2000); } catch { }
                ftp.Dispose();
                ftp = null;
            }
            telnet?.Stop();
            Drop(shells);
            Drop(connections);
        }

        TcpListener Listen(int port)
        {
            var listener = new TcpListener(Address, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            return listener;
        }

        async Task TelnetLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await telnet.AcceptTcpClientAsync(stop.Token); }
                catch
                {
                    // stopped, or away for a reboot
                    if (stop.IsCancellationRequested) return;
                    await Task.Delay(20);
                    continue;
                }
                _ = Task.Run(() => Shell(client));
            }
        }

        void Shell(TcpClient client)
        {
            lock (shells)
            {
                if (rebooting)
                {
                    client.Close();
                    return;
                }
                shells.Add(client);
            }
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    Send(stream, "login: ");
                    var user = ReadLine(stream);
                    Send(stream, user + "\r\nPassword: ");
                    var password = ReadLine(stream);
                    if (user != "root" || password != State.RootPassword)
                    {
                        Send(stream, "\r\nLogin incorrect\r\n");
                        return;
                    }
                    Send(stream, "\r\n# ");
                    string line;
                    while ((line = ReadLine(stream)) != null && line != "exit")
                    {
                        if (line == "reboot" || line.StartsWith("reboot "))
                        {
                            Reboot();
                            return;
                        }
                        State.ShellAnswers.TryGetValue(line, out var answer);
                        Send(stream, line + "\r\n" + answer + "# ");
                    }
                    // "exit" ends the session a moment later, as a unit across a network does
                    if (line == "exit")
                        Thread.Sleep(100);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
            finally
            {
                lock (shells) shells.Remove(client);
            }
        }

        /// <summary>
        /// New sessions are refused at once; open ones end a moment later (the unit going down), so
        /// what a client writes after "reboot" still arrives.
        /// </summary>
        void Reboot()
        {
            State.RebootCount++;
            lock (shells) rebooting = true;
            telnet.Stop();
            Thread.Sleep(200);
            Drop(shells);
            Thread.Sleep(RebootTime);
            if (stop.IsCancellationRequested)
                return;
            telnet = Listen(TelnetPort);
            lock (shells) rebooting = false;
        }

        static void Drop(List<TcpClient> clients)
        {
            lock (clients)
            {
                foreach (var client in clients)
                    client.Close();
                clients.Clear();
            }
        }

        static void Send(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != '\n')
            {
                if (b == -1) return null;
                if (b != '\r') line.Append((char)b);
            }
            return line.ToString();
        }

        /// <summary>The unit's one account: root, with DisplayState.RootPassword.</summary>
        sealed class RootUser : IMembershipProvider
        {
            readonly DisplayState state;

            public RootUser(DisplayState state) => this.state = state;

            public Task<MemberValidationResult> ValidateUserAsync(string username, string password)
            {
                if (username != "root" || password != state.RootPassword)
                    return Task.FromResult(new MemberValidationResult(MemberValidationStatus.InvalidLogin));
                var identity = new ClaimsIdentity(new[] { new Claim(ClaimsIdentity.DefaultNameClaimType, username) }, "stand-in");
                return Task.FromResult(new MemberValidationResult(MemberValidationStatus.AuthenticatedUser, new ClaimsPrincipal(identity)));
            }
        }
    }
}
