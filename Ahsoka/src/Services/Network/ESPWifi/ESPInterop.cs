/*
 * Wraps a native Wi-Fi library through P/Invoke, exposing each exported function as an instance
 * method that casts between its integers and the managed enums. Some setters return the native
 * status as CommandResult or ConnectResult, others return nothing, and the getters discard the
 * status and build their result from the out value. The two list calls receive a native array plus
 * a count, copy every element into a managed list and release the array with esp_hosted_free
 * before returning. The class holds no fields of its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Ahsoka.Services.Network.ESPWifi;

[ExcludeFromCodeCoverage]
class ESPInterop
{
    /// <summary>
    /// Every entry point below binds to this one shared object, given as a relative path, and uses
    /// the Cdecl convention.
    /// </summary>
    private const string NativeLibraryName = @"AhsokaLib/Ahsoka.Wifi.OpenViewLinux.so";
    
    #region Native Interop Methods
    [DllImport(NativeLibraryName, EntryPoint="wifi_get_mode", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_get_mode(out int mode);

    [DllImport(NativeLibraryName, EntryPoint="wifi_set_mode", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_set_mode(int mode);

    /// <summary>
    /// The MAC comes back in a struct passed by reference for the native side to fill; CharSet.Ansi
    /// governs how its text is marshalled.
    /// </summary>
    [DllImport(NativeLibraryName, EntryPoint="wifi_get_mac", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    private static extern int wifi_get_mac(int mode, ref MacString mac);

    /// <summary>
    /// Ansi with LPStr sends the MAC as a null-terminated 8-bit string.
    /// </summary>
    [DllImport(NativeLibraryName, EntryPoint="wifi_set_mac", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    private static extern int wifi_set_mac(int mode, [MarshalAs(UnmanagedType.LPStr)] string mac);

    [DllImport(NativeLibraryName, EntryPoint="wifi_get_power_save_mode", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_get_power_save_mode(out int mode);

    [DllImport(NativeLibraryName, EntryPoint="wifi_set_power_save_mode", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_set_power_save_mode(int mode);

    [DllImport(NativeLibraryName, EntryPoint="wifi_get_curr_tx_power", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_get_curr_tx_power(out sbyte tx_power);

    [DllImport(NativeLibraryName, EntryPoint="wifi_set_max_tx_power", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_set_max_tx_power(sbyte tx_power);

    [DllImport(NativeLibraryName, EntryPoint="wifi_disconnect_ap", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_disconnect_ap();

    /// <summary>
    /// The station config goes by value for the set and by reference for the get, so only the
    /// getter sees values written back by native code.
    /// </summary>
    [DllImport(NativeLibraryName, EntryPoint="wifi_set_ap_config", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_set_ap_config(ESPHostedStationConfig ap_config);

    [DllImport(NativeLibraryName, EntryPoint="wifi_get_ap_config", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_get_ap_config(ref ESPHostedStationConfig ap_config);

    /// <summary>
    /// Releases the arrays returned by wifi_ap_scan_list and wifi_connected_stations_list; each
    /// list method calls it once, after copying.
    /// </summary>
    [DllImport(NativeLibraryName, EntryPoint="esp_hosted_free", CallingConvention = CallingConvention.Cdecl)]
    private static extern void esp_hosted_free(IntPtr ptr);

    [DllImport(NativeLibraryName, EntryPoint="wifi_ap_scan_list", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr wifi_ap_scan_list(out int count);

    [DllImport(NativeLibraryName, EntryPoint="wifi_set_softap_config", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_set_softap_config(ESPHostedSoftAPConfig softap_config);

    [DllImport(NativeLibraryName, EntryPoint="wifi_get_softap_config", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_get_softap_config(ref ESPHostedSoftAPConfig softap_config);

    [DllImport(NativeLibraryName, EntryPoint="wifi_connected_stations_list", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr wifi_connected_stations_list(out int count);

    [DllImport(NativeLibraryName, EntryPoint="wifi_stop_softap", CallingConvention = CallingConvention.Cdecl)]
    private static extern int wifi_stop_softap();
    #endregion
    

    public ESPInterop()
    {
    }
    
    public WifiMode WifiGetMode()
    {
        // The native status code is discarded; the out value is cast straight to WifiMode, even a
        // number the enum does not name.
        wifi_get_mode(out int mode);
        return (WifiMode)mode;
    }
    
    public CommandResult WifiSetMode(WifiMode mode)
    {
        return (CommandResult)wifi_set_mode((int)mode);
    }
    
    public string WifiGetMAC(WifiMode mode)
    {
        MacString macString = new();
        wifi_get_mac((int)mode, ref macString);
        // A null mac field becomes an empty string.
        return macString.mac ?? "";
    }
    
    public void WifiSetMAC(WifiMode mode, string mac)
    {
        wifi_set_mac((int)mode, mac);
    }
    
    public void WifiSetTxPower(WifiTxPowerLevel power)
    {
        // The enum is narrowed to a signed byte to match the native tx_power parameter.
        wifi_set_max_tx_power((sbyte)power);
    }
    
    public WifiTxPowerLevel WifiGetTxPower()
    {
        wifi_get_curr_tx_power(out sbyte power);
        return (WifiTxPowerLevel)power;
    }
    
    public CommandResult WifiSetPowerSaveMode(WifiPowerSaveMode mode)
    {
        return (CommandResult)wifi_set_power_save_mode((int)mode);
    }
    
    public WifiPowerSaveMode WifiGetPowerSaveMode()
    {
        wifi_get_power_save_mode(out int mode);
        return (WifiPowerSaveMode)mode;
    }
    
    public ConnectResult WifiConnect(ESPHostedStationConfig apConfig)
    {
        return (ConnectResult)wifi_set_ap_config(apConfig);
    }

    public CommandResult WifiGetConnectionStatus(ref ESPHostedStationConfig apConfig)
    {
        return (CommandResult)wifi_get_ap_config(ref apConfig);
    }

    /// <summary>
    /// Walks the native array element by element: each step copies one struct with PtrToStructure
    /// and advances by Marshal.SizeOf, its unmanaged size. Example: with three entries of size S,
    /// reads happen at offsets 0, S and 2S. With count 0 the list stays empty and the pointer is
    /// still passed to esp_hosted_free.
    /// </summary>
    public List<ESPHostedWifiScanList> WifiStartScanning()
    {
        List<ESPHostedWifiScanList> scanList = new List<ESPHostedWifiScanList>();
        var ptr = wifi_ap_scan_list(out int count);
        var tempPtr = ptr;
        var stru = new ESPHostedWifiScanList();
        for (int i = 0; i < count; i++)
        {
            stru = Marshal.PtrToStructure<ESPHostedWifiScanList>(tempPtr);
            scanList.Add(stru);
            tempPtr = IntPtr.Add(tempPtr, Marshal.SizeOf(stru));
        }
        // Freed only after the loop, because every copy must be taken while the native buffer is
        // still valid; the returned list holds managed copies.
        esp_hosted_free(ptr);
        return scanList;
    }
    
    public CommandResult WifiDisconnect()
    {
        return (CommandResult)wifi_disconnect_ap();
    }

    public void WifiSetAPConfiguration(ESPHostedSoftAPConfig apConfig)
    {
        wifi_set_softap_config(apConfig);
    }

    /// <summary>
    /// The soft AP settings arrive through the reference argument; the native status is discarded.
    /// </summary>
    public void WifiGetAPConfiguration(ref ESPHostedSoftAPConfig apConfig)
    {
        wifi_get_softap_config(ref apConfig);
    }
    
    /// <summary>
    /// Same walk, copy and free sequence as WifiStartScanning, over the connected stations array.
    /// </summary>
    public List<ESPHostedWifiConnectedStationsList> WifiConnectedStations()
    {
        List<ESPHostedWifiConnectedStationsList> scanList = new List<ESPHostedWifiConnectedStationsList>();
        var ptr = wifi_connected_stations_list(out int count);
        var tempPtr = ptr;
        var stru = new ESPHostedWifiConnectedStationsList();
        for (int i = 0; i < count; i++)
        {
            stru = Marshal.PtrToStructure<ESPHostedWifiConnectedStationsList>(tempPtr);
            scanList.Add(stru);
            tempPtr = IntPtr.Add(tempPtr, Marshal.SizeOf(stru));
        }
        esp_hosted_free(ptr);
        return scanList;
    }
}
