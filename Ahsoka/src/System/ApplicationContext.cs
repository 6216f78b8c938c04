/*
 * Ties process lifetime to the host. ReleaseStartup tells systemd the service is ready, and
 * WaitForExitSignal blocks the main thread until shutdown. Exit stops the dispatcher and the
 * runtime endpoints and then ends that wait. On Windows, the wait and Exit share the reset event.
 * Elsewhere, the wait ends on SIGTERM, and Exit asks systemd to stop the unit and then ends the
 * process itself.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.Utility;
using Mono.Unix;
using Mono.Unix.Native;
using Microsoft.Extensions.Hosting.Systemd;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ahsoka.System
{
    public static class ApplicationContext
    {
        /// <summary>
        /// Used only on Windows: WaitForExitSignal blocks on it and Exit sets it. Once set it stays
        /// set, so any later wait returns at once.
        /// </summary>
        private static readonly ManualResetEventSlim reset = new ManualResetEventSlim();

        /// <summary>
        /// Notifies systemd that the application has finished its initial setup and is ready.
        /// </summary>
        public static void ReleaseStartup()
        {
            var notifier = new SystemdNotifier();
            notifier.Notify(ServiceState.Ready);
            AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Releasing Startup (System Notify)");
        }
        public static Task StartEmbeddedBrowser(string url, CancellationToken token)
        {
            return Task.Run(() =>
            {
                // using this type of interface scheme allows for output only logging
                //   instead of buffering the entire output stream as a single string
                IProgress<CommandOutput> logProgress =
                        new Progress<CommandOutput>(info => { AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, info.Data); }
                      );

                // On Windows the task does nothing and completes without starting a browser.
                if (OperatingSystem.IsWindows() == false)
                {
                    ProcessUtility.RunProcessAsync("web-browser", url, null, logProgress, token);
                }
            });
        }
        public static void WaitForExitSignal()
        {
            if (OperatingSystem.IsWindows())
            {
                reset.Wait();
            }
            else
            {
                var signal = new UnixSignal(Signum.SIGTERM);
                // Blocks the calling thread until the process receives SIGTERM, the only signal
                // this wait listens for.
                UnixSignal.WaitAny(new[] { signal });
            }
        }

        /// <summary>
        /// Performs a global context shutdown (Same flow as App.Shutdow)
        /// </summary>
        public static void Exit()
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Stopping Default Dispatcher");
            Ahsoka.Dispatch.Dispatcher.Default.Stop();
        
            AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Shutting Down Runtimes");
            AhsokaRuntime.Default.StopAllEndPoints(true, true);
            if (OperatingSystem.IsWindows() )
            { 
                reset.Set();
            }
            else
            { 
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Executing Ahsoka.Application Shutdown (Stopping Service)");
                // --no-block makes systemctl queue the stop job and return without waiting for the
                // unit to stop.
                ProcessUtility.RunProcess("systemctl", "--no-block stop Ahsoka.Application", null, out _, out _, -1);
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Executing Ahsoka.Application Shutdown (Exit)");
                // The global:: prefix is needed because the enclosing Ahsoka.System namespace
                // hides the top-level System namespace.
                global::System.Environment.Exit(0);
            }
        }

    }
    
}
