/*
 * Hosts the WiFi client service: requests are dispatched by transport id to a platform-specific
 * implementation that covers adapters, configuration, discovery, profiles, connection and IP
 * information. Most handlers delegate and return the result as the response, while connect,
 * disconnect, profile updates and auto-connect answer with no payload or with an
 * EmptyNotification. SendConnectionStateNotification, internal to the assembly, notifies
 * subscribers, answers the original request on terminal outcomes and keeps the NetworkState,
 * ClientNetworkName and IPAddress cache values in step. GetIpInfo also refreshes the cached IP
 * address on each query.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using System;
using System.Diagnostics.CodeAnalysis;
using Ahsoka.Utility;
using Ahsoka.Services.Network.Client.Implementation;

namespace Ahsoka.Services.Network
{
    [AhsokaService("WiFiClientService")]
    public class WiFiClientService : AhsokaServiceBase<WiFiClientMessageTypes.Ids>
    {
        /// <summary>
        /// Chosen once in the constructor; every handler except GetIpInfo calls it.
        /// </summary>
        private readonly ImplementationBase networkInterface;

        public const string Name = "WiFiClientService"; 

        internal static ImplementationBase GetInterop()
        {
            // Unlike the other network services, Windows64 gets WindowsImplementation here;
            // OpenViewLinux gets STImplementation, the remaining listed platforms get
            // DesktopImplementation, and unlisted platforms throw NotImplementedException.
            return SystemInfo.CurrentPlatform switch
            {
                PlatformFamily.Windows64 => new WindowsImplementation(),
                PlatformFamily.OpenViewLinux => new STImplementation(),
                PlatformFamily.OpenViewLinuxPro => new DesktopImplementation(),
                PlatformFamily.Ubuntu64 => new DesktopImplementation(),
                PlatformFamily.MacosArm64 => new DesktopImplementation(),
                _ => throw new NotImplementedException(),
            };
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="WiFiClientService"/> class.
        /// </summary>
        public WiFiClientService()
           : this(ConfigurationLoader.GetServiceConfig("WiFiClientService"))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WiFiClientService"/> class.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public WiFiClientService(ServiceConfiguration config) : base(config, new WiFiClientServiceMessages())
        {
            using var _ = new AhsokaStopwatch("Create NetworkService");
            networkInterface = GetInterop();
            _.ResetTiming("Interop Loaded");
            networkInterface.Init(this);
            _.StopTiming("Network Init Completed");
            // Available is published only after Init returns, so an Init that throws leaves it
            // unset.
            UpdateCacheValue(WiFiClientServiceMessages.Available, true);
        }

        protected override void OnHandleServiceRequest(AhsokaServiceRequest request)
        {
            switch (request.TransportId)
            {
                case WiFiClientMessageTypes.Ids.GetAdapters:
                    GetAdapterRequest(request);
                    break;
                case WiFiClientMessageTypes.Ids.GetNetworkConfiguration:
                    GetNetworkConfiguration(request, request.Message as AdapterRequest);
                    break;
                case WiFiClientMessageTypes.Ids.SetNetworkConfiguration:
                    SetNetworkConfiguration(request, request.Message as AdapterConfiguration);
                    break;
                case WiFiClientMessageTypes.Ids.DiscoverNetworks:
                    Discover(request, request.Message as AdapterRequest);
                    break;
                case WiFiClientMessageTypes.Ids.GetNetworkProfiles:
                    GetNetworkProfiles(request, request.Message as ProfileRequest);
                    break;
                case WiFiClientMessageTypes.Ids.SetNetworkProfiles:
                    SetNetworkProfiles(request, request.Message as NetworkProfilesList);
                    break;
                case WiFiClientMessageTypes.Ids.ConnectToNetwork:
                    ConnectToNetwork(request, request.Message as WirelessConnectionRequest);
                    break;
                case WiFiClientMessageTypes.Ids.AttemptAutoConnect:
                    AttemptAutoConnect(request, request.Message as AutoConnectRequest);
                    break;
                case WiFiClientMessageTypes.Ids.DisconnectNetwork:
                    Disconnect(request, request.Message as AdapterRequest);
                    break;
                case WiFiClientMessageTypes.Ids.GetNetworkInfo:
                    GetIpInfo(request, request.Message as AdapterRequest);
                    break;
                default:
                    break;
            }
        }

        private void GetAdapterRequest(AhsokaServiceRequest request)
        {
            var adapterList = networkInterface.GetAdapters();
            SendResponse(request, adapterList);
        }

        private void AttemptAutoConnect(AhsokaServiceRequest messageHeader, AutoConnectRequest adapterRequest)
        {
            networkInterface.AttemptAutoConnect(messageHeader, adapterRequest);
            // The reply, an EmptyNotification, is sent as soon as the implementation call returns.
            SendResponse(messageHeader, new EmptyNotification());
        }

        private void GetIpInfo(AhsokaServiceRequest messageHeader, AdapterRequest adapterRequest)
        {
            // Uses the static GetIPInfo rather than the platform instance, then stores the
            // returned address in the cache so IPAddress tracks the latest query.
            IPInfo result = ImplementationBase.GetIPInfo(adapterRequest);
            UpdateCacheValue(WiFiClientServiceMessages.IPAddress, result.IPAddress);

            SendResponse(messageHeader, result);
        }

        [ExcludeFromCodeCoverage]
        private void ConnectToNetwork(AhsokaServiceRequest messageHeader, WirelessConnectionRequest connectionRequest)
        {
            networkInterface.Connect(messageHeader, connectionRequest);
            // Responds with no payload once Connect returns.
            SendResponse(messageHeader, null);
        }

        [ExcludeFromCodeCoverage]
        private void Disconnect(AhsokaServiceRequest messageHeader, AdapterRequest request)
        {
            // Reads AdapterId directly, so the message must be an AdapterRequest; a null from the
            // as cast would throw here.
            networkInterface.Disconnect(messageHeader, request.AdapterId);
            SendResponse(messageHeader, null);
        }

        private void GetNetworkProfiles(AhsokaServiceRequest messageHeader, ProfileRequest profileRequest)
        {
            var result = networkInterface.GetProfiles(profileRequest);
            SendResponse(messageHeader, result);
        }

        private void SetNetworkProfiles(AhsokaServiceRequest messageHeader, NetworkProfilesList profileRequest)
        {
            networkInterface.SetProfiles(profileRequest);
            SendResponse(messageHeader, null);
        }

        private void GetNetworkConfiguration(AhsokaServiceRequest messageHeader, AdapterRequest request)
        {
            // Only AdapterId is passed on, so a null request throws here before the implementation
            // is called; Discover below follows the same rule.
            var result = networkInterface.GetAdapterConfiguration(request.AdapterId);
            SendResponse(messageHeader, result);
        }

        private void SetNetworkConfiguration(AhsokaServiceRequest messageHeader, AdapterConfiguration adapterConfiguration)
        {
            var result = networkInterface.UpdateConfiguration(adapterConfiguration);
            SendResponse(messageHeader, result);
        }

        private void Discover(AhsokaServiceRequest mesageHeader, AdapterRequest request)
        {
            var netInfo = networkInterface.Discover(request.AdapterId);
            SendResponse(mesageHeader, netInfo);
        }

        [ExcludeFromCodeCoverage]
        internal void SendWirelessNetworkInfo(AhsokaServiceRequest messageHeader, WirelessNetworkInfo info)
        {
            // The request header plays no part; the info is broadcast to subscribers as a
            // WirelessSignalChanged notification.
            SendNotification(WiFiClientMessageTypes.Ids.WirelessSignalChanged, info);
        }

        [ExcludeFromCodeCoverage]
        internal void SendConnectionStateNotification(AhsokaServiceRequest messageHeader, WirelessConnectionState connectionResult, string adapterId, string ssid)
        {
            // Every state change produces a ConnectionStateNotification, whatever the state.
            var notifyContent = new WirelessConnectionNotification() { AdapterId = adapterId, State = connectionResult, Ssid = ssid };
            SendNotification(WiFiClientMessageTypes.Ids.ConnectionStateNotification, notifyContent);

            // Only the two terminal outcomes answer the request in messageHeader; intermediate
            // states only send the notification.
            if (connectionResult == WirelessConnectionState.ClientConnected || connectionResult == WirelessConnectionState.ClientConnectionFailed)
            {
                SendResponse(messageHeader, new WirelessConnectionResponse
                {
                    AdapterId = adapterId,
                    Ssid = ssid,
                    State = connectionResult,
                });
            }

            // NetworkState stores the enum member name as a string, for example "ClientConnected".
            UpdateCacheValue(WiFiClientServiceMessages.NetworkState, connectionResult.ToString());

            // Trace: ClientConnected sets ClientNetworkName to the ssid and leaves IPAddress as it
            // was; ClientDisconnected or ClientConnectionFailed clear both to empty; any other
            // state changes neither.
            if (connectionResult == WirelessConnectionState.ClientConnected)
            {
                UpdateCacheValue(WiFiClientServiceMessages.ClientNetworkName, ssid);
            }
            else if (connectionResult == WirelessConnectionState.ClientConnectionFailed ||
                connectionResult == WirelessConnectionState.ClientDisconnected)
            {
                UpdateCacheValue(WiFiClientServiceMessages.ClientNetworkName, string.Empty);
                UpdateCacheValue(WiFiClientServiceMessages.IPAddress, string.Empty);
            }

        }
    }
}
