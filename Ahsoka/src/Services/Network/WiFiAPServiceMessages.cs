/*
 * Declares the access point service's message contract: six requests, each paired with its request
 * and response types, plus ClientAdded and ClientRemoved notifications that carry an
 * AccessPointClient. It also adds the access point proto to the client resources and publishes a
 * single Available parameter.
 */
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using System.Collections.Generic;

namespace Ahsoka.Services.Network
{
    /// <summary>
    /// Describes all the messages supported by the WiFi access point service.
    /// </summary>
    public class WiFiAPServiceMessages : AhsokaMessagesBase
    {
        /// <summary>
        /// Cache key that the service sets to true when construction completes; its published
        /// default is false.
        /// </summary>
        public const string Available = "Available";

        public WiFiAPServiceMessages()
        {
            RegisterServiceRequest(WiFiAPMessageTypes.Ids.GetAdapters, typeof(EmptyNotification), typeof(AdapterRequestList), true, false, true);
            // Start and stop share the same request and response types, so only the id tells them
            // apart.
            RegisterServiceRequest(WiFiAPMessageTypes.Ids.StartAccessPoint, typeof(AdapterRequest), typeof(AdapterResult), true, false, true);
            RegisterServiceRequest(WiFiAPMessageTypes.Ids.StopAccessPoint, typeof(AdapterRequest), typeof(AdapterResult), true, false, true);
            RegisterServiceRequest(WiFiAPMessageTypes.Ids.GetNetworkConfiguration, typeof(AdapterRequest), typeof(AccessPointServiceConfiguration), true, false, true);
            RegisterServiceRequest(WiFiAPMessageTypes.Ids.SetNetworkConfiguration, typeof(AccessPointServiceConfiguration), typeof(AdapterResult), true, false, true);
            RegisterServiceRequest(WiFiAPMessageTypes.Ids.GetClientList, typeof(AdapterRequest), typeof(AccessPointClientList), true, false, true);
            RegisterServiceNotification(WiFiAPMessageTypes.Ids.ClientAdded, typeof(AccessPointClient), true, false);
            RegisterServiceNotification(WiFiAPMessageTypes.Ids.ClientRemoved, typeof(AccessPointClient), true, false);
        }

        protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
        {
            // includeImplementation is forced to true for the base call; Dictionary.Add throws if
            // that proto key is already present.
            var resources = base.OnGetAdditionalClientResources(type, true);
            resources.Add("Ahsoka.Proto\\WiFiAPService.proto", Properties.Resources.WiFiAPService);
            return resources;
        }

        protected override void OnGetParameters(out string group, List<ParameterData> values, PackageInformation info)
        {
            // Parameters are published under the group named here, with Available defaulting to
            // false until a service instance sets it.
            group = "WiFiClientService";
            values.Add(new ParameterData() { Name = Available, DefaultValue = false, ValueType = ParameterValueTypes.Boolean });
        }
    }
}
