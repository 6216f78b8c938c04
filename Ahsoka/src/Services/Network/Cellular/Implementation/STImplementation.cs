/*
 * Connects a QMI cellular modem on Linux by calling shell tools, all on one background task. Setup
 * writes the APN file, switches the wwan link to raw-IP mode, starts the QMI network, gets a DHCP
 * lease and waits for time sync. After that the task polls operator and signal data every five
 * seconds. Progress and failures go out as connection state notifications, while OnStartNetwork
 * itself returns at once. connectionTask limits the backend to one connection: it stays set, even
 * after a failed setup, until OnStopNetwork cancels it, clears it and replaces the token source.
 * The info object is shared by the task, ProcessStatus and GetNetworkInfo.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Ahsoka.ServiceFramework;
using Ahsoka.Utility;

namespace Ahsoka.Services.Network.Cellular.Implementation
{
    [ExcludeFromCodeCoverage]
    class STImplementation : ImplementationBase
    {
        /// <summary>
        /// adapterName is the network interface used by ip link, sysfs and udhcpc; adapterId is the
        /// control device used by qmicli and qmi-network and reported to clients.
        /// </summary>
        private static string adapterName = "wwan0";
        private static string adapterId = "/dev/cdc-wdm0";
        private Task? connectionTask;
        /// <summary>
        /// Replaced after each stop, because a cancelled source cannot be reused for the next
        /// connection.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Returned as the default configuration by OnInitNetwork; each started connection then
        /// assigns its own request to this field.
        /// </summary>
        private CellularServiceConfiguration currentConfig = new CellularServiceConfiguration()
        {
            AdapterId = adapterId
        };

        private CellularNetworkInformation info = new CellularNetworkInformation()
        {
            AdapterId = adapterId,
            ConnectionState = CellularNetworkState.NotConnected,
            NetworkOperatorName = "Unknown",
            ServiceName = "Unknown"
        };

        public STImplementation() { }

        protected override void OnInitNetwork(out CellularServiceConfiguration defaultConfiguration, out AdapterRequest defaultRequest)
        {
            defaultConfiguration = currentConfig;
            defaultRequest = new AdapterRequest()
            {
                AdapterId = adapterId
            };
        }

        internal override CellularNetworkInformation GetNetworkInfo(AdapterRequest cellularAdapterInfo)
        {
            return info;
        }

        protected override CellularConnectionResult OnStartNetwork(AhsokaServiceBase<CellularMessageTypes.Ids>.AhsokaServiceRequest messageHeader, CellularServiceConfiguration connectionRequest)
        {
            // A second start is refused until Stop clears connectionTask, whether the earlier task
            // is still running or has already ended.
            if (connectionTask != null)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Ignoring Start Request as Existing Connection is Running - Call Stop Network to Start a New Network Setup");
                return new CellularConnectionResult() { AdapterId = adapterId, ConnectionStarted = false, Description = "Existing Connection in Progress" };
            }

            // Without the control device node no task is started; the result then has
            // ConnectionStarted false and carries the same Description text.
            bool connectionStarted = Path.Exists(adapterId);
            if(connectionStarted)
            {
                // The token is captured here, so this task still sees the cancellation even after
                // Stop swaps in a new source.
                var cancellationToken = cancellationTokenSource.Token;
                connectionTask = Task.Run(() =>
                {
                    currentConfig = connectionRequest; // save the current configuration
                    // The fresh info object drops operator and signal values left over from an
                    // earlier connection.
                    bool connected = false;
                    // Bring up WWAN Adapter and Connect
                    info = new CellularNetworkInformation()
                    {
                        AdapterId = adapterId,
                        ConnectionState = CellularNetworkState.ConnectionInProgress,
                        IpInfo = new IPInfo()
                    };

                    NetworkService.SendConnectionStateNotification(messageHeader, info);

                    // Program the interface with the configuration needed to register and attach to a packet data network
                    var configurationData = $"APN={ConfigValue(connectionRequest.Apn)}\nAPN_USER={ConfigValue(connectionRequest.ApnUser)}\nAPN_PASS={ConfigValue(connectionRequest.ApnPassword)}\nPROXY=no\n";
                    // ConfigValue strips CR and LF, so a value cannot add lines to the file; for
                    // example "my\napn" is written as "myapn".
                    File.WriteAllText("/etc/qmi-network.conf", configurationData);
                    // The link is taken down before raw_ip is written and brought back up
                    // afterwards; tee echoes the Y to stdout, which the check below reads.
                    var cmd = $"ip link set {adapterName} down;echo 'Y' | tee /sys/class/net/{adapterName}/qmi/raw_ip;ip link set {adapterName} up";
                    var isSuccess = ProcessUtility.RunProcess("/bin/sh", "-c \"" + cmd, null, out var stdOut, out var stdErr, -1);
                    // Success means stdout begins with the echoed Y and nothing was written to
                    // stderr.
                    connected = stdOut.StartsWith("Y") && stdErr == "";
                    // Cancellation is checked only between steps; a cancelled task ends without a
                    // notification, because Stop sends its own NotConnected.
                    if (cancellationToken.IsCancellationRequested) return;
                    if (!connected)
                    {
                        AhsokaLogging.LogMessage(AhsokaVerbosity.High, "CellularHandler Link Log: " + stdOut + " " + stdErr);
                        // Returning early reports NotConnected, and connectionTask stays set until
                        // Stop.
                        info.ConnectionState = CellularNetworkState.NotConnected;
                        NetworkService.SendConnectionStateNotification(messageHeader, info);
                        return;
                    }
  
                    // Start the interface to register and connect to the network
                    cmd = "qmi-network " + adapterId + " start";
                    isSuccess = ProcessUtility.RunProcess("/bin/sh", "-c \"" + cmd, null, out stdOut, out stdErr, -1);
                    // The "cannot re-start network" error counts as success, so a network that is
                    // already running is treated as started.
                    connected = (stdOut.Contains("Network started successfully") && stdErr == "") || stdErr.Contains("error: cannot re-start network");
                    if (cancellationToken.IsCancellationRequested) return;
                    if(!connected)
                    {
                        AhsokaLogging.LogMessage(AhsokaVerbosity.High, "CellularHandler Network Start: " + stdOut + " " + stdErr);
                        info.ConnectionState = CellularNetworkState.NotConnected;
                        NetworkService.SendConnectionStateNotification(messageHeader, info);
                        return;
                    }

                    // Request an Address
                    cmd = "udhcpc -q -f -n -i " + adapterName;
                    isSuccess = ProcessUtility.RunProcess("/bin/sh", "-c \"" + cmd, null, out stdOut, out stdErr, -1);
                    // The lease line is accepted from either output stream.
                    connected = stdOut.Contains("udhcpc: lease of") || stdErr.Contains("udhcpc: lease of");
                    if (cancellationToken.IsCancellationRequested) return;
                    if (!connected)
                    {
                        AhsokaLogging.LogMessage(AhsokaVerbosity.High, "CellularHandler DHCP Start: " + stdOut + " " + stdErr);
                        info.ConnectionState = CellularNetworkState.NotConnected;
                        NetworkService.SendConnectionStateNotification(messageHeader, info);
                        return;
                    }

                    // Looks up the address through the Wi-Fi client base class's GetIPInfo, by
                    // interface name rather than by device path.
                    info.IpInfo = Ahsoka.Services.Network.Client.Implementation.ImplementationBase.GetIPInfo(new AdapterRequest() { AdapterId = adapterName });
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, "CellularHandler DHCP Address: " + info.IpInfo.IPAddress);
                    // Waits WaitForTimeSyncSeconds, or 10 seconds when that is zero or negative;
                    // the result is only logged, so a failed sync still ends in Connected.
                    var waitForTimeSync = LinuxNetworkUtilities.WaitForTimeSync(connectionRequest.WaitForTimeSyncSeconds > 0 ? connectionRequest.WaitForTimeSyncSeconds : 10);
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"CellularHandler Time Sync Completed: {waitForTimeSync}");
                    if (cancellationToken.IsCancellationRequested) return;

                    info.ConnectionState = CellularNetworkState.Connected;
                    NetworkService.SendConnectionStateNotification(messageHeader, info);

                    try
                    {
                        // The loop ends on cancellation or when ProcessStatus has set NotConnected
                        // from a status line; that change was already notified inside the loop.
                        while (!cancellationToken.IsCancellationRequested && info.ConnectionState == CellularNetworkState.Connected)
                        {
                            // Waiting on the token makes Stop throw OperationCanceledException
                            // here, which the catch below absorbs.
                            Task.Delay(5000).Wait(cancellationToken);

                            cmd = $"qmicli -d {adapterId} --nas-get-operator-name ; qmicli -d {adapterId} --nas-get-signal-info ; qmi-network {adapterId} status";
                            // The three queries are joined with ';', so one failing query does not
                            // stop the others; the output is parsed as a whole.
                            isSuccess = ProcessUtility.RunProcess("/bin/sh", "-c \"" + cmd, null, out stdOut, out stdErr, 2000);
                            var progress = ProcessStatus(stdOut);
                            // A notification is sent only when some parsed value changed.
                            if (progress)
                            {
                                NetworkService.SendConnectionStateNotification(messageHeader, info);
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {


                    }
                });
            }

            return new CellularConnectionResult() { AdapterId = adapterId, ConnectionStarted = connectionStarted, Description = "Connection Started Async - Check Network State Notifications for More Information" };
        }

        /// <summary>
        /// For each line, each tag is tried in order, and the first one that yields a changed value
        /// updates info and moves to the next line. Unchanged values fall through and count for
        /// nothing.
        /// </summary>
        private bool ProcessStatus(string log)
        {
            var anyUpdated = false;
            var lines = log.Split("\n");
            foreach(var line in lines)
            {
                var value = TryParseValue(line, "Short Name");
                if(value != null && value != info.NetworkOperatorName)
                {
                    info.NetworkOperatorName = value;
                    anyUpdated = true;
                    continue;
                }
                
                value = TryParseValue(line, "Name");
                if(value != null && value != info.ServiceName)
                {
                    info.ServiceName = value;
                    anyUpdated = true;
                    continue;
                }

                value = TryParseValue(line, "RSSI");
                if(value != null && value != info.Rssi)
                {
                    info.Rssi = value;
                    anyUpdated = true;
                    continue;
                } 

                value = TryParseValue(line, "RSRQ");
                if(value != null && value != info.Rsrq)
                {
                    info.Rsrq = value;
                    anyUpdated = true;
                    continue;
                }

                value = TryParseValue(line, "RSRP");
                if(value != null && value != info.Rsrp)
                {
                    info.Rsrp = value;
                    anyUpdated = true;
                    continue;
                } 

                value = TryParseValue(line, "SNR");
                if(value != null && value != info.Snr)
                {
                    info.Snr = value;
                    anyUpdated = true;
                    continue;
                } 

                value = TryParseValue(line, "Status");
                // The line counts as a drop when the value lacks "connected" or contains
                // "disconnected"; so "connected" keeps the state, while "disconnected" clears it
                // even though it contains "connected".
                if(value != null && (!value.Contains("connected") || value.Contains("disconnected")))
                {
                    info.ConnectionState = CellularNetworkState.NotConnected;
                    anyUpdated = true;
                    continue;
                } 
            }

            return anyUpdated;
        }

        /// <summary>
        /// Null becomes empty, and CR and LF are removed.
        /// </summary>
        private static string ConfigValue(string? value)
        {
            return (value ?? string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        /// <summary>
        /// Returns the text after the first colon, trimmed and with single quotes removed, when the
        /// trimmed line starts with the tag. For example "  RSSI: '-70 dBm'" gives "-70 dBm". Any
        /// other line gives null.
        /// </summary>
        private string? TryParseValue(string line, string tag)
        {
            try
            {
                if(line.Trim().StartsWith(tag) && line.Contains(":"))
                {
                    return line.Substring(line.IndexOf(":") + 1).Trim().Replace("'", "");
                }
            }
            catch {}
            return null;
        }

        protected override void OnStopNetwork(AhsokaServiceBase<CellularMessageTypes.Ids>.AhsokaServiceRequest messageHeader, string adapterId)
        {
            try
            {
                // Cancel and wait up to 2.5 seconds; a task still inside a setup command may
                // outlive this until that command returns.
                this.cancellationTokenSource.Cancel();
                // A faulted task makes Wait throw, which the empty catch absorbs so cleanup always
                // runs.
                this.connectionTask?.Wait(2500);
            }
            catch { }

            // Cleared whether or not the task finished within the wait, so a new start is accepted
            // from here on.
            this.connectionTask = null;
            this.cancellationTokenSource = new CancellationTokenSource();

            {
                // The class name is needed because the adapterId parameter hides the static field.
                var cmd = "qmi-network " + STImplementation.adapterId + " stop";
                var isSuccess = ProcessUtility.RunProcess("/bin/sh", "-c \"" + cmd, null, out var stdOut, out var stdErr, -1);
                // Here the flag means the stop succeeded; a failure is only logged and cleanup
                // goes on.
                var connected = (stdOut.Contains("Network stopped successfully") && stdErr == "") || stdErr.Contains("error: cannot re-start network");
                if (!connected)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, "CellularHandler Network Stop: " + stdOut + " " + stdErr);
                }

                // File.Delete does not throw when the file is already absent.
                File.Delete("/etc/qmi-network.conf");
            }

            {
                var cmd = "ip link set " + adapterName + " down";
                var isSuccess = ProcessUtility.RunProcess("/bin/sh", "-c \"" + cmd, null, out var stdOut, out var stdErr, -1);
                // This notification uses a new object with the caller's adapterId; the info field
                // keeps its last state, which GetNetworkInfo returns until the next start replaces
                // it.
                NetworkService.SendConnectionStateNotification(messageHeader, new CellularNetworkInformation()
                {
                    IpInfo = new IPInfo(),
                    AdapterId = adapterId,
                    ConnectionState = CellularNetworkState.NotConnected,
                    NetworkOperatorName = "Unknown",
                    ServiceName = "Unknown"
                });
            }
        }
    }
}
