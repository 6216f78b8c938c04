/*
 * Holds the installer-side command-line actions. StartInstallService hosts the install service in
 * this process until that service stops. It installs a default runtime configuration first,
 * because the service settings it looks up next are read from that configuration.
 * ReturnToInstaller builds a system-service client aimed at the target's host. It delegates the
 * switch to a tool set chosen by platform family, stops the client, and treats the returned
 * hardware info as the success check.
 */
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Install;
using Ahsoka.Services.System;
using Ahsoka.Utility;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using Ahsoka.System;
using Ahsoka.System.Hardware;
namespace Ahsoka.Commands
{
    [ExcludeFromCodeCoverage]
    [CommandLinePlugin]
    static class InstallerCommands
    {
        [CommandLineMethod("     --StartInstallService: Start the Installer and System Services")]
        static void StartInstallService()
        {
            // Must run before GetServiceConfig, which reads the service settings from the runtime
            // configuration installed here.
            ConfigurationLoader.SetRuntimeConfiguration(ConfigurationLoader.CreateDefaultConfiguration(true));
            ServiceConfiguration serviceConfig = ConfigurationLoader.GetServiceConfig("InstallService");
            Console.WriteLine("Starting Installer Service");
            InstallService service = new InstallService(serviceConfig);
            AhsokaRuntime.Default.StartEndPoints(new IAhsokaEndPoint[] { service });
            // Blocks the command until the service is stopped, so the final message prints only
            // after shutdown.
            service.WaitForStop();
            Console.WriteLine("Service Shutdown Completed");
        }

        [CommandLineMethod("     --ReturnToInstaller: Shutdown Current Application and Return to Installer UI\r\n" +
                           "                                                 [TargetConnectionInfoFile] - Connection Info File (JSON)")]
        static void ReturnToInstaller(string connectionInfoFile)
        {
            var tgtConnectionInfo = JsonUtility.Deserialize<TargetConnectionInfo>(File.ReadAllText(connectionInfoFile));
            IProgress<string> progress = new LocalProgress<string>(Console.WriteLine);

            // Only the host name comes from the connection file; the service name and data channel
            // 5001 are fixed.
            ServiceConfiguration serviceConfig = new ServiceConfiguration()
            {
                ServiceName = "SystemService",
                TcpConnectionAddress = tgtConnectionInfo.HostName,
                DataChannel = 5001,
            };

            SystemServiceClient service = new SystemServiceClient(serviceConfig);

            CancellationTokenSource cts = new CancellationTokenSource();
            // The tool set is chosen by the target's platform family, so each family can carry out
            // the switch in its own way.
            var rttool = RemoteTargetToolFactory.GetToolsForPlatform(tgtConnectionInfo.PlatformFamily);
            GetHardwareInformationReply hwInfo = rttool.ReturnToInstaller(tgtConnectionInfo, service, cts, progress);
            // The client's socket threads would keep the process alive after the reply.
            AhsokaRuntime.Default.StopEndPoints(service);

            // A null reply, or a reply whose IsInstaller flag is false, counts as failure and ends
            // the process with exit code 1.
            if( hwInfo == null || !hwInfo.IsInstaller)
            {
                Console.WriteLine("Return To Installer failed.");
                Environment.Exit(1);
            }
            Console.WriteLine("Return To Installer Succeeded.");
        }
    }
}
