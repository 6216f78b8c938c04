/*
 * Drives Linux system tools through external processes. networkctl brings an adapter up or down or
 * reconfigures it, and systemctl plus timedatectl restart and poll clock synchronization. Each
 * adapter command first checks the id against a character whitelist, logs the command line and
 * prints anything written to standard error. None of them reports success or failure to the
 * caller.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.Utility;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Ahsoka.Services.Network
{
    [ExcludeFromCodeCoverage]
    class LinuxNetworkUtilities
    {
        public static void StartAdapter(string adapterId)
        {
            if (!IsValidAdapterId(adapterId))
                return;

            string stdErr;
            string command = "up " + adapterId;
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "COMMAND: networkctl " + command);
            ProcessUtility.RunProcess("networkctl", command, null, out _, out stdErr);

            if (stdErr != "")
            {
                Console.WriteLine("stderr: " + stdErr);
            }
        }

        public static void StopAdapter(string adapterId)
        {
            if (!IsValidAdapterId(adapterId))
                return;

            string stdErr;
            string command = "down " + adapterId;
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "networkctl " + command);
            ProcessUtility.RunProcess("networkctl", command, null, out _, out stdErr);

            if (stdErr != "")
            {
                Console.WriteLine("stderr: " + stdErr);
            }
        }

        public static void AdapterRequestDHCPAddress(string adapterId)
        {
            if (!IsValidAdapterId(adapterId))
                return;

            string stdErr;
            string command = "reconfigure " + adapterId;
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Requesting IP Address: networkctl " + command);
            ProcessUtility.RunProcess("networkctl", command, null, out _, out stdErr);

            if (stdErr != "")
            {
                Console.WriteLine("stderr: " + stdErr);
            }
        }

        /// <summary>
        /// Accepts one or more of letters, digits and _ . : @ -. For example, "wlan0" passes while
        /// "wlan0 up" or an empty string is rejected, so the id cannot add further arguments to the
        /// command.
        /// </summary>
        private static bool IsValidAdapterId(string adapterId)
        {
            if (adapterId == null || !Regex.IsMatch(adapterId, @"^[A-Za-z0-9_.:@\-]+$"))
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Invalid adapter id, command skipped");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true at once when the timeout is zero or negative, or when the clock reports
        /// synchronized before the deadline. Returns false on timeout, or as soon as timedatectl
        /// writes to standard error.
        /// </summary>
        internal static bool WaitForTimeSync(int timeoutSeconds)
        {
            if (timeoutSeconds <= 0)
            {
                Console.WriteLine("Skipping Time Sync");
                return true;
            }

            // Despite its name this holds the deadline: with timeoutSeconds 30 the loop keeps
            // polling until 30 seconds after this line.
            DateTime start = DateTime.Now.AddSeconds(timeoutSeconds);
            string stdErr;
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Restarting Time Sync Service");
            // The time-sync service is restarted once, then its status is polled with a delay between passes.
            ProcessUtility.RunProcess("systemctl", "restart systemd-timesyncd.service", null, out _, out stdErr);
            // An error from the restart is only printed; polling still goes ahead.
            if (stdErr != "")
            {
                Console.WriteLine("stderr: " + stdErr);
            }
            while (start > DateTime.Now)
            {
                string log;
                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Waiting for Time Sync...");
                ProcessUtility.RunProcess("timedatectl", "status", null, out log, out stdErr);
                if (stdErr != "")
                {
                    Console.WriteLine("stderr: " + stdErr);
                    return false;
                }
                if (log.Contains("System clock synchronized: yes"))
                {
                    return true;
                }
                // One-second pause between polls, so a 30-second timeout gives at most about 30
                // status checks, fewer when each process call takes noticeable time.
                Thread.Sleep(1000);
            }
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"System clock not synchronized given {timeoutSeconds}s timeout");
            return false;
        }
    }
}
