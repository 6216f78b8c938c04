/*
 * Bridges the WiFi client service's requests to a platform-specific backend: the internal methods
 * add shared bookkeeping and then call the abstract On* hooks that a subclass implements.
 * Networking starts on the first GetAdapters call, which fills the cached configuration and
 * adapter that later calls read. While AttemptAutoConnect runs, a shared flag makes Discover,
 * Connect and Disconnect return without reaching the backend. WaitForIPAddress is a helper for
 * subclasses that polls the OS interfaces and reports through the service set by Init, so Init
 * must run before it is used.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Ahsoka.ServiceFramework;

namespace Ahsoka.Services.Network.Client.Implementation;

internal abstract class ImplementationBase
{
    /// <summary>
    /// Set only while AttemptAutoConnect runs and cleared in its finally block; while true,
    /// discovery returns an empty list and connect or disconnect requests are dropped, not queued.
    /// </summary>
    private bool autoConnectInProgress = false;
    /// <summary>
    /// Filled by OnStartNetwork and afterwards replaced only by a configuration that passes
    /// OnValidateConfiguration; its null state is what makes GetAdapters start networking.
    /// </summary>
    private AdapterConfiguration? networkConfiguration;
    /// <summary>
    /// AttemptAutoConnect does nothing while this is null, so auto-connect has no effect before
    /// GetAdapters has run.
    /// </summary>
    private AdapterRequest? networkAdapter;
    
    public WiFiClientService NetworkService { get; private set; }
    
    // Init gets called from the networkservice and provides access to the NetworkService to the implementation class.
    public void Init(WiFiClientService service)
    {
        NetworkService = service;
    }
    
    // Below are methods from this class that are called from the NetworkService's requests
    internal AdapterRequestList GetAdapters() 
    {
        // Networking is started only while no configuration is cached; later calls just report the
        // cached adapter.
        if (networkConfiguration == null)
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Starting Wifi Client Networking...");
            OnStartNetwork(out networkConfiguration, out networkAdapter);
        }
        // Returrn first adapter if multiple exist.
        return new AdapterRequestList
        {
            Adapters = {new AdapterRequest{AdapterId = networkAdapter?.AdapterId}}
        };
    }
    
    /// <summary>
    /// Returns the one cached configuration whatever adapterId is passed: the startup value or the
    /// last accepted update.
    /// </summary>
    internal AdapterConfiguration GetAdapterConfiguration(string adapterId)
    {
        return networkConfiguration!;
    }
    
    internal WirelessNetworkInfoList Discover(string adapterId)
    {
        if(!autoConnectInProgress)
            return OnGetDiscoveredNetworks(adapterId);
        return new WirelessNetworkInfoList();
    }
    
    /// <summary>
    /// Validation runs first, and only an accepted configuration is cached and pushed to the
    /// backend; a rejected one leaves the previous value in place, and the result is returned
    /// either way.
    /// </summary>
    internal AdapterResult UpdateConfiguration(AdapterConfiguration adapterConfiguration) 
    {
        AdapterResult configResult = OnValidateConfiguration(adapterConfiguration);
        if (configResult.ConfigurationSuccessful)
        {
            networkConfiguration = adapterConfiguration;
            OnUpdateConfiguration(adapterConfiguration);
        }
        
        return configResult;
    }
    
    internal NetworkProfilesList GetProfiles(ProfileRequest profileRequest) 
    {
        return OnGetProfiles(profileRequest);
    }

    internal void SetProfiles(NetworkProfilesList profilesList) 
    {
        OnSetProfiles(profilesList);
    }
    
    internal void Connect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader,
        WirelessConnectionRequest connectionRequest)
    {
        if(!autoConnectInProgress)
            OnConnect(messageHeader, connectionRequest);
    }
    
    internal void Disconnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader,
        string adapterId)
    {
        if(!autoConnectInProgress)
            OnDisconnect(messageHeader, adapterId);
    }

    /// <summary>
    /// Matches interfaces that are Up and whose Id contains the requested id, ignoring case. Every
    /// match is visited: IPv4 DNS servers accumulate across matches, while AdapterId, MAC and IP
    /// address end up from the last one. With no match nothing is filled in, and WaitForIPAddress
    /// reads an empty IPAddress as not yet assigned.
    /// </summary>
    internal static IPInfo GetIPInfo(AdapterRequest adapterRequest)
    {
        IPInfo info = new IPInfo();
         
        // IPv4 loopback is most likely the first Network interface listed it should be the first
        // to check for users network adapters Windows enumerates the adapters starting at eth0
        // Thus, Windows desktops it possibility of checking for a valid interface by index 2 (I=0;I<2)
        // However, it is safer to search until we find a valid network adapter
        foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (networkInterface.Id.ToLower().Contains(adapterRequest.AdapterId.ToLower()) &&
                networkInterface.OperationalStatus == OperationalStatus.Up)
            {
                info.AdapterId = networkInterface.Id.ToString();
                info.MacAddress = networkInterface.GetPhysicalAddress().ToString();
                
                IPInterfaceProperties ipProp = networkInterface.GetIPProperties();

                foreach (IPAddress dns in ipProp.DnsAddresses)
                    if(dns.AddressFamily == AddressFamily.InterNetwork)
                        info.Dns.Add(dns.ToString());

                // Only IPv4 unicast addresses are taken; if there are several, the last one listed
                // wins.
                foreach (var ipAddress in ipProp.UnicastAddresses)
                    if (ipAddress.Address.AddressFamily == AddressFamily.InterNetwork)
                        info.IPAddress = ipAddress.Address.ToString();
            }
        }

        return info;
    }

    /// <summary>
    /// Polls once per second for up to WaitForIPAddressSeconds attempts, sending ClientWaitingForIp
    /// before the loop and after every attempt. Zero returns true at once; a negative value sends
    /// one notification and returns false. Example: with 3 and no address, it checks three times,
    /// sleeps three seconds, sends four notifications and returns false.
    /// </summary>
    protected bool WaitForIPAddress(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader, 
        WirelessConnectionRequest connectionRequest)
    {
        AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Waiting for IPAddress for {connectionRequest.WaitForIPAddressSeconds}");
        var isIPfound = connectionRequest.WaitForIPAddressSeconds == 0;

        if (!isIPfound)
        {
            NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientWaitingForIp, 
                connectionRequest.AdapterId, connectionRequest.Ssid);
            for (int i = connectionRequest.WaitForIPAddressSeconds; i > 0 && !isIPfound; i--)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Waiting for IPAddress - {i} Remaining");

                var ipInfo = GetIPInfo(new AdapterRequest {AdapterId = connectionRequest.AdapterId});
                isIPfound = !string.IsNullOrEmpty(ipInfo.IPAddress);
                if (isIPfound)
                {
                    // Stores the found address in the service cache under the IPAddress key.
                    NetworkService.UpdateCacheValue("IPAddress",  ipInfo.IPAddress);
                }

                if (!isIPfound)
                    Thread.Sleep(1000);
                
                NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientWaitingForIp, 
                    connectionRequest.AdapterId, connectionRequest.Ssid);
            }
        }
        
        AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Returning from Wait For WiFi {isIPfound}");
        return isIPfound;
    }
    
    /// <summary>
    /// Connects to each saved profile whose SSID appears in a single scan, in profile order; it
    /// does not stop after the first, so two visible profiles mean two OnConnect calls.
    /// UseOSProfiles is set only on Windows. Nothing happens if auto-connect is running, the
    /// adapter is not started, or there are no profiles.
    /// </summary>
    internal void AttemptAutoConnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader,
        AutoConnectRequest adapterRequest)
    {
        if (autoConnectInProgress)
            return;

        if (networkAdapter != null)
        {
            var profiles = GetProfiles(new ProfileRequest
                    { AdapterId = adapterRequest.AdapterId, UseOSProfiles = OperatingSystem.IsWindows() });
            if (profiles.NetworkProfiles.Count == 0)
                return;

            // Raised after the early returns so they never leave it set; finally clears it even if
            // a scan or connect throws.
            autoConnectInProgress = true;

            try
            {
                // Scans through the backend directly, since Discover would return an empty list
                // while the flag is set.
                var nearByWifi = OnGetDiscoveredNetworks(adapterRequest.AdapterId);
                foreach (var profile in profiles.NetworkProfiles)
                {
                    if ( nearByWifi.Networks.Any(x => x.Ssid == profile.Ssid))
                    {
                        // The request's wait times overwrite each matched profile's own before it
                        // is passed to OnConnect.
                        profile.WaitForConnectionSeconds = adapterRequest.WaitForConnectionSeconds;
                        profile.WaitForTimeSyncSeconds = adapterRequest.WaitForTimeSyncSeconds;
                        profile.WaitForIPAddressSeconds = adapterRequest.WaitForIPAddressSeconds;

                        AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Attempting to Auto Connect - " + profile.Ssid);
                        OnConnect(messageHeader, profile);
                    }
                }
            }
            finally
            {
                autoConnectInProgress = false;
            }
        }
    }
    
    /// <summary>
    /// Accepts every configuration and echoes its AdapterId; an override that rejects one stops
    /// UpdateConfiguration from caching or applying it.
    /// </summary>
    protected virtual AdapterResult OnValidateConfiguration(AdapterConfiguration adapterConfiguration)
    {
        AdapterResult validateConfiguration = new AdapterResult
        {
            AdapterId = adapterConfiguration.AdapterId,
            ConfigurationSuccessful = true,
        };

        return validateConfiguration;
    }

    /// <summary>
    /// WaitForTimeSync is not called from this class; OnStartNetwork is called from GetAdapters.
    /// </summary>
    protected abstract bool WaitForTimeSync(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader, WirelessConnectionRequest connectionRequest);
    protected abstract void OnStartNetwork(out AdapterConfiguration defaultConfiguration, out AdapterRequest defaultRequest); 
    protected abstract WirelessNetworkInfoList  OnGetDiscoveredNetworks(string adapterId);
    protected abstract NetworkProfilesList OnGetProfiles(ProfileRequest profileRequest);
    protected abstract void OnUpdateConfiguration(AdapterConfiguration adapterConfiguration);
    protected abstract void OnSetProfiles(NetworkProfilesList profilesList);
    protected abstract void OnConnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader, WirelessConnectionRequest connectionRequest);
    protected abstract void OnDisconnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader, string adapterId);
}
