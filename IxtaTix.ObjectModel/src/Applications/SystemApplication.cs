/*
 * Describes the system manager application to the configuration model. The constructor registers
 * the application's actions, events, variables, reserved strings, lists and one script object on
 * the collections inherited from HardwareApplication. When the application is found, Initialize
 * makes sure its data is a SystemData holding at least one network setup before the base class
 * runs. Configuration generation stamps a creation time, and Validate keeps the tool file-name and
 * version strings and the ignition status variable in line with the current configuration, then
 * validates each network setup. GetActionList builds the choice lists for actions whose data type
 * is NetworkType, USBPortNumber or TouchFirmwareType.
 */
using System;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using System.Collections.Generic;
using Ahsoka.Utility;
using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications;

/// <summary>
/// Adds no state of its own beyond the registrations made in the constructor; all data lives in the
/// SystemData read back through GetAppData.
/// </summary>
public class SystemApplication :  HardwareApplication
{
    #region Constructors
    		
    /// <summary>
    /// Passes the System application type and the "System Manager" name to the base, then fills the
    /// inherited collections; actions created with EMPTY_TYPE carry no action data.
    /// </summary>
    public SystemApplication() : base(ApplicationTypes.System, "System Manager")
    {           	
        Actions.Add(new HardwareAction("Update Backlight", EMPTY_TYPE, "") { ActionDataHelpText = "Update the backlight level to match the backlight variable." });
        Actions.Add(new HardwareAction("Update Config", EMPTY_TYPE, "") { ActionDataHelpText = "Update the configuration to match the ConfigChoice variable.  Requires restart." });

        Actions.Add(new HardwareAction("Update Clock", EMPTY_TYPE, "") { ActionDataHelpText = "Update the system clock to match clock variables." });
        Actions.Add(new HardwareAction("Backlight On", EMPTY_TYPE, "") { ActionDataHelpText = "Turn on the backlight." });
        Actions.Add(new HardwareAction("Backlight Off", EMPTY_TYPE, "") { ActionDataHelpText = "Turn off the backlight." });
        Actions.Add(new HardwareAction("Update WiFi Server List", EMPTY_TYPE, "") { ActionDataHelpText = "Scans for available wifi networks" });
        // NetworkType is matched in GetActionList, so the choices for this action are the network
        // setups held in the SystemData, one per entry.
        Actions.Add(new HardwareAction("Switch Network", NetworkType, "") { ActionDataHelpText = "Change to a different network setup." });
        Actions.Add(new HardwareAction("Update Heater", EMPTY_TYPE, "") { ActionDataHelpText = "Enable or disable the heater based on the HeaterEnabled variable." });
        // TouchFirmwareType makes GetActionList offer the touch tunes from the current display
        // hardware definition.
        Actions.Add(new HardwareAction("Update Touch Firmware", TouchFirmwareType, "") { ActionDataHelpText = "Update Touch firmware." });
        Actions.Add(new HardwareAction("Start System Logging", EMPTY_TYPE, "") { ActionDataHelpText = "Start watching for crashed applications and logging system information." });
        Actions.Add(new HardwareAction("Stop System Logging", EMPTY_TYPE, "") { ActionDataHelpText = "Stop watching for crashed applications and dump all logging information to the USB stick." });
        // Both USB actions use USBPortNumber, for which GetActionList offers one item per USBPort
        // member, currently USBPort0 and USBPort1.
        Actions.Add(new HardwareAction("Turn On USB", USBPortNumber, "") { ActionDataHelpText = "Turn on USB x.", IncludedHardware = M2HardwareList });
        Actions.Add(new HardwareAction("Turn Off USB", USBPortNumber, "") { ActionDataHelpText = "Turn off USB x.", IncludedHardware = M2HardwareList });
        // Per its help text this action pairs with the "Network.Password" reserved string
        // registered below and with the WiFi network list.
        Actions.Add(new HardwareAction("Connect New Wifi Network", EMPTY_TYPE, "") { ActionDataHelpText = "Connects and saves the network information of the currently selected item in the wifi server list using the current value of the password string variable", IncludedHardware = M2HardwareList });
        Actions.Add(new HardwareAction("Connect Saved Wifi Network", EMPTY_TYPE, "") { ActionDataHelpText = "Connects to the currently selected item in the saved wifi network list", IncludedHardware = M2HardwareList });
        Actions.Add(new HardwareAction("Disconnect Wifi Network", EMPTY_TYPE, "") { ActionDataHelpText = "Disconnects from the currently connected wifi network", IncludedHardware = M2HardwareList });
        Actions.Add(new HardwareAction("Delete Saved Wifi Network", EMPTY_TYPE, "") { ActionDataHelpText = "Deletes the currently selected item in the saved wifi network list", IncludedHardware = M2HardwareList });
        Actions.Add(new HardwareAction("Clear Saved Wifi Networks", EMPTY_TYPE, "") { ActionDataHelpText = "Clears the saved wifi network list", IncludedHardware = M2HardwareList });
        Actions.Add(new HardwareAction("Update Backlight w/o Saving", EMPTY_TYPE, "") { ActionDataHelpText = "Update the backlight level to match the backlight variable without saving.",IncludedHardware = M2HardwareList});
        Actions.Add(new HardwareAction("Enable USB Load Shedding", EMPTY_TYPE, "") { ActionDataHelpText = "Disables the USB power circuit to reduce power consumption.  Requires restart to regain USB functionality." });
        Actions.Add(new HardwareAction("Change Wifi Country", EMPTY_TYPE, "") { ActionDataHelpText = "Set the country in which this device is currently operating.", IncludedHardware = M2HardwareList });
        Actions.Add(new HardwareAction("Stop Wifi Scanning", EMPTY_TYPE, "") { ActionDataHelpText = "Stop scanning for wifi networks.", IncludedHardware = M2HardwareList });
        Actions.Add(new HardwareAction("Scan Usb Devices", EMPTY_TYPE, "") { ActionDataHelpText = "Updates USB Device List" });

        // Each event is stored under a short key, while the HardwareEvent carries the dotted name
        // such as "Sys.IgnitionOn".
        Events.Add("ignitionOn",new HardwareEvent("Sys.IgnitionOn")) ;
        Events.Add("ignitionOff",new HardwareEvent("Sys.IgnitionOff")) ;
        Events.Add("gpuFault",new HardwareEvent("Sys.GpuFault")) ;
        Events.Add("switchFail",new HardwareEvent("Network.SwitchFail"));
        Events.Add("switchPass",new HardwareEvent("Network.SwitchPass"));
        Events.Add("touchUpdateSuccess",new HardwareEvent("Touch.UpdateSuccess"));
        Events.Add("touchUpdateFail",new HardwareEvent("Touch.UpdateFail"));
        Events.Add("signalUsbUnsupportedDevice",new HardwareEvent("USB.SignalUnsupportedDevice"));
        Events.Add("signalUsbDeviceNoResponse",new HardwareEvent("USB.SignalDeviceNoResponse"));
        Events.Add("incorrectPsk",new HardwareEvent("Network.IncorrectPsk"));
        Events.Add("signalUsbHubNotSupported",new HardwareEvent("USB.SignalHubNotSupported"));
        Events.Add("gpsAntennaShortCircuit",new HardwareEvent("Sys.GpsAntennaFault"));


        // The day and night brightness variables sit beside the Day/Night mode variable, which the
        // backlight actions above describe as their source.
        Variables.Add("mode", new HardwareVariable("Day/Night", 1, true));
        Variables.Add("brightness.1", new HardwareVariable("Brightness.Day", 90, true));
        Variables.Add("brightness.2", new HardwareVariable("Brightness.Night", 50, true));
        Variables.Add("app.1", new HardwareVariable("Version.App.1"));
        Variables.Add("app.2", new HardwareVariable("Version.App.2"));
        Variables.Add("app.3", new HardwareVariable("Version.App.3"));
        Variables.Add("app.4", new HardwareVariable("Version.App.4"));
        Variables.Add("app.partNumber", new HardwareVariable("Version.App.PartNumber"));
        Variables.Add("os.1", new HardwareVariable("Version.Os.1"));
        Variables.Add("os.2", new HardwareVariable("Version.Os.2"));
        Variables.Add("os.3", new HardwareVariable("Version.Os.3"));
        Variables.Add("os.4", new HardwareVariable("Version.Os.4"));
        Variables.Add("os.partNumber", new HardwareVariable("Version.Os.PartNumber"));
        Variables.Add("loader.1", new HardwareVariable("Version.Loader.1"));
        Variables.Add("loader.2", new HardwareVariable("Version.Loader.2"));
        Variables.Add("loader.3", new HardwareVariable("Version.Loader.3"));
        Variables.Add("loader.4", new HardwareVariable("Version.Loader.4"));
        Variables.Add("loader.partNumber", new HardwareVariable("Version.Loader.PartNumber"));
        Variables.Add("hardware", new HardwareVariable("Id.Hardware"));
        Variables.Add("FeatureCodes", new HardwareVariable("Id.FeatureCodes"));
        // Per the "Update Config" help text, this choice variable drives a configuration change
        // that only takes effect after restart.
        Variables.Add("config", new HardwareVariable("ConfigurationChoice", 0, true));
        // The logo variable's name comes from StartupApplication, so both applications refer to
        // one variable name.
        Variables.Add("logo", new HardwareVariable(StartupApplication.LogoChoiceVariableName));
        Variables.Add("PartNumber", new HardwareVariable("Id.PartNumber"));
        Variables.Add("SerialNumber", new HardwareVariable("Id.SerialNumber"));
        // The RealTimeClock read values come first; the RealTimeClock.Set variables that follow
        // are a separate group, and the "Update Clock" action refers to the clock variables in
        // general.
        Variables.Add("rtc.second", new HardwareVariable("RealTimeClock.Second"));
        Variables.Add("rtc.minute", new HardwareVariable("RealTimeClock.Minute"));
        Variables.Add("rtc.hour", new HardwareVariable("RealTimeClock.Hour"));
        Variables.Add("rtc.day", new HardwareVariable("RealTimeClock.Day"));
        Variables.Add("rtc.month", new HardwareVariable("RealTimeClock.Month"));
        Variables.Add("rtc.year", new HardwareVariable("RealTimeClock.Year"));
        Variables.Add("rtc.dow", new HardwareVariable("RealTimeClock.DayOfWeek"));
        Variables.Add("rtc.is.available", new HardwareVariable("RealTimeClock.IsAvailable"));
        Variables.Add("rtc.set.second", new HardwareVariable("RealTimeClock.Set.Second"));
        Variables.Add("rtc.set.minute", new HardwareVariable("RealTimeClock.Set.Minute"));
        Variables.Add("rtc.set.hour", new HardwareVariable("RealTimeClock.Set.Hour"));
        Variables.Add("rtc.set.day", new HardwareVariable("RealTimeClock.Set.Day"));
        Variables.Add("rtc.set.month", new HardwareVariable("RealTimeClock.Set.Month"));
        Variables.Add("rtc.set.year", new HardwareVariable("RealTimeClock.Set.Year"));
        Variables.Add("cpu.usage", new HardwareVariable("Cpu.Usage"));
        Variables.Add("cpu.free.memory", new HardwareVariable("Cpu.FreeMemory"));
        // Unlike most variables here, the CPU temperature gives a unit ("C") and is limited to the
        // M2HardwareList hardware.
        Variables.Add("cpu.temp", new HardwareVariable("Cpu.Temperature", 0, false, "C") { IncludedHardware = M2HardwareList });
        Variables.Add("config.1", new HardwareVariable("Version.Config.1"));
        Variables.Add("config.2", new HardwareVariable("Version.Config.2"));
        Variables.Add("config.3", new HardwareVariable("Version.Config.3"));
        Variables.Add("config.UniqueID", new HardwareVariable("Version.Config.UniqueID"));
        Variables.Add("Configuration.Identifier", new HardwareVariable("Configuration.Identifier"));
        Variables.Add("network.start", new HardwareVariable("Network.StartTime", 5));
        Variables.Add("network.status", new HardwareVariable("Network.StatusFlags", 0));
        Variables.Add("heaterEnabled", new HardwareVariable("HeaterEnabled", 1));
        Variables.Add("rtc.localtime", new HardwareVariable("RealTimeClock.LocalTime"));
        Variables.Add("rtc.timezone", new HardwareVariable("RealTimeClock.TimeZone", 0, true));
        // OnGenerateConfiguration does not touch this variable, but Validate forces the
        // configuration variable named System.IgnitionStatus to DoNotSave.
        Variables.Add("ignitionstatus", new HardwareVariable("System.IgnitionStatus", 0, false, "raw") { IncludedHardware = M2HardwareList });
        Variables.Add("cpu.frequency", new HardwareVariable("Cpu.Frequency", 0, false, "Hz") { IncludedHardware = M2HardwareList });
        Variables.Add("blackoutmode.enabled", new HardwareVariable("BlackoutMode.Enabled", 0, false, "raw") { IncludedHardware = M2HardwareList });
        Variables.Add("network.ethernet.status", new HardwareVariable("Network.Ethernet.StatusFlags", 0));
        Variables.Add("network.wifi.status", new HardwareVariable("Network.Wifi.StatusFlags", 0));
        // OnGenerateConfiguration writes the generation time into this variable in seconds since
        // 1970-01-01.
        Variables.Add("configTool.CreationEpochTime", new HardwareVariable("Version.ConfigTool.CreationEpochTime"));
        Variables.Add("cpu.PmicTemperature", new HardwareVariable("Cpu.PmicTemperature", 0));
        Variables.Add("system.alsValue", new HardwareVariable("System.ALSValue", 0));
        Variables.Add("system.autobrightness", new HardwareVariable("System.AutoBrightness", 0));
        // The value 4 given here matches the "US" entry added to the enumeration just below.
        Variables.Add("network.wifi.countryCode", new HardwareVariable("Network.WiFi.CountryCode", 4));
        // The enumeration is reached through the dictionary entry just added, so codes 0 to 4 map
        // to DE, FR, GB, JP and US on that same variable.
        var ccEnum = Variables["network.wifi.countryCode"].EnumerationValues;
        ccEnum.Add(0,"DE");
        ccEnum.Add(1,"FR");
        ccEnum.Add(2,"GB");
        ccEnum.Add(3,"JP");
        ccEnum.Add(4,"US");

        // The variable is held in a local so its enumeration can be filled after it is added; the
        // dictionary and the local refer to one object.
        var usbtestIndexEnum = new HardwareVariable("USB.VidPidTestIndex");
        Variables.Add("usb.vidpidtestindex",usbtestIndexEnum);
        
        // Index 0 maps to an empty label, index 5 is not listed, and 99 is labelled "Unsupported
        // Test".
        usbtestIndexEnum.EnumerationValues.Add(0,"");
        usbtestIndexEnum.EnumerationValues.Add(1,"Test SE0 NAK");
        usbtestIndexEnum.EnumerationValues.Add(2,"Test J");
        usbtestIndexEnum.EnumerationValues.Add(3,"Test K");
        usbtestIndexEnum.EnumerationValues.Add(4,"Test Packet");
        usbtestIndexEnum.EnumerationValues.Add(6,"Kill Stack");
        usbtestIndexEnum.EnumerationValues.Add(7,"SINGLE_STEP_GET_DEV_DESC");
        usbtestIndexEnum.EnumerationValues.Add(8,"SINGLE_STEP_GET_DEV_DESC_DATA");
        usbtestIndexEnum.EnumerationValues.Add(99,"Unsupported Test");
        
        Variables.Add("ManufactureDate", new HardwareVariable("Id.ManufactureDate"));
        Variables.Add("MagnetKey", new HardwareVariable("System.MagnetKey", 0));
        Variables.Add("G1eCpuTempOffset", new HardwareVariable("System.G1eCpuTempOffset", 0));
        
        // Validate keeps the FileName and Version reserved strings current, and
        // OnGenerateConfiguration sets CreationTime.
        ReservedStrings.Add("configTool.FileName", new HardwareReservedString("Version.ConfigTool.FileName"));
        ReservedStrings.Add("configTool.Version", new HardwareReservedString("Version.ConfigTool.Version"));
        ReservedStrings.Add("configTool.Title", new HardwareReservedString("Version.ConfigTool.Title"));
        ReservedStrings.Add("Network.MyIPAddress", new HardwareReservedString("Network.MyIPAddress"));
        // The dictionary key and the reserved string name differ here; lookups by name elsewhere
        // use "TouchFirmwareFileName".
        ReservedStrings.Add("Touch.FirmwareFileName", new HardwareReservedString("TouchFirmwareFileName"));
        ReservedStrings.Add("configTool.CreationTime", new HardwareReservedString("Version.ConfigTool.CreationTime"));
        ReservedStrings.Add("Network.Password", new HardwareReservedString("Network.MyConnectionPassword") { IncludedHardware = M2HardwareList });
        
        // Each list pairs a ListManagerType with a fixed row count: 50 rows for scanned, saved and
        // USB lists, 5 for connected network info.
        Lists.Add("WiFiNetworkListType", new HardwareList("WiFiNetworkListType") { ListType = ListManagerType.WiFiNetworksInfoType, ListRowCount = 50 });
        Lists.Add("ConnectedNetworkInfoType", new HardwareList("ConnectedNetworkInfoType") { ListType = ListManagerType.ConnectedWiFiNetworkInfoType, ListRowCount = 5 });
        Lists.Add("SavedWifiNetworkType", new HardwareList("SavedWifiNetworkType") { ListType = ListManagerType.SavedWifiNetworksType, ListRowCount = 50 });
        Lists.Add("UsbDevicesType", new HardwareList("UsbDevicesType") { ListType = ListManagerType.UsbDevicesType, ListRowCount = 50 });
        // Registers UsbDevice as a script object that is hidden from autocomplete and script
        // generation; its example text is read from the project resources.
        ProgrammingObjects.Add("UsbDevice", new ScriptInfo //usb device data 
            {
                HideFromAutocomplete = true,
                HideFromScriptGeneration = true, 
                ScriptItemSignature = "<b>UsbDevice</b>",
                ScriptItemName = "UsbDevice",
                ScriptItemDescription = "<i>An object that holds Usb Device info.</i>",
                ScriptItemExample = IxtaTix.ObjectModel.Properties.Resources.UsbDeviceExampleText
            }
            );
    }

