/*
 * Message table for the Wi-Fi client service. It binds each request id to its request and response
 * types, registers two notifications, supplies the service's proto schema to clients and declares
 * the parameters the service publishes. Clients such as WiFiClientServiceClient depend on these
 * registrations matching the types they send and expect. The parameter name constants give code
 * that sets or reads those values the same keys.
 */
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.Services;
using Ahsoka.System;
using Ahsoka.Utility;
using Newtonsoft.Json;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Ahsoka.Services.Network
{
    public class WiFiClientServiceMessages : AhsokaMessagesBase
    {
        // Parameters
        public const string Available = "Available";
        public const string NetworkState = "NetworkState";
        public const string ClientNetworkName = "ClientNetworkName";

        public const string IPAddress = "IPAddress";

        /// <summary>
        /// Each request registration pairs an id with the type sent and the type returned; for
        /// example, DiscoverNetworks takes an AdapterRequest and answers with a
        /// WirelessNetworkInfoList.
        /// </summary>
        public WiFiClientServiceMessages() : base()
        {
            this.RegisterServiceRequest(WiFiClientMessageTypes.Ids.GetAdapters, typeof(EmptyNotification), typeof(AdapterRequestList), true);
            this.RegisterServiceRequest(WiFiClientMessageTypes.Ids.GetNetworkConfiguration, typeof(AdapterRequest), typeof(AdapterConfiguration), true);
            this.RegisterServiceRequest(WiFiClientMessageTypes.Ids.SetNetworkConfiguration, typeof(AdapterConfiguration), typeof(AdapterResult), true);
            this.RegisterServiceRequest(WiFiClientMessageTypes.Ids.DiscoverNetworks, typeof(AdapterRequest), typeof(WirelessNetworkInfoList), true);
            this.RegisterServiceRequest(WiFiClientMessageTypes.Ids.ConnectToNetwork, typeof(WirelessConnectionRequest), typeof(WirelessConnectionResponse), true);
            this.RegisterServiceRequest(WiFiClientMessageTypes.Ids.DisconnectNetwork, typeof(AdapterRequest), typeof(WirelessConnectionNotification), true);
            this.RegisterServiceRequest(WiFiClientMessageTypes.Ids.GetNetworkProfiles, typeof(ProfileRequest), typeof(NetworkProfilesList), true);
            this.RegisterServiceRequest(WiFiClientMessageTypes.Ids.SetNetworkProfiles, typeof(NetworkProfilesList), typeof(EmptyNotification), true);
            this.RegisterServiceRequest(WiFiClientMessageTypes.Ids.GetNetworkInfo, typeof(AdapterRequest), typeof(IPInfo), true);
            this.RegisterServiceRequest(WiFiClientMessageTypes.Ids.AttemptAutoConnect, typeof(AutoConnectRequest), typeof(EmptyNotification), true);

            // Notifications are registered with a single payload type: connection state changes
            // carry WirelessConnectionNotification, and signal changes carry WirelessNetworkInfo.
            this.RegisterServiceNotification(WiFiClientMessageTypes.Ids.ConnectionStateNotification, typeof(WirelessConnectionNotification));
            this.RegisterServiceNotification(WiFiClientMessageTypes.Ids.WirelessSignalChanged, typeof(WirelessNetworkInfo));
        }

        /// <summary>
        /// Starts from the base resources and adds the WiFiClientService proto file under a fixed
        /// key; Dictionary.Add throws if the base already holds that key.
        /// </summary>
        protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
        {
            var resources = base.OnGetAdditionalClientResources(type, true);
            resources.Add("Ahsoka.Proto\\WiFiClientService.proto", Ahsoka.Properties.Resources.WiFiClientService);

            return resources;
        }

        /// <summary>
        /// Declares the "WiFiClientService" parameter group with four entries: availability,
        /// connection state, IP address and connected network name.
        /// </summary>
        protected override void OnGetParameters(out string group, List<ParameterData> values, PackageInformation info)
        {
            group = "WiFiClientService";

            values.Add(new ParameterData
            {
                Name = WiFiClientServiceMessages.Available,
                DefaultValue = false,
                ValueType = ParameterValueTypes.Boolean
            });

            // Stored as an unsigned integer, with its enumeration list built from
            // WirelessConnectionState, so the default 0 corresponds to that enum's member numbered
            // 0.
            values.Add(new ParameterData
            {
                Name = WiFiClientServiceMessages.NetworkState,
                DefaultValue = 0,
                ValueType = ParameterValueTypes.UnsignedInteger,
                Enumerations = EnumExtensions.EnumToDictionary<WirelessConnectionState>()
            });

            values.Add(new ParameterData
            {
                Name = WiFiClientServiceMessages.IPAddress,
                DefaultValue = "0.0.0.0",
                ValueType = ParameterValueTypes.String
            });

            // Unlike the other three entries, this one sets no DefaultValue.
            values.Add(new ParameterData
            {
                Name = WiFiClientServiceMessages.ClientNetworkName,
                ValueType = ParameterValueTypes.String
            });

        }

    }
}
