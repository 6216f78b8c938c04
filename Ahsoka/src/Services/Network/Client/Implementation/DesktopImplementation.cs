/*
 * Supplies a network backend for desktop runs that uses no hardware. It reports one adapter set to
 * DHCP and keeps profiles through NetworkProfileHelper. It answers connect, disconnect and
 * time-sync requests by sending only the matching state notification. Nothing is scanned or
 * joined, so the discovered-network list is always empty.
 */
namespace Ahsoka.Services.Network.Client.Implementation;

using global::System.Diagnostics.CodeAnalysis;
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Network.Platform;

[ExcludeFromCodeCoverage]
class DesktopImplementation : ImplementationBase
{
    private readonly CancellationTokenSource tokenSource = new CancellationTokenSource();
    private readonly AutoResetEvent disconnectListenerCompleted = new AutoResetEvent(false);

    /// <summary>
    /// A new GUID is made for each instance, so the adapter id changes every time this backend is
    /// created.
    /// </summary>
    private string adapterId = Guid.NewGuid().ToString();

    protected override void OnStartNetwork(out AdapterConfiguration defaultConfiguration, out AdapterRequest defaultRequest)
    {
        defaultConfiguration = new AdapterConfiguration
        {
            AdapterId = adapterId,
            ClientConfiguration = new IPConfiguration { ConnectionType = IPAddressConfiguration.Dhcp }
        };
        defaultRequest = new AdapterRequest { AdapterId = adapterId };
    }

    protected override void OnUpdateConfiguration(AdapterConfiguration adapterConfiguration)
    {
        //No Config Required for Desktop
        return;
    }
    /// <summary>
    /// Returns a list tagged with the requested adapter id but with no networks, because no scan
    /// happens here.
    /// </summary>
    protected override WirelessNetworkInfoList OnGetDiscoveredNetworks(string adapterId)
    {
        var networkList = new WirelessNetworkInfoList { AdapterId = adapterId };

        return networkList;
    }

    protected override NetworkProfilesList OnGetProfiles(ProfileRequest profileRequest)
    {
        // OS profile lookup is not offered, so it throws NotImplementedException; only stored
        // profiles are served.
        if (profileRequest.UseOSProfiles)
        {
            throw new NotImplementedException();
        }
        return NetworkProfileHelper.GetNetworkProfiles(profileRequest.AdapterId);
    }

    protected override void OnSetProfiles(NetworkProfilesList profilesList)
    { NetworkProfileHelper.SetNetworkProfiles(profilesList); }

    /// <summary>
    /// Sends only ClientConnecting, with an empty SSID; this class sends no later Connected or
    /// Failed state for the request.
    /// </summary>
    protected override void OnConnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader, WirelessConnectionRequest connectionRequest)
    {
        NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientConnecting, connectionRequest.AdapterId, "");
        return;
    }

    protected override void OnDisconnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest header, string adapterId)
    {
        NetworkService.SendConnectionStateNotification(header, WirelessConnectionState.ClientDisconnected, adapterId, "");
        return;
    }

    /// <summary>
    /// Always returns true after the waiting notification, so callers never see a time-sync failure
    /// from this backend.
    /// </summary>
    protected override bool WaitForTimeSync(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader, WirelessConnectionRequest connectionRequest)
    {
        NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientWaitingForTime, connectionRequest.AdapterId, connectionRequest.Ssid);

        return true;
    }
}