    /// <summary>
    /// Runs for the found application entry and may replace its data object, so the base
    /// initialization that follows works on SystemData.
    /// </summary>
    protected override void Initialize(ApplicationInformation foundApp)
    {
        Arg.ValidateNotNull("foundApp", foundApp);

        //See if we need to set a default data type
        if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
        {
            // The check compares the exact type, so only a plain ApplicationDataEmpty is replaced,
            // not a type derived from it.
            foundApp.ApplicationDataEntity = new SystemData();
        }

        //Make sure there is a network data collection
        var appData = (foundApp.ApplicationDataEntity as SystemData);
        // Defaults are added only when the list is empty, so network setups that already exist are
        // left as they are.
        if (appData.NetworkData.Count == 0)
        {
            //Add default ethernet data
            var ethernetData = new NetworkSetupData
            {
                NetworkName = "Ethernet Client",
                DefaultNetwork = true,
                NetworkSetupType = NetworkSetupType.Client,
                ClientIPSetup = new IPSetupData()
            };
            // The three client address fields are each marked with OwnsVariable before their
            // values are assigned below.
            ethernetData.ClientIPSetup.IPAddress.OwnsVariable = true;
            ethernetData.ClientIPSetup.SubnetMask.OwnsVariable = true;
            ethernetData.ClientIPSetup.GatewayIP.OwnsVariable = true;

            ethernetData.ClientIPAddress = "192.168.0.2";
            ethernetData.ClientSubnetMask = "255.255.255.0";
            ethernetData.ClientGatewayIP = "192.168.0.1";
            ethernetData.ClientUseDHCP = false;

            appData.NetworkData.Add(ethernetData);
        }

        // Called last so the base class sees the SystemData and its network setup put in place
        // above.
        base.Initialize(foundApp);
    }

