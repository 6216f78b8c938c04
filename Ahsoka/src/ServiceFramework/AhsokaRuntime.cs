using Ahsoka.System;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ahsoka.ServiceFramework
{
    /// <summary>
    /// A class to facilitate the access to service endpoints and properly startup and shutdown services
    /// </summary>
    public class AhsokaRuntime
    {
        /// <summary>
        /// A Singleton instance to reference all known endpoints in the process
        /// </summary>
        public static AhsokaRuntime Default { get; private set; } = new AhsokaRuntime();
        /// <summary>
        /// These lists are not guarded by syncRoot when entries are added or removed.
        /// </summary>
        private List<IAhsokaClientEndPoint> ClientEndPoints { get; init; } = new List<IAhsokaClientEndPoint>();
        internal List<IAhsokaServiceEndPoint> ServiceEndPoints { get; init; } = new List<IAhsokaServiceEndPoint>();
        private AhsokaRuntime()
        {
            
        }
        /// <summary>
        /// Retrieves a service end point by name and optional data channel
        /// </summary>
        /// <param name="serviceName">The name of the service</param>
        /// <param name="dataChannel">The data channel of the service</param>
        /// <returns>The service end point or null</returns>
        public IAhsokaServiceEndPoint GetService(string serviceName, int dataChannel = 0)
        {
            // A data channel of 0 matches any channel; otherwise the first service with that name
            // and channel wins.
            return ServiceEndPoints.Where(x => x.ServiceConfig.ServiceName == serviceName && (dataChannel == 0 || dataChannel == x.ServiceConfig.DataChannel)).FirstOrDefault();
        }
        /// <summary>
        /// Retrieves a service end point by EndPointId
        /// </summary>
        /// <param name="endpointId">The EndPointId the service</param>
        /// <returns>The service end point or null</returns>
        internal IAhsokaServiceEndPoint GetServiceByEndPointId(uint endpointId)
        {
            return ServiceEndPoints.Where(x => x.EndPointId == endpointId).FirstOrDefault();
        }

        
        /// <summary>
        /// Retrieves a client end point by name
        /// </summary>
        /// <param name="serviceName">The name of the service the client is connected to</param>
        /// <returns>The client end point or null</returns>
        public IAhsokaClientEndPoint GetClient(string serviceName)
        {
            return ClientEndPoints.Where(x => x.ServiceConfig.ServiceName == serviceName).FirstOrDefault();
        }

        /// <summary>
        /// Starts a collection of AhsokaEndPoints objects (used to interact with endpoints prior to starting)
        /// </summary>
        /// <param name="endPoints">An enumerable collection of AhsokaEndPoints</param>
        public void StartEndPoints(IEnumerable<IAhsokaEndPoint> endPoints)
        {
            // Null entries are skipped; a throwing Start stops the remaining endpoints from
            // starting.
            foreach (var endpoint in endPoints.Where(x => x != null))
            {
                endpoint.Start();
            }
        }
        /// <summary>
        /// Starts a collection of AhsokaEndPoints objects (used to interact with endpoints prior to starting)
        /// </summary>
        /// <param name="endPoints">an array of AhsokaEndPoints</param>
        public void StartEndPoints(params IAhsokaEndPoint[] endPoints)
        {
            StartEndPoints(endPoints.AsEnumerable());
        }


        private const int MillisecondsTimeout = 5000;

        private static readonly object syncRoot = new object();

        /// <summary>
        /// Stops all endpoints in the AhsokaRuntime
        /// </summary>
        /// <param name="shutdownClients">Stop subscriptions from notifications from client endpoints</param>
        /// <param name="shutdownServices">Stops all services</param>
        public void StopAllEndPoints(bool shutdownClients = true, bool shutdownServices = true)
        {
            // Lock is static, so every runtime instance serialises stops together.
            lock (syncRoot)
            {
                if (shutdownClients)
                {
                    // Iterates a copy because Stop may remove the endpoint from the list.
                    foreach (var endpont in ClientEndPoints.ToArray())
                    {
                        endpont.Stop();
                    }

                    ClientEndPoints.Clear();
                }

                if (shutdownServices)
                {
                    foreach (var endpont in ServiceEndPoints.ToArray())
                    {
                        endpont.Stop();
                    }

                    ServiceEndPoints.Clear();
                }

                if (tokenSource != null && externalServicesTask != null)
                {
                    tokenSource.Cancel();
                    // Waits for the external process task to finish after cancellation, without a
                    // timeout.
                    externalServicesTask.Wait();
                }

            }
        }
        /// <summary>
        /// Stops a specific set of endpoints by the endpoints included in the argument
        /// </summary>
        /// <param name="endpoints">The endpoints to be stopped</param>
        public void StopEndPoints(params IAhsokaEndPoint[] endpoints)
        {
            StopEndPoints(endpoints.AsEnumerable());
        }

        /// <summary>
        /// Stops a specific set of endpoints by the endpoints included in the enumerable argument
        /// </summary>
        /// <param name="endpoints">The endpoints to be stopped</param>
        public void StopEndPoints(IEnumerable<IAhsokaEndPoint> endpoints)
        {
            lock (syncRoot)
            {
                foreach (var endpoint in endpoints)
                {
                    try
                    {
                        // Failures are swallowed so one endpoint cannot block stopping the rest.
                        endpoint.Stop();
                    }
                    catch
                    {
                    }
                }
            }
        }
        internal void AddEndPointInternal(IAhsokaEndPoint ahsokaEndPoint)
        {
            switch (ahsokaEndPoint)
            {
                case IAhsokaClientEndPoint c:
                    {
                        if (!ClientEndPoints.Contains(c))
                        {
                            ClientEndPoints.Add(c);
                        }

                        break;
                    }
                case IAhsokaServiceEndPoint s:
                    {
                        if (!ServiceEndPoints.Contains(s))
                        {
                            ServiceEndPoints.Add(s);
                        }

                        break;
                    }
            }
        }

        internal void RemoveEndPointInternal(IAhsokaEndPoint ahsokaEndPoint)
        {

            switch (ahsokaEndPoint)
            {
                case IAhsokaClientEndPoint c:
                    {
                        if (ClientEndPoints.Contains(c))
                        {
                            ClientEndPoints.Remove(c);
                        }

                        break;
                    }
                case IAhsokaServiceEndPoint s:
                    {
                        if (ServiceEndPoints.Contains(s))
                        {
                            ServiceEndPoints.Remove(s);
                        }

                        break;
                    }
            }

            // Clearing these lets a new cache or event sender be assigned later, since their
            // setters refuse to replace a non-null value.
            if (ReferenceEquals(IServiceCache.Default, ahsokaEndPoint))
            {
                IServiceCache.Default = null;
            }
            if (ReferenceEquals(IServiceEvent.Default, ahsokaEndPoint))
            {
                IServiceEvent.Default = null;
            }
        }

        /// <summary>
        /// Starts a new process using the endpoints included in the enumerable collection
        /// </summary>
        /// <param name="executablePath">The path to start new process executable</param>
        /// <param name="endpoints">An enumeration of endpoints to run in the new process</param>
        // ReSharper disable once MemberCanBePrivate.Global
        public static void StartProcessExecutable(string executablePath, IEnumerable<IAhsokaEndPoint> endpoints)
        {
            var configFile = CreateServiceConfiguration(endpoints);
            StartProcessExecutable(executablePath, configFile);
        }
        /// <summary>
        /// Creates a list of service end point instances given a runtime configuration
        /// </summary>
        /// <param name="config">The runtime configuration to create services from</param>
        /// <returns>A list of service end point instance</returns>
        public static List<IAhsokaServiceEndPoint> CreateServicesFromConfiguration(RuntimeConfiguration config)
        {
            using (var watch = new AhsokaStopwatch(nameof(CreateServicesFromConfiguration)))
            {
                var serviceTypes = ClassLoader.GetItemsWithAttribute<AhsokaServiceAttribute>();

                watch.ResetTiming("Service Objects Discovered");

                var endpoints = new List<IAhsokaServiceEndPoint>();

                foreach (var item in config.Services)
                {
                    // Matches by attribute name; an unmatched name yields a default pair with a
                    // null Value.
                    var type = serviceTypes.FirstOrDefault(x => x.Key.ServiceName == item.ServiceName);

                    if (type.Value == null)
                    {
                        throw new ArgumentException($"Could not find service to match {item.ServiceName}");
                    }

                    // The service type needs a constructor taking a single ServiceConfiguration.
                    var endPoint = ClassLoader.CreateType(type.Value, new object[] { item }) as IAhsokaServiceEndPoint;
                    endpoints.Add(endPoint);

                    watch.ResetTiming($"{endPoint.ServiceConfig.ServiceName} Added To List");
                }

                return endpoints;
            }
        }

        static CancellationTokenSource tokenSource = null;
        static Task externalServicesTask = null;


        private static string CreateServiceConfiguration(IEnumerable<IAhsokaEndPoint> endpoints)
        {
            var config = new RuntimeConfiguration();

            foreach (var endpoint in endpoints)
            {
                config.Services.Add(endpoint.ServiceConfig);
            }
            
            var fileName = SystemInfo.HardwareInfo.TargetPathInfo.GetTempFileName()
                           + ".pbuff";
            // OpenOrCreate does not truncate, but the name comes from a temp file name so it
            // should be new.
            using var file = new FileStream(fileName, FileMode.OpenOrCreate);
            Serializer.Serialize(file, config);
            
            return fileName;
        }

        private static void StartProcessExecutable(string executablePath, string configurationFile)
        {
            if (!OperatingSystem.IsWindows())
            {
                // Ensures the executable bit is set on Unix before launching.
                Process.Start("chmod", "+x " + executablePath).WaitForExit();
            }

            tokenSource = new CancellationTokenSource();

            IProgress<CommandOutput> progressText = new Progress<CommandOutput>((CommandOutput info) =>
            {
                if (!string.IsNullOrEmpty(info.Data))
                {
                    if (!info.Error)
                    {
                        AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"External Process Information: " + info.Data);
                    }
                    else
                    {
                        AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"External Process Error: " + info.Data);
                        // Any stderr line cancels the process, so the child must write only real
                        // errors there.
                        tokenSource.Cancel();
                    }
                }
            });

            externalServicesTask = Task.Run(() =>
            {
                // The child receives the configuration file path after --StartServices; the async
                // call is not awaited, so the task may complete before the process ends.
                ProcessUtility.RunProcessAsync(executablePath, "--StartServices " + configurationFile, null, progressText, tokenSource.Token);
            }, tokenSource.Token);
        }
    }
}
