/*
 * Hosts the WiFi access point service, dispatching each client request by transport id to a
 * platform-specific implementation and returning that implementation's result as the response to
 * the same request. The implementation is created and initialised once in the constructor, after
 * which the Available cache value is set to true. Every handler follows the same two steps,
 * delegate then respond, and none holds state of its own. Requests with an unrecognised id fall
 * through the default case and get no response.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Network.AP.Implementation;
using Ahsoka.System;
using Ahsoka.Utility;
using System;

namespace Ahsoka.Services.Network
{
    [AhsokaService("WiFiAPService")]
    public class WiFiAPService : AhsokaServiceBase<WiFiAPMessageTypes.Ids>
    {
        /// <summary>
        /// Assigned once in the constructor and shared by all request handlers.
        /// </summary>
        private readonly ImplementationBase networkInterface;

        public const string Name = "WiFiAPService"; 

        internal static ImplementationBase GetInterop()
        {
            // OpenViewLinux maps to STImplementation and the other listed platforms to
            // DesktopImplementation; any other platform throws NotImplementedException, so the
            // service cannot be constructed there.
            return SystemInfo.CurrentPlatform switch
            {
                PlatformFamily.Windows64 => new DesktopImplementation(),
                PlatformFamily.OpenViewLinux => new STImplementation(),
                PlatformFamily.OpenViewLinuxPro => new DesktopImplementation(),
                PlatformFamily.Ubuntu64 => new DesktopImplementation(),
                PlatformFamily.MacosArm64 => new DesktopImplementation(),
                _ => throw new NotImplementedException(),
            };
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="WiFiAPService"/> class.
        /// </summary>
        public WiFiAPService()
           : this(ConfigurationLoader.GetServiceConfig("WiFiAPService"))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WiFiAPService"/> class.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public WiFiAPService(ServiceConfiguration config) : base(config, new WiFiAPServiceMessages())
        {
            using var _ = new AhsokaStopwatch("Create NetworkService");

            networkInterface = GetInterop();
            // Records a timing mark between loading the interop and initialising it.
            _.ResetTiming("Interop Loaded");
            networkInterface.Init(this);
            _.StopTiming("Network Init Completed");
            // Set last, so Available only becomes true after Init has returned without throwing.
            UpdateCacheValue(WiFiAPServiceMessages.Available, true);
        }

        protected override void OnHandleServiceRequest(AhsokaServiceRequest request)
        {
            switch (request.TransportId)
            {
                case WiFiAPMessageTypes.Ids.GetAdapters:
                    GetAdapterRequest(request);
                    break;
                case WiFiAPMessageTypes.Ids.StartAccessPoint:
                    StartAccessPoint(request, request.Message as AdapterRequest);
                    break;
                case WiFiAPMessageTypes.Ids.StopAccessPoint:
                    StopAccessPoint(request, request.Message as AdapterRequest);
                    break;
                case WiFiAPMessageTypes.Ids.GetNetworkConfiguration:
                    GetNetworkConfiguration(request, request.Message as AdapterRequest);
                    break;
                case WiFiAPMessageTypes.Ids.SetNetworkConfiguration:
                    // This is the one case whose payload is an AccessPointServiceConfiguration;
                    // all the others expect an AdapterRequest, and a message of a mismatched type
                    // reaches its handler as null.
                    SetNetworkConfiguration(request, request.Message as AccessPointServiceConfiguration);
                    break;
                case WiFiAPMessageTypes.Ids.GetClientList:
                    GetClientList(request, request.Message as AdapterRequest);
                    break;
                default:
                    break;
            }
        }

        private void GetClientList(AhsokaServiceRequest request, AdapterRequest adapterRequest)
        {
            var adapterList = networkInterface.GetClientList(adapterRequest);
            SendResponse(request, adapterList);
        }

        private void GetAdapterRequest(AhsokaServiceRequest request)
        {
            var adapterList = networkInterface.GetAdapters();
            SendResponse(request, adapterList);
        }

        private void StartAccessPoint(AhsokaServiceRequest request, AdapterRequest adapterRequest)
        {
            var result = networkInterface.StartAccessPoint(adapterRequest);
            SendResponse(request, result);
        }
        private void StopAccessPoint(AhsokaServiceRequest request, AdapterRequest adapterRequest)
        {
            var result = networkInterface.StopAccessPoint(adapterRequest);
            SendResponse(request, result);
        }

        private void GetNetworkConfiguration(AhsokaServiceRequest messageHeader, AdapterRequest request)
        {
            var result = networkInterface.GetAdapterConfiguration(request);
            SendResponse(messageHeader, result);
        }

        private void SetNetworkConfiguration(AhsokaServiceRequest messageHeader, AccessPointServiceConfiguration adapterConfiguration)
        {
            // The implementation returns the outcome of applying the new configuration, and that
            // outcome is sent back unchanged.
            var result = networkInterface.UpdateConfiguration(adapterConfiguration);
            SendResponse(messageHeader, result);
        }
    }
}