    /// <summary>
    /// Reads the configuration through ConfigurationService instead of the passed-in root, and only
    /// writes the two creation-time values.
    /// </summary>
    protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
    {
        // One UTC snapshot feeds both values so the number and the text name the same instant.
        var now = DateTime.UtcNow;
        //Save the creation time in as a variable and a reserved string
        var creationEpochTime = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FindByName("Version.ConfigTool.CreationEpochTime") as Variable;
        // TotalSeconds is a double and keeps fractions, e.g. 90.5 seconds after 1970-01-01 00:00
        // gives 90.5; nothing is written if no Variable has that name.
        if (creationEpochTime != null) creationEpochTime.InitialValue = now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        
        var creationTime = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FindByName("Version.ConfigTool.CreationTime") as ReservedString;
        // The "u" format gives universal sortable text such as "2000-01-02 03:04:05Z".
        if (creationTime != null) creationTime.DefaultValue = now.ToString("u");
    }
    
    /// <summary>
    /// Runs the base checks first, then rewrites reserved strings and a variable in the current
    /// configuration before validating the network setups.
    /// </summary>
    public override void Validate(ValidationItemCollection validationItems)
    {
        base.Validate(validationItems);
        
        //Make sure the configtool file name matches the config file name
        foreach(var rs in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings)
        {
            if (rs.Name == "Version.ConfigTool.FileName")
            {
                // Keeps the file-name string equal to the current configuration's file name
                // without its extension, assigning only when the two differ.
                if (rs.DefaultValue != ConfigurationService.CurrentConfiguration.FileNameWithoutExtension) rs.DefaultValue = ConfigurationService.CurrentConfiguration.FileNameWithoutExtension;
            }
            else if (rs.Name == "Version.ConfigTool.Version")
            {
                var softwareVersion = System.Reflection.Assembly.GetAssembly(typeof(HardwareDefinitionBase)).GetName().Version.ToString();
                if (rs.DefaultValue != softwareVersion) rs.DefaultValue = softwareVersion;
            }
        }
        
        //Validate the ignition status variable and make sure that it is marked to not be persisted
        var ignitionStatusVar = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FindByName("System.IgnitionStatus") as Variable;
        // Applies only when a Variable with this name exists; if so it ends up not persisted
        // whatever was set before.
        if (ignitionStatusVar != null && ignitionStatusVar.PersistanceEnum != VariablePersistance.DoNotSave) ignitionStatusVar.PersistanceEnum = VariablePersistance.DoNotSave;

        // The direct cast requires the application data to be SystemData, which Initialize sets
        // up; each setup adds its findings to the same collection.
        foreach (var setupData in ((SystemData)GetAppData()).NetworkData)
        {
            setupData.Validate(validationItems, null);
        }
    }

