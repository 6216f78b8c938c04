/*
 * Declares the WiFi client service's message contract, pairing each request id with its request
 * and response types and registering two notifications, ConnectionStateNotification and
 * WirelessSignalChanged. It also adds the client proto to the resources given to clients and
 * publishes the Available parameter. The other string constants name cache values that the service
 * updates.
 */
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using System.Collections.Generic;

namespace Ahsoka.Services.Network
{
    /// <summary>
    /// Describes all the messages supported by the WiFi client service.
    /// </summary>
    public class WiFiClientServiceMessages : AhsokaMessagesBase
    {
        public const string Available = "Available";
        /// <summary>
        /// Cache keys written by WiFiClientService: NetworkState and ClientNetworkName on
        /// connection state changes, and IPAddress on GetNetworkInfo and whenever a connection
        /// fails or drops.
        /// </summary>
        public const string NetworkState = "NetworkState";
        public const string ClientNetworkName = "ClientNetworkName";
        public const string IPAddress = "IPAddress";

        public WiFiClientServiceMessages()
        {
            RegisterServiceRequest(WiFiClientMessageTypes.Ids.GetAdapters, typeof(EmptyNotification), typeof(InterfaceList), true, false, true);
            RegisterServiceRequest(WiFiClientMessageTypes.Ids.GetNetworkConfiguration, typeof(WirelessConnectionRequest), typeof(WirelessNetworkInfo), true, false, true);
            RegisterServiceRequest(WiFiClientMessageTypes.Ids.SetNetworkConfiguration, typeof(WirelessNetworkInfo), typeof(WirelessNetworkInfo), true, false, true);
            RegisterServiceRequest(WiFiClientMessageTypes.Ids.ConnectToNetwork, typeof(WirelessConnectionRequest), typeof(WirelessConnectionNotification), true, false, true);
            RegisterServiceRequest(WiFiClientMessageTypes.Ids.DiscoverNetworks, typeof(WirelessConnectionRequest), typeof(WirelessNetworkInfoList), true, false, true);
            RegisterServiceRequest(WiFiClientMessageTypes.Ids.GetNetworkProfiles, typeof(ProfileRequest), typeof(NetworkProfilesList), true, false, true);
            RegisterServiceRequest(WiFiClientMessageTypes.Ids.SetNetworkProfiles, typeof(NetworkProfilesList), typeof(EmptyNotification), true, false, true);

            RegisterServiceNotification(WiFiClientMessageTypes.Ids.ConnectionStateNotification, typeof(WirelessConnectionNotification), true, false);
            RegisterServiceNotification(WiFiClientMessageTypes.Ids.WirelessSignalChanged, typeof(WirelessNetworkInfo), true, false);
            RegisterServiceRequest(WiFiClientMessageTypes.Ids.GetNetworkInfo, typeof(AdapterRequest), typeof(InterfaceInfo), true, false, true);
            RegisterServiceRequest(WiFiClientMessageTypes.Ids.AttemptAutoConnect, typeof(AutoConnectRequest), typeof(EmptyNotification), true, false, true);
            RegisterServiceRequest(WiFiClientMessageTypes.Ids.DisconnectNetwork, typeof(AdapterRequest), typeof(EmptyNotification), true, false, true);
        }

        protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
        {
            // includeImplementation is forced to true for the base call; Dictionary.Add throws if
            // the base already holds this proto key.
            var resources = base.OnGetAdditionalClientResources(type, true);
            resources.Add("Ahsoka.Proto\\WiFiClientServices.proto", Properties.Resources.WiFiClientServices);
            return resources;
        }

        protected override void OnGetParameters(out string group, List<ParameterData> values, PackageInformation info)
        {
            // Only Available is published as a parameter, defaulting to false; the other cache
            // keys above have no parameter entry.
            group = "WiFiClientService";
            values.Add(new ParameterData() { Name = Available, DefaultValue = false, ValueType = ParameterValueTypes.Boolean });
        }
    }
}
