/*
 * Runs a Wi-Fi access point through a subclass-supplied backend and turns changes in the
 * connected-client list into notifications. The subclass provides init, configuration, start, stop
 * and client-list queries. This class adds lazy initialization, configuration validation and a
 * background poller. GetAdapters runs OnInit on its first call and stores the configuration and
 * adapter request that later calls read. StartAccessPoint launches a one-second polling task that
 * sends notifications through NetworkService, so Init must have set the service first.
 * StopAccessPoint cancels the task, waits for it, clears the cached list and then calls
 * OnStopAccessPoint.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ahsoka.ServiceFramework;
using System.Linq;

namespace Ahsoka.Services.Network.AP.Implementation
{
    internal abstract class ImplementationBase
    {
        /// <summary>
        /// Stays null until the first GetAdapters call, so its null-ness is also the "not yet
        /// initialized" flag; UpdateConfiguration replaces it only after validation passes.
        /// </summary>
        private AccessPointServiceConfiguration networkConfiguration;
        /// <summary>
        /// Filled by OnInit; GetAdapters reads only its AdapterId, through a null-conditional, so a
        /// null default request yields one adapter with a null id.
        /// </summary>
        private AdapterRequest networkAdapter;
        private Task notificationTask;
        private CancellationTokenSource cancellationTokenSource;

        public WiFiAPService NetworkService { get; private set; }
        
        protected abstract void OnInit(out AccessPointServiceConfiguration defaultConfiguration, out AdapterRequest defaultRequest);

        protected abstract void OnUpdateConfiguration(AccessPointServiceConfiguration adapterConfiguration);

        protected abstract AdapterResult OnStartAccessPoint(AdapterRequest adapterRequest);

        protected abstract AdapterResult OnStopAccessPoint(AdapterRequest adapterRequest);

        protected abstract AccessPointClientList OnGetClientList(AdapterRequest adapterRequest);

        private object syncRoot = new object();
        /// <summary>
        /// Snapshot from the last poll, replaced wholesale on each pass and diffed by MacAddress;
        /// it is empty until the first poll completes.
        /// </summary>
        private AccessPointClientList connectedList = new();

        public ImplementationBase()
        {
        }

        public void Init(WiFiAPService service)
        {
            NetworkService = service;
        }

        /// <summary>
        /// Always returns exactly one adapter entry, built from the adapter request that OnInit
        /// stored on the first call.
        /// </summary>
        internal AdapterRequestList GetAdapters()
        {
            if (networkConfiguration == null)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Starting Wifi Client Networking...");
                this.OnInit(out networkConfiguration, out networkAdapter);
            }

            return new AdapterRequestList()
            {
                Adapters =
                {
                    new AdapterRequest()
                    {
                        AdapterId = networkAdapter?.AdapterId
                    }
                }
            };
        }

        /// <summary>
        /// Ignores the request and returns the last polled snapshot; the lock makes it wait while a
        /// poll is running OnGetClientList.
        /// </summary>
        internal AccessPointClientList GetClientList(AdapterRequest adapterRequest)
        {
            lock (syncRoot)
            {
                return connectedList;
            }
        }

        /// <summary>
        /// Returns null until GetAdapters has triggered OnInit.
        /// </summary>
        internal AccessPointServiceConfiguration GetAdapterConfiguration(AdapterRequest adapterRequest)
        {
            return networkConfiguration;
        }

        internal AdapterResult StartAccessPoint(AdapterRequest adapterRequest)
        {
            var result = OnStartAccessPoint(adapterRequest);
            
            // Polling starts whatever the start result says.
            // The token source is created before the task, so a Stop called right after
            // Start always finds it and cancels this loop.
            cancellationTokenSource = new CancellationTokenSource();
            notificationTask = Task.Run(() =>
            {
                try
                {
                    while (!cancellationTokenSource.IsCancellationRequested)
                    {
                        lock (syncRoot)
                        {
                            // The backend query runs inside the lock, so GetClientList never sees
                            // a half-updated list, but it is blocked for as long as the query
                            // takes.
                            var connectedNow = OnGetClientList(adapterRequest);
                            foreach (var item in connectedNow.Clients)
                            {
                                // Example: previous {A, B}, now {B, C}; this loop sends
                                // ClientAdded for C, and the next loop sends ClientRemoved for A.
                                if (!connectedList.Clients.Any(x => x.MacAddress == item.MacAddress))
                                {
                                    NetworkService.SendNotification(WiFiAPMessageTypes.Ids.ClientAdded, item, null);
                                }
                            }

                            foreach (var item in connectedList.Clients.ToArray())
                            {
                                if (!connectedNow.Clients.Any(x => x.MacAddress == item.MacAddress))
                                {
                                    NetworkService.SendNotification(WiFiAPMessageTypes.Ids.ClientRemoved, item, null);
                                }
                            }

                            // The list is replaced only after both diffs, so the next pass
                            // compares against exactly what was just reported.
                            connectedList = connectedNow;
                        }

                        // Acts as a cancellable one-second sleep: the wait returns at once when
                        // Stop cancels the token, instead of running out the full second.
                        cancellationTokenSource.Token.WaitHandle.WaitOne(1000);
                    }
                }
                catch (OperationCanceledException)
                {

                }
                catch (Exception ex)
                {
                    // Any other failure ends the loop for good; no notifications are sent again
                    // until the next StartAccessPoint.
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Access point client polling stopped: {ex.Message}");
                }
            });

            return result;
        }

        internal AdapterResult StopAccessPoint(AdapterRequest adapterRequest)
        {
            // Null-conditional, so a Stop without an earlier Start still clears the list and calls
            // the backend.
            cancellationTokenSource?.Cancel();

            // The wait gives up after five seconds, so Stop returns even if the poller is stuck
            // inside OnGetClientList.
            notificationTask?.Wait(5000);
            connectedList.Clients.Clear();
            return OnStopAccessPoint(adapterRequest);
        }

        internal AdapterResult UpdateConfiguration(AccessPointServiceConfiguration adapterConfiguration)
        {
            // A rejected configuration is returned as is, and the stored configuration and the
            // backend stay unchanged.
            var result = OnValidateConfiguration(adapterConfiguration);
            if (!result.ConfigurationSuccessful)
            {
                return result;
            }

            networkConfiguration = adapterConfiguration;
            this.OnUpdateConfiguration(adapterConfiguration);

            return result;
        }

        /// <summary>
        /// Default validation accepts every configuration and echoes its AdapterId; subclasses
        /// override it to reject one.
        /// </summary>
        protected virtual AdapterResult OnValidateConfiguration(AccessPointServiceConfiguration adapterConfiguration)
        {
            var result = new AdapterResult()
            {
                AdapterId = adapterConfiguration.AdapterId,
                ConfigurationSuccessful = true
            };

            return result;
        }
    }
}