    #endregion

    /// <summary>
    /// These strings are action data types: the constructor attaches them to actions and
    /// GetActionList compares against them to pick a choice list.
    /// </summary>
    public static readonly string NetworkType = "NetworkType";
    public static readonly string TouchFirmwareType = "TouchFirmwareType";
    public static readonly string USBPortNumber = "USBPortNumber";
    /// <summary>
    /// GetActionList enumerates these members, so a member added here becomes another USB port
    /// choice.
    /// </summary>
    private enum USBPort
    {
        USBPort0,
        USBPort1
    }
    
    #region UI

    public override List<Type> UserInterfaceTypes
    {
        // Types are resolved by assembly-qualified name, so this assembly needs no compile-time
        // reference to the client; Type.GetType returns null for a name it cannot load, and a new
        // list is built on every read.
        get { return new List<Type>(new[] { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.SystemAppPanel, IxtaTix.WindowsClient"), Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.NetworkPanel, IxtaTix.WindowsClient") }); }
    }

    /// <summary>
    /// Returns a choice list for the three data types defined in this class and hands any other
    /// type to the base implementation.
    /// </summary>
    public override ConfigListItemCollection GetActionList(string actionDataType)
    {
        if (actionDataType == NetworkType) //return actions enabled in the configuration
        {
            var networkList = new ConfigListItemCollection();
            var sd = GetAppData() as SystemData;
            foreach (NetworkSetupData network in sd.NetworkData)
            {
                // Each item shows the network name, uses the GUID string for both stored values,
                // and carries the entry's position found by IndexOf.
                networkList.Add(new ConfigListItem(network.NetworkName, network.GuidAsString,
                    network.GuidAsString, sd.NetworkData.IndexOf(network)));
            }
            return networkList;
        }
        if (actionDataType == USBPortNumber)
        {
            var usbPortNumbers = new ConfigListItemCollection();
            foreach (var value in Enum.GetValues(typeof(USBPort)))
            {
                // All three text fields use the member name, e.g. "USBPort1", and the enum value
                // is also stored in Tag.
                usbPortNumbers.Add(new ConfigListItem(value.ToString(), value.ToString(), value.ToString(), (USBPort)value)
                {
                    Tag = (USBPort)value
                });
            }
            return usbPortNumbers;
        }
        if (actionDataType == TouchFirmwareType)//return touch firmware types from touch firmware
        {
            var customTouchList = new ConfigListItemCollection();
            // Casts the current hardware definition to DisplayHardwareDefinitionBase, so this
            // branch needs display hardware to be selected.
            foreach (CustomTouchFirmwareType customTouch in ((DisplayHardwareDefinitionBase)ConfigurationService.CurrentConfiguration.HardwareDefinition).ScreenCapabilities.TouchTunes)
            {
                // Keeps only tunes above TouchNone whose numeric value is below 1000; the item
                // shows the enum description and stores the name and the number as text.
                if (customTouch > CustomTouchFirmwareType.TouchNone && (int)customTouch < 1000)
                    customTouchList.Add(new ConfigListItem(customTouch.GetDescription(), customTouch.ToString(),
                        ((int)customTouch).ToString(), customTouch));
            }
            return customTouchList;
        }
        // Data types other than the three above, including EMPTY_TYPE, get whatever list the base
        // class provides.
        return base.GetActionList(actionDataType);
    }

    #endregion

}
