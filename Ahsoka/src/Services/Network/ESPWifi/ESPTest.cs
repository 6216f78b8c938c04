/*
 * Drives the ESP Wi-Fi interop by hand from a console. RunTest puts the module in station mode,
 * lets the user define a soft AP, scans and picks a network, joins it, then restarts the Linux
 * station interface and requests a DHCP lease. After the user presses enter it lists stations
 * attached to the soft AP, stops the interface and disconnects. The mode, MAC, power-save and
 * transmit-power routines each write a setting and read it back, the mode and power-save ones
 * printing an ERROR line on mismatch rather than throwing. Status codes returned by the interop
 * are not checked; results are judged by what the getters report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace Ahsoka.Services.Network.ESPWifi;
[ExcludeFromCodeCoverage]
class ESPTest
{
    /// <summary>
    /// FAIL_MAC is the address the MAC test announces as invalid; GOOD_MAC and AP_MAC differ only
    /// in their last octet, so station and soft AP get distinct addresses.
    /// </summary>
    private const string FAIL_MAC = "77:88:99:aa:bb:cc";
    private const string GOOD_MAC = "76:88:99:aa:bb:cc";
    private const string AP_MAC   = "76:88:99:aa:bb:cd";
    
    public static void RunTest()
    {
        Console.WriteLine("\nStarting Ahsoka.Services.Wifi.ESPhosted.Test");
        var wifi = new ESPInterop();
        
        //---------------------  Do client stuff ---------------------
        
        // Select STA mode (Station) and display current MAC adress
        wifi.WifiSetMode(WifiMode.WIFI_MODE_STA);
        // The mode is read back to confirm the switch; a mismatch is printed but the run carries
        // on.
        var mode = wifi.WifiGetMode();
        if(mode != WifiMode.WIFI_MODE_STA)
            Console.WriteLine($"ERROR: Mode = {mode}");
        var mac = wifi.WifiGetMAC(WifiMode.WIFI_MODE_STA);
        
        Console.WriteLine("CURRENT MAC IS = " + mac);
        
        // The soft AP is configured before scanning, and stations attached to it are listed at the
        // end.
        TestConfigureAP(wifi);
        Console.WriteLine("\nScanning for APs");

        var apList = wifi.WifiStartScanning();
        var ssid = ChooseAP(apList);
        // ChooseAP returns an empty string for no input, non-numeric text or an out-of-range
        // number; connecting and DHCP are then skipped, but the closing prompt, station listing
        // and disconnect still run.
        if (ssid != "")
        {
            Console.WriteLine("Enter password for " + ssid + ":");
            var password = Console.ReadLine() ?? "";
            
            // Now Connect to AP
            Console.WriteLine("Connecting to " + ssid);
            ConnectToAP(wifi, ssid, password);
            
            // The interface is stopped, started and then asked for a DHCP lease, in that order,
            // after WifiConnect and before the status is shown.
            var adapter = "ethsta0";
            LinuxNetworkUtilities.StopAdapter(adapter);
            LinuxNetworkUtilities.StartAdapter(adapter);
            LinuxNetworkUtilities.AdapterRequestDHCPAddress(adapter);
            
            DisplayConnectionStatus(wifi);

            Console.WriteLine("\nYou should now be able to access the Internet from another shell.");
        }
        Console.Write("\nHit <enter> to disconnect and end program.");
        Console.ReadLine();
 
        // Stations are listed only after enter is pressed, so the listing reflects clients
        // attached while the prompt waited.
        var stationList = wifi.WifiConnectedStations();
        DisplayConnectedStations(stationList);
        // The interface is stopped before the module disconnects, even when no AP was chosen.
        LinuxNetworkUtilities.StopAdapter("ethsta0");
        wifi.WifiDisconnect();
        Console.WriteLine("\nEnd of Program");
    }

    #region Mode Switching Test
    
    /// <summary>
    /// The final line prints the re-read mode, not the requested one, so a refused switch shows up
    /// there as well.
    /// </summary>
    private static void TestModeSwitch(ESPInterop wifi, WifiMode newMode)
    {
        Console.WriteLine("\nTest Mode Switch");
        Console.WriteLine("================");

        // Get adapter mode
        var mode = wifi.WifiGetMode();
        Console.WriteLine($"Current Mode = {mode}");
        
        // Set adapter mode
        Console.WriteLine($"Setting mode to {newMode}.");
        wifi.WifiSetMode(newMode);
        mode = wifi.WifiGetMode();
        if(mode != newMode)
            Console.WriteLine($"ERROR: Mode = {mode}");
        
        Console.WriteLine($"Current Mode = {mode}");
    }
    #endregion
    
    #region MAC Address Test
    private static void TestMACAddress(ESPInterop wifi)
    {
        Console.WriteLine("\nTest Setting MAC Address");
        Console.WriteLine("========================");

        var mode = WifiMode.WIFI_MODE_STA;
        var mac  = wifi.WifiGetMAC(mode);
        Console.WriteLine("Original MAC Addr of Wifi Module is " + mac);
        
        Console.WriteLine("Trying to set invalid MAC to " + FAIL_MAC);
        // The outcome of setting FAIL_MAC is not read back; the GOOD_MAC set and read that follows
        // shows which address is in effect.
        wifi.WifiSetMAC(mode, FAIL_MAC);
        
        Console.WriteLine("Setting valid MAC to " + GOOD_MAC);
        wifi.WifiSetMAC(mode, GOOD_MAC);
        mac = wifi.WifiGetMAC(mode);
        Console.WriteLine("Current MAC Addr is " + mac);
        
        // Setting AP mode MAC Address 
        Console.WriteLine("Setting AP MAC to " + AP_MAC);
        // The same call with the AP mode sets the soft AP's address separately from the station's.
        mode = WifiMode.WIFI_MODE_AP;
        wifi.WifiSetMAC(mode, AP_MAC);
        mac = wifi.WifiGetMAC(mode);
        Console.WriteLine("Current AP MAC Addr is " + mac);
    }
    #endregion
    
    #region Power Save Mode Test
    private static void TestPowerSaveMode(ESPInterop wifi)
    {
        Console.WriteLine("\nTest Power Saving Mode");
        Console.WriteLine("======================");
        
        // Get adapter power saving mode
        var powerSave = wifi.WifiGetPowerSaveMode();
        Console.WriteLine($"Current power save mode is {powerSave}");
        
        Console.WriteLine($"Setting power save mode to {WifiPowerSaveMode.WIFI_PS_MAX_MODEM}.");
        // Two round trips, max modem saving and then min modem, each checked by reading back; the
        // module is left in min modem mode.
        wifi.WifiSetPowerSaveMode(WifiPowerSaveMode.WIFI_PS_MAX_MODEM);
        powerSave = wifi.WifiGetPowerSaveMode();
        if(powerSave != WifiPowerSaveMode.WIFI_PS_MAX_MODEM)
            Console.WriteLine($"ERROR: Mode = {powerSave}");
        
        Console.WriteLine($"Setting power save mode to normal, i.e. mode = {WifiPowerSaveMode.WIFI_PS_MIN_MODEM}.");
        wifi.WifiSetPowerSaveMode(WifiPowerSaveMode.WIFI_PS_MIN_MODEM);
        powerSave = wifi.WifiGetPowerSaveMode();
        if(powerSave != WifiPowerSaveMode.WIFI_PS_MIN_MODEM)
            Console.WriteLine($"ERROR: Mode = {powerSave}");
        
        Console.WriteLine($"Current Mode = {powerSave}");
    }
    #endregion

    #region Max Transmit Power Test
    private static void TestTransmitPower(ESPInterop wifi)
    {
        Console.WriteLine("\nTest Change Maximum Transmit Power");
        Console.WriteLine("==================================");

        // Get adapter TX power
        var txPower = wifi.WifiGetTxPower();
        Console.WriteLine($"Current Tx Power is {txPower}");
        Console.WriteLine("Enter a new Maximum Tx Power. Valid options are:");
        // Each level is cast to sbyte so the number printed in parentheses is the value the user
        // types back.
        foreach (sbyte level in (WifiTxPowerLevel[])Enum.GetValues(typeof(WifiTxPowerLevel)))
            Console.WriteLine($"({level}) {Enum.GetName(typeof(WifiTxPowerLevel), level)}");
        
        Console.WriteLine("Enter the number shown in parenthesis or <enter> to leave as is.");
        var strInput = Console.ReadLine();
        // Loops until an empty line or end of input; each entry must parse as sbyte and be a
        // defined level. Example: a number not among the printed levels prints the error line and
        // prompts again without touching the hardware.
        while (strInput != null && strInput != "")
        {
            if (sbyte.TryParse(strInput, out sbyte power) &&
                Enum.IsDefined(typeof(WifiTxPowerLevel), power))
            {
                Console.WriteLine($"Setting Max Tx Power to: {(WifiTxPowerLevel)power}");
                wifi.WifiSetTxPower((WifiTxPowerLevel)power);
                txPower = wifi.WifiGetTxPower();
                Console.WriteLine($"New Tx Power is {txPower}");
            }
            else
            {
                Console.WriteLine("\nError: Invalid number (" + strInput + ") entered.");
            }
            Console.WriteLine("\nEnter a new number or <enter> to continue.");
            string input =  Console.ReadLine()!;
            strInput = input;
        }
    }
    #endregion

    #region Network Test Routines    
    private static void DisplayConnectionStatus(ESPInterop wifi)
    {
        var apConfig = new ESPHostedStationConfig();
        // The returned status is ignored; the fields printed are whatever the struct holds after
        // the call.
        wifi.WifiGetConnectionStatus(ref apConfig);
        
        Console.WriteLine("AP's bssid i.e. MAC address " + apConfig.bssid);
        Console.WriteLine($"Is wpa3 supported: {apConfig.wpa3Supported}");
        Console.WriteLine($"AP's rssi: {apConfig.rssi}");
        Console.WriteLine($"AP's channel number {apConfig.channel}" );
        Console.WriteLine($"AP's encryption mode {apConfig.encryptionMode}");
        Console.WriteLine("Status: " + apConfig.status);
    }
    
    private static void DisplayConnectedStations(List<ESPHostedWifiConnectedStationsList> stationList)
    {
        int i = 1;

        // An empty list prints nothing; entries are numbered from 1.
        if (stationList.Count > 0)
        {
            Console.WriteLine($"\nFound {stationList.Count} connected stations.");
            foreach (var item in stationList)
            {
                Console.WriteLine($"\n========({i++})=========");
                Console.WriteLine("BSSID: " + item.bssid);
                Console.WriteLine($"RSSI: {item.rssi}");
            }
        }
    }
        
    /// <summary>
    /// Numbers APs from 1 so the printed numbers are the ones ChooseAP accepts.
    /// </summary>
    private static void DisplayAPs(List<ESPHostedWifiScanList> apList)
    {
        int i = 1;
        Console.WriteLine($"\nFound {apList.Count} AP's");
        
        foreach (var ap in apList)
        {
            Console.WriteLine($"\n========({i++})=========");
            Console.WriteLine("AP SSID: "  + ap.ssid);
            Console.WriteLine("AP BSSID: " + ap.bssid);
            Console.WriteLine($"AP RSSI: {ap.rssi}");
            Console.WriteLine($"AP Channel: {ap.channel}");
            Console.WriteLine($"AP Encryption Mode: {ap.encryptionMode}");
        }
    }
    
    /// <summary>
    /// Turns the 1-based choice into a list index. Example: with three APs, "3" selects apList[2],
    /// while "0", "4" or "abc" give "".
    /// </summary>
    private static string ChooseAP(List<ESPHostedWifiScanList> apList)
    {
        string apName = "";
        DisplayAPs(apList);
        
        Console.WriteLine("Please enter the number of the AP to connect: ");

        var input = Console.ReadLine();
        if(input != null)
        {
            if (int.TryParse(input, out var index))
            {
                if (index > 0 && index <= apList.Count)
                    apName = apList[index - 1].ssid;
            }
        }
        return apName;
    }
    
    /// <summary>
    /// Only SSID, password, a listen interval of 5 and WPA3 off are set; other fields keep their
    /// defaults, and the connect result is discarded.
    /// </summary>
    private static void ConnectToAP(ESPInterop wifi, string ssid, string password)
    {
        var apInfo = new ESPHostedStationConfig();
        apInfo.ssid = ssid;
        apInfo.password = password;
        apInfo.listenInterval = 5;
        apInfo.wpa3Supported = false;
        wifi.WifiConnect(apInfo);
    }
    
    private static void TestConfigureAP(ESPInterop wifi)
    {
        var apConfig = new ESPHostedSoftAPConfig();
        string? strInput;
        // Repeats until the SSID has 1 to 31 characters; end of input leaves the loop and returns
        // without configuring the AP.
        do
        {
            Console.WriteLine("Enter an SSID for the AP (1-31 characters):");
            strInput = Console.ReadLine();
        } while(strInput != null && (strInput.Length < 1 || strInput.Length > 31));
        
        if(strInput == null)
            return;
        
        apConfig.ssid = strInput;
        
        int channel;
        // Repeats until the input parses as an integer from 1 to 11.
        do
        {
            Console.WriteLine("Enter channel number (1-11):");
            strInput = Console.ReadLine();
        } while (!int.TryParse(strInput, out channel) || channel < 1 || channel > 11);

        apConfig.channel = channel;
        
        Console.WriteLine("Encryption mode, valid options are:");
        foreach (int mode in (WifiSupportedEncryptionMode[])Enum.GetValues(typeof(WifiSupportedEncryptionMode)))
            Console.WriteLine($"  ({mode}) {Enum.GetName(typeof(WifiSupportedEncryptionMode), mode)}");
        
        // The channel variable is reused for the encryption mode; its channel value was already
        // copied into apConfig, so nothing is lost.
        do
        {
            Console.WriteLine("Enter the number in parenthesis: ");
            strInput = Console.ReadLine();
        } while (!int.TryParse(strInput, out channel) || !Enum.IsDefined(typeof(WifiSupportedEncryptionMode), channel));

        apConfig.encryptionMode = channel;
        
        // A mode above zero asks for a password; end of input or more than 63 characters becomes
        // an empty password, and other input is passed through as typed.
        if (apConfig.encryptionMode > 0)
        {
            Console.WriteLine("Enter password for "+ apConfig.ssid + " (8-63 characters):");
            strInput = Console.ReadLine();
            if (strInput == null || strInput.Length > 63)
                strInput = "";
            
            apConfig.password = strInput;
        }
        else
        {
            apConfig.password = ""; // Ensure we clear any password
        }
        // Hidden SSID off, at most 10 connections and HT20 bandwidth are fixed rather than asked.
        apConfig.ssidHidden = false;
        apConfig.MaxConnections = 10;
        apConfig.bandwidth = WifiBandwidth.WIFI_BANDWIDTH_HT20;
        
        // The outcome of the set is not reported; TestGetAPConfig reads the configuration back.
        wifi.WifiSetAPConfiguration(apConfig);
    }
    
    private static void TestGetAPConfig(ESPInterop wifi)
    {
        var apConfig = new ESPHostedSoftAPConfig();
        // The struct is filled by reference, then every field, the password included, is printed,
        // followed by the struct's ToString.
        wifi.WifiGetAPConfiguration(ref apConfig);

        Console.WriteLine("Current AP Config:");
        Console.WriteLine("  SSID: " + apConfig.ssid);
        Console.WriteLine($"  SSID Hidden? {apConfig.ssidHidden}");
        Console.WriteLine("  Password: " + apConfig.password);
        Console.WriteLine($"  Channel: {apConfig.channel}");
        Console.WriteLine($"  Bandwidth: {apConfig.bandwidth}");
        Console.WriteLine($"  Encryption Mode: {apConfig.encryptionMode}");
        
        Console.WriteLine();
        Console.WriteLine(apConfig.ToString());
    }
    #endregion
}
