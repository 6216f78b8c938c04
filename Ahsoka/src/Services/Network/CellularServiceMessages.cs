/*
 * Declares the cellular service's message contract: each request id is paired with its request and
 * response types, and NetworkStateChanged is registered as a notification carrying
 * CellularNetworkInformation. It also supplies the proto definition handed to clients and
 * publishes the parameters Available, NetworkState and IPAddress with their defaults.
 */
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Utility;
using System.Collections.Generic;

namespace Ahsoka.Services.Network
{
    /// <summary>
    /// Describes all the messages supported by the cellular service.
    /// </summary>
    public class CellularServiceMessages : AhsokaMessagesBase
    {
        /// <summary>
        /// Cache keys; Available is the one the service sets to true once its constructor finishes,
        /// overriding the published default of false.
        /// </summary>
        public const string Available = "Available";
        public const string NetworkState = "NetworkState";
        public const string IPAddress = "IPAddress";

        public CellularServiceMessages()
        {
            RegisterServiceRequest(CellularMessageTypes.Ids.GetAdapters, typeof(EmptyNotification), typeof(AdapterRequestList), true, false, true);
            RegisterServiceRequest(CellularMessageTypes.Ids.GetNetworkInformation, typeof(AdapterRequest), typeof(AdapterConfiguration), true, false, true);
            RegisterServiceRequest(CellularMessageTypes.Ids.StartNetwork, typeof(CellularServiceConfiguration), typeof(CellularConnectionResult), true, false, true);
            RegisterServiceRequest(CellularMessageTypes.Ids.StopNetwork, typeof(AdapterRequest), typeof(EmptyNotification), true, false, true);
            RegisterServiceNotification(CellularMessageTypes.Ids.NetworkStateChanged, typeof(CellularNetworkInformation), true, false);
        }

        protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
        {
            // The base resources are requested with includeImplementation forced to true, whatever
            // the caller passed; Dictionary.Add throws if the base already returned the same proto
            // key.
            var resources = base.OnGetAdditionalClientResources(type, true);
            resources.Add("Ahsoka.Proto\\CellularService.proto", Properties.Resources.CellularService);
            return resources;
        }

        protected override void OnGetParameters(out string group, List<ParameterData> values, PackageInformation info)
        {
            group = "WiFiClientService";
            values.Add(new ParameterData() { Name = Available, DefaultValue = false, ValueType = ParameterValueTypes.Boolean });
            // NetworkState is an unsigned value whose names come from the WirelessConnectionState
            // enumeration, with 0 as its default.
            values.Add(new ParameterData()
            {
                Name = NetworkState,
                DefaultValue = 0,
                ValueType = ParameterValueTypes.UnsignedInteger,
                Enumerations = EnumExtensions.EnumToDictionary<WirelessConnectionState>()
            });
            values.Add(new ParameterData() { Name = IPAddress, DefaultValue = "0.0.0.0", ValueType = ParameterValueTypes.String });
        }
    }
}
