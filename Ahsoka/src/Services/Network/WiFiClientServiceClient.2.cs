/*
 * Typed client for the Wi-Fi client service. Each public method sends one message id with its
 * request object and asks the base class's SendMessageWithResponse for a response of the matching
 * type. The message table comes from WiFiClientServiceMessages, which must register each id with
 * the types used here.
 */
using Ahsoka.ServiceFramework;
using System.Diagnostics.CodeAnalysis;

namespace Ahsoka.Services.Network
{
    public class WiFiClientServiceClient : AhsokaClientBase<WiFiClientMessageTypes.Ids>
    {
        /// <summary>
        /// Looks up the configuration registered under the name "WiFiClientService" and passes it
        /// to the second constructor.
        /// </summary>
        public WiFiClientServiceClient() : this(Ahsoka.System.ConfigurationLoader.GetServiceConfig("WiFiClientService"))
        {
        }

        public WiFiClientServiceClient(Ahsoka.System.ServiceConfiguration config)
            : base(config, new WiFiClientServiceMessages(), true)
        {
        }

        /// <summary>
        /// Builds a WiFiClientService from this client's own configuration to serve as the default
        /// endpoint.
        /// </summary>
        protected override Ahsoka.ServiceFramework.IAhsokaServiceEndPoint OnCreateDefaultService()
        {
            return new WiFiClientService(this.ServiceConfig);
        }

        /// <summary>
        /// The default timeout of int.MaxValue milliseconds, about 24.8 days, means waiting with no
        /// practical limit.
        /// </summary>
        public AdapterRequestList GetAdapters(int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<AdapterRequestList>(WiFiClientMessageTypes.Ids.GetAdapters, null, timeoutInMs);
        }

        public IPInfo GetIPInfo(AdapterRequest adapterConfigurationRequest, int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<IPInfo>(WiFiClientMessageTypes.Ids.GetNetworkInfo, adapterConfigurationRequest, timeoutInMs);
        }

        public AdapterConfiguration GetNetworkConfiguration(AdapterRequest adapterConfigurationRequest, int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<AdapterConfiguration>(WiFiClientMessageTypes.Ids.GetNetworkConfiguration, adapterConfigurationRequest, timeoutInMs);
        }

        public AdapterResult SetNetworkConfiguration(AdapterConfiguration adapterConfiguration, int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<AdapterResult>(WiFiClientMessageTypes.Ids.SetNetworkConfiguration, adapterConfiguration, timeoutInMs);
        }

        /// <summary>
        /// Takes no timeout and always passes int.MaxValue.
        /// </summary>
        public WirelessNetworkInfoList DiscoverNetworks(AdapterRequest adapterRequest)
        {
            return SendMessageWithResponse<WirelessNetworkInfoList>(WiFiClientMessageTypes.Ids.DiscoverNetworks, adapterRequest, int.MaxValue);
        }

        public NetworkProfilesList GetNetworkProfiles(ProfileRequest profileRequest, int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<NetworkProfilesList>(WiFiClientMessageTypes.Ids.GetNetworkProfiles, profileRequest, timeoutInMs);
        }

        public void SetNetworkProfiles(NetworkProfilesList profiles, int timeoutInMs = int.MaxValue)
        {
            SendMessageWithResponse<EmptyNotification>(WiFiClientMessageTypes.Ids.SetNetworkProfiles, profiles, int.MaxValue);
        }

        /// <summary>
        /// The WirelessConnectionResponse is requested but discarded, so this method tells the
        /// caller nothing about the outcome.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void Connect(WirelessConnectionRequest connection)
        {
            SendMessageWithResponse<WirelessConnectionResponse>(WiFiClientMessageTypes.Ids.ConnectToNetwork, connection, int.MaxValue);
        }

        [ExcludeFromCodeCoverage]
        public void Disconnect(AdapterRequest adapterRequest)
        {
            // Uses the non-generic overload, so no response type is named here.
            SendMessageWithResponse(WiFiClientMessageTypes.Ids.DisconnectNetwork, adapterRequest, int.MaxValue);
        }

        public void AttemptAutoConnect(AutoConnectRequest connectRequest, int timeoutInMs = int.MaxValue)
        {
            SendMessageWithResponse<NetworkProfilesList>(WiFiClientMessageTypes.Ids.AttemptAutoConnect, connectRequest, timeoutInMs);
        }
    }
}
