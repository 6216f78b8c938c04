using System;
using System.Threading;

namespace IxtaTix.StandInDisplay
{
    /// <summary>
    /// Runs the stand-in display until Ctrl+C: Display [--discovery-port N] [--tcp-port N] [--http-port N]
    /// [--ftp-port N] [--telnet-port N] (1999, 1999, a free port, off and off by default; -1 turns a service off).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int discovery = 1999, tcp = 1999, httpPort = 0, ftpPort = -1, telnetPort = -1;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                int value = int.Parse(args[i + 1]);
                switch (args[i])
                {
                    case "--discovery-port": discovery = value; break;
                    case "--tcp-port": tcp = value; break;
                    case "--http-port": httpPort = value; break;
                    case "--ftp-port": ftpPort = value; break;
                    case "--telnet-port": telnetPort = value; break;
                    default: Console.Error.WriteLine($"Unknown option {args[i]}"); return 1;
                }
            }
            using var display = new StandInDisplay(null, discovery, tcp, httpPort, ftpPort, telnetPort).Start();
            Console.WriteLine($"Stand-in display on 127.0.0.1: discovery {display.DiscoveryPort}, protobuf {display.TcpPort}, http {display.HttpPort}, ftp {display.FtpPort}, telnet {display.TelnetPort}");
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.Wait();
            return 0;
        }
    }
}
