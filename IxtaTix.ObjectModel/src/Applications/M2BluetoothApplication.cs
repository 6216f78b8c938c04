/*
 * Describes a Bluetooth hardware application as data: the constructor fills the action, event,
 * variable, reserved-string and list collections inherited from HardwareApplication, giving many
 * variables labelled enumeration values. Each action carries a data-type string, and GetActionList
 * turns that string back into the choices offered for the action, reading adapter profiles from
 * the application data for the device-index type. Initialize replaces an ApplicationDataEmpty
 * entity with BluetoothDataM2 before calling the base setup, and BluetoothDataM2 is the type the
 * device-index branch casts to. Validate runs the base checks and then has the configured
 * Bluetooth application's data validate itself.
 */
using System;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using IxtaTix.Core.ObjectModel;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Everything here is set up in the constructor or computed on request, so an instance holds no
    /// state beyond what the base collections store.
    /// </summary>
    public class M2BluetoothApplication : HardwareApplication
    {
        /// <summary>
        /// These strings are the action data types given to HardwareAction below, and GetActionList
        /// compares against them to decide which choices to return, so renaming one changes which
        /// branch its actions reach.
        /// </summary>
        public const string TimeoutsData = "Timeouts";
        /// <summary>
        /// GetActionList matches this with Contains, not equality, so any data-type string that
        /// includes it as a substring also gets the adapter-profile list.
        /// </summary>
        public const string BluetoothDeviceIndex = "BluetoothDeviceIndex";

        /// <summary>
        /// Also matched with Contains in GetActionList, so a longer type string containing this
        /// text still yields the two enable-mode choices.
        /// </summary>
        public const string BluetoothEnableMode = "BluetoothEnableMode";
        /// <summary>
        /// Used as the name of the chipType variable, so code outside this class can find that
        /// variable by this name.
        /// </summary>
        public const string ChipTypeVariableName = "Bluetooth.ChipType";
        /// <summary>
        /// GetActionList has no branch for this or for SendNotificationDataType, so their choices
        /// come from the base implementation; the actions using them also set ActionDataType.
        /// </summary>
        public const string TxTestDataType = "M2BluetoothTxTestData";
        public const string Keytones = "Keytones";
        public const string PromoteData = "Promote";
        public const string HoldData = "HoldData";
        public const string TestMode = "TestMode";
        public const string SendNotificationDataType = "SendNotificationData";
        public const string PBAPData = "PBAPData";

        /// <summary>
        /// The panel type is resolved by its assembly-qualified name on every get, and Type.GetType
        /// returns null when that assembly or type cannot be loaded, so the list can hold a single
        /// null element.
        /// </summary>
        public override List<Type> UserInterfaceTypes => new List<Type>() { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.BluetoothSettingsM2Panel, IxtaTix.WindowsClient") };

        /// <summary>
        /// Passes the application type and display name to the base constructor, which supplies the
        /// Actions, Events, Variables, ReservedStrings and Lists collections filled below.
        /// </summary>
        public M2BluetoothApplication() : base(ApplicationTypes.BTApp, "Bluetooth Profile Manager (M2)")
        {
            OnlyInAllInstallation = false;

            // Each HardwareAction takes a name, a data-type string and an empty third argument;
            // the data-type string picks the GetActionList branch that supplies this action's
            // choices.
            Actions.Add(new HardwareAction("Enable Bluetooth", BluetoothEnableMode, "")
            { ActionDataHelpText = "Enable the Bluetooth." });

            // EMPTY_TYPE comes from the base class; actions using it have no branch here and fall
            // through to base.GetActionList.
            Actions.Add(new HardwareAction("Disable Bluetooth", EMPTY_TYPE, "")
            { ActionDataHelpText = "Disable the Bluetooth." });

            // Actions typed with BluetoothDeviceIndex get one choice per BluetoothDeviceSetup
            // profile in BluetoothDataM2, so the choices follow whatever profiles the application
            // data currently holds.
            Actions.Add(new HardwareAction("Select Bluetooth Adapter", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Selects which adapter is currently selected." });

            // TimeoutsData makes GetActionList offer the whole numbers 1 to 15 as choices.
            Actions.Add(new HardwareAction("Start to Poll for Devices", TimeoutsData, "")
            { ActionDataHelpText = "Start to poll Bluetooth device in the desired time interval.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Stop Polling for Devices", EMPTY_TYPE, "")
            { ActionDataHelpText = "Stop polling Bluetooth devices", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Start to Auto Connect Devices", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Start to searching to auto connect Bluetooth device in the desired time interval." });

            Actions.Add(new HardwareAction("Stop Auto Connecting Devices", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Stop searching to auto connect Bluetooth devices" });

            Actions.Add(new HardwareAction("Pair", EMPTY_TYPE, "")
            { ActionDataHelpText = "Pair a device", OnlyInAllRelease = true });


            Actions.Add(new HardwareAction("Unpair", EMPTY_TYPE, "")
            { ActionDataHelpText = "Unpair a device" });

            Actions.Add(new HardwareAction("Connect", EMPTY_TYPE, "")
            { ActionDataHelpText = "Connect the Bluetooth device." });

            Actions.Add(new HardwareAction("Disconnect", EMPTY_TYPE, "")
            { ActionDataHelpText = "Disconnect the Bluetooth device." });

            Actions.Add(new HardwareAction("Clear All Pairs", EMPTY_TYPE, "")
            { ActionDataHelpText = "Clear all the pairs" });

            Actions.Add(new HardwareAction("Change Device Name", EMPTY_TYPE, "")
            { ActionDataHelpText = "Change Bluetooth Device Name" });

            // PromoteData offers two choices, Move Up with value 0 and Move to Top with value 1.
            Actions.Add(new HardwareAction("Promote Selected Device", PromoteData, "")
            { ActionDataHelpText = "Update the priority values based on current ordinal." });

            Actions.Add(new HardwareAction("Clear Polling List", EMPTY_TYPE, "")
            { ActionDataHelpText = "Clears list of discovered devices found during last poll for devices.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Answer", EMPTY_TYPE, "")
            { ActionDataHelpText = "Answer an incoming call.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Hangup", EMPTY_TYPE, "")
            { ActionDataHelpText = "Hangup the current call.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Dial", EMPTY_TYPE, "")
            { ActionDataHelpText = "Dial a number and begin a call.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Redial", EMPTY_TYPE, "")
            { ActionDataHelpText = "Redial the last number.", OnlyInAllRelease = true });

            // Both PBAP actions share PBAPData, whose choices carry ListManagerType values that
            // match the phone book, missed call and incoming call lists registered at the end of
            // the constructor.
            Actions.Add(new HardwareAction("PBAP Sync Phone List", PBAPData, "")
            { ActionDataHelpText = "Get phone book or call history.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("PBAP Erase Phone List", PBAPData, "")
            { ActionDataHelpText = "Clear phone book or call history locally not on the remote device", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("HFP Send to Phone", EMPTY_TYPE, "") { OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("HFP Switch to HeadSet", EMPTY_TYPE, "") { OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Enable Headset Audio", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Enable Headset Audio Output", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Disable Headset Audio", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Disable Headset Audio Output", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Voice Dial Enabled", EMPTY_TYPE, "") { OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Voice Dial Disabled", EMPTY_TYPE, "") { OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("MAP Send Text Message", EMPTY_TYPE, "")
            { ActionDataHelpText = "Send a text message.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("MAP Sync Text Messages", EMPTY_TYPE, "")
            { ActionDataHelpText = "Sync text messages.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("MAP Mark As Read", EMPTY_TYPE, "")
            { ActionDataHelpText = "Mark Text as Read.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("MAP Mark As Deleted", EMPTY_TYPE, "")
            { ActionDataHelpText = "Mark Text as Deleted.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("RefreshLoggingEnabled", EMPTY_TYPE, "") { ActionDataHelpText = "Update logger settings." });

            Actions.Add(new HardwareAction("Disable Bluetooth Audio", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Disable and Turn off Audio Profiles" });

            Actions.Add(new HardwareAction("Enable Bluetooth Audio", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Enable and Turn On Audio Profiles...if connected" });

            Actions.Add(new HardwareAction("Update Headset Volume", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Send latest headset volume to the headset", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Get RSSI", EMPTY_TYPE, "")
            { ActionDataHelpText = "Get RSSI value of the currently connected device" });

            Actions.Add(new HardwareAction("Disconnect SPP", EMPTY_TYPE, "")
            { ActionDataHelpText = "Disconnect SPP for the currently connected device", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Connect Intercom", EMPTY_TYPE, "")
            { ActionDataHelpText = "Connect Driver's headset with Passenger's", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("DisConnect Intercom", EMPTY_TYPE, "")
            { ActionDataHelpText = "Disconnect Driver's headset with Passenger's", OnlyInAllRelease = true });

            // Unlike the other actions, this one is limited to HardwareApplication.M2HardwareList
            // through IncludedHardware and names M2BluetoothTxTestData as its data class.
            Actions.Add(new HardwareAction("Start Tx Test", TxTestDataType, "") { ActionDataHelpText = "Start Bluetooth Tx Text", IncludedHardware = HardwareApplication.M2HardwareList, ActionDataType = typeof(M2BluetoothTxTestData), OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Disable Bluetooth iAP", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Disable and Turn off iAP Profile", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Enable Bluetooth iAP", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Enable and Turn On iAP Profile...if connected", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("Start Discoverable Mode ", EMPTY_TYPE, "")
            { ActionDataHelpText = "Set display discoverable for the desired time interval." });

            Actions.Add(new HardwareAction("Stop Discoverable Mode", EMPTY_TYPE, "")
            { ActionDataHelpText = "Set display to not be discoverable" });

            // TestMode offers Enabled (1), Disabled (0) and Receive (2), listed in that order, so
            // a choice's position does not equal its value.
            Actions.Add(new HardwareAction("Update Test Mode ", TestMode, "")
            { ActionDataHelpText = "Start or update test with specified test values." });

            // HoldData offers five choices whose values 0 to 4 match the digit at the end of each
            // choice's second string.
            Actions.Add(new HardwareAction("Hold", HoldData, "")
            { ActionDataHelpText = "Send hold command.", OnlyInAllRelease = true });

            Actions.Add(new HardwareAction("LaunchApp", BluetoothDeviceIndex, "")
            { ActionDataHelpText = "Launch Application on iPhone.", OnlyInAllRelease = true });

            // The data class is named through ActionDataType, and the data-type string has no
            // GetActionList branch.
            Actions.Add(new HardwareAction("Send Notification", SendNotificationDataType, "")
            { ActionDataHelpText = "Send Notification.", ActionDataType = typeof(SendNotificationData) });

            Actions.Add(new HardwareAction("Stop Selected BT Test", EMPTY_TYPE, "")
            { ActionDataHelpText = "Stop Selected Bluetooth Test" });

            // Keytones offers values 0 to 9 for the digits, 10 for the pound key and 11 for the
            // star key.
            Actions.Add(new HardwareAction("Play Keypad Tone", Keytones, "")
            { ActionDataHelpText = "Play the tone for the selected key" });

            Actions.Add(new HardwareAction("Mute Call Mic", EMPTY_TYPE, "")
            { ActionDataHelpText = "Mute Headset Mic Audio" });

            Actions.Add(new HardwareAction("Un-Mute Call Mic", EMPTY_TYPE, "")
            { ActionDataHelpText = "Un-Mute Headset Mic Audio" });

            // Events are keyed by a short name and built with a dotted name; requestToPair also
            // declares BluetoothDevice as its event data type.
            Events.Add("ready", new HardwareEvent("Bluetooth.Ready"));
            Events.Add("requestToPair", new HardwareEvent("Bluetooth.RequestToPair") { EventDataType = typeof(BluetoothDevice), OnlyInAllRelease = true });
            Events.Add("pairFail", new HardwareEvent("Bluetooth.PairingFail"));
            Events.Add("pairOk", new HardwareEvent("Bluetooth.PairingOk"));
            Events.Add("pollDone", new HardwareEvent("Bluetooth.PollingDone") { OnlyInAllRelease = true });
            Events.Add("error", new HardwareEvent("Bluetooth.Error"));
            Events.Add("pbookReadOk", new HardwareEvent("Bluetooth.PhonebookReadOk"));
            Events.Add("pbookReadFail", new HardwareEvent("Bluetooth.PhonebookReadFail"));

            // Variables are keyed by a short name and built with a dotted name; EnumerationValues
            // attached afterwards map integer values to display labels.
            Variables.Add("status", new HardwareVariable("Bluetooth.Status", 0, false));

            // For status, 0 is labelled Enabled and 1 Disabled; other variables below use their
            // own mappings, so each table has to be read on its own.
            var btStatusVariable = Variables["status"].EnumerationValues;
            btStatusVariable.Add(0, "Enabled");
            btStatusVariable.Add(1, "Disabled");

            Variables.Add("selectedAdapter", new HardwareVariable("Bluetooth.SelectedAdapter", 0, false) { OnlyInAllRelease = true });
            Variables.Add("serialNumber", new HardwareVariable("Id.SerialNumber") { OnlyInAllRelease = true });
            Variables.Add("PartNumber", new HardwareVariable("Id.PartNumber") { OnlyInAllRelease = true });
            Variables.Add("CallStates", new HardwareVariable("Bluetooth.CallStates", 0) { OnlyInAllRelease = true });

            // Call states run from 0 for not in a call through 5, splitting an active call into
            // on-display (4) and on-handset (5).
            var btCallStatusVariable = Variables["CallStates"].EnumerationValues;
            btCallStatusVariable.Add(0, "Not In Call");
            btCallStatusVariable.Add(1, "Outgoing Call Setup");
            btCallStatusVariable.Add(2, "Incoming Call Setup");
            btCallStatusVariable.Add(3, "Call Ringing");
            btCallStatusVariable.Add(4, "In Call (On Display)");
            btCallStatusVariable.Add(5, "In Call (On Handset)");

            // Connection states are labelled 0 to 3, from Disconnected to Connected.
            Variables.Add("ConnectionStates", new HardwareVariable("Bluetooth.ConnectionStates", 0) { OnlyInAllRelease = true });

            var btConnectionStatusVariable = Variables["ConnectionStates"].EnumerationValues;
            btConnectionStatusVariable.Add(0, "Disconnected");
            btConnectionStatusVariable.Add(1, "Disconnecting");
            btConnectionStatusVariable.Add(2, "Connecting");
            btConnectionStatusVariable.Add(3, "Connected");

            // Source types 1 to 3 label call-history kinds and 4 to 7 label phone-number kinds,
            // with 0 as Unknown.
            Variables.Add("PhonebookEntrySourceTypes", new HardwareVariable("Bluetooth.PhonebookEntrySourceTypes", 0) { OnlyInAllRelease = true });

            var btPhonebookEntryVariable = Variables["PhonebookEntrySourceTypes"].EnumerationValues;
            btPhonebookEntryVariable.Add(0, "Unknown");
            btPhonebookEntryVariable.Add(1, "Received Call");
            btPhonebookEntryVariable.Add(2, "Dialed Call");
            btPhonebookEntryVariable.Add(3, "Missed Call");
            btPhonebookEntryVariable.Add(4, "Home");
            btPhonebookEntryVariable.Add(5, "Work");
            btPhonebookEntryVariable.Add(6, "Cell");
            btPhonebookEntryVariable.Add(7, "Other");

            // The logging labels below are keyed by distinct powers of two, so several of them can
            // be OR-ed into one integer without overlap; for example 1 | 8 = 9 holds only Error
            // and Pairing Logging.
            Variables.Add("LoggingEnabled", new HardwareVariable("Bluetooth.LoggingEnabled", 15, true, "raw"));

            var btLoggingEnabledVariable = Variables["LoggingEnabled"].EnumerationValues;
            btLoggingEnabledVariable.Add(0, "None");
            btLoggingEnabledVariable.Add(1, "Error Logging");
            btLoggingEnabledVariable.Add(2, "Device Logging");
            btLoggingEnabledVariable.Add(4, "Connection Logging");
            btLoggingEnabledVariable.Add(8, "Pairing Logging");
            btLoggingEnabledVariable.Add(16, "Audio Logging");
            btLoggingEnabledVariable.Add(32, "Phone Logging");
            btLoggingEnabledVariable.Add(64, "Text Logging");
            btLoggingEnabledVariable.Add(128, "Audio Packet Logging");
            btLoggingEnabledVariable.Add(256, "Verbose Logging");
            btLoggingEnabledVariable.Add(512, "Stack Logging (Requires Reboot");

            // The chipType labels are not written by hand but generated from the
            // M2BluetoothChipType enum, so a new enum member gets a label without touching this
            // code.
            Variables.Add("chipType", new HardwareVariable(ChipTypeVariableName, 1) { OnlyInAllRelease = true });

            // Enum.GetValues returns boxed enum values, so each item is cast back to
            // M2BluetoothChipType before converting to int for the key, and ToString yields the
            // member name as the label.
            var chipTypes = Enum.GetValues(typeof(M2BluetoothChipType));
            foreach (var item in chipTypes)
            {
                Variables["chipType"].EnumerationValues.Add((int)((M2BluetoothChipType)item), item.ToString());
            }

            Variables.Add("rssi", new HardwareVariable("Bluetooth.Rssi"));

            Variables.Add("BT111DisableInternal", new HardwareVariable("Bluetooth.BT111DisableInternal", 0, true) { OnlyInAllRelease = true });

            Variables.Add("Bluetooth.IapDataReceived", new HardwareVariable("Bluetooth.IapDataReceived", 0) { OnlyInAllRelease = true });

            // Discoverable uses the same mapping as status, 0 for Enabled and 1 for Disabled.
            var btDiscoverable = new HardwareVariable("Bluetooth.Discoverable", 0, false);
            Variables.Add("discoverable", btDiscoverable);

            var btDiscoverableDict = Variables["discoverable"].EnumerationValues;
            btDiscoverableDict.Add(0, "Enabled");
            btDiscoverableDict.Add(1, "Disabled");

            // The variable is stored under the key connectable and named
            // Bluetooth.ConnectableOnStartup; its labels state that a change needs a restart.
            var btDiscoverableIdle = new HardwareVariable("Bluetooth.ConnectableOnStartup", 1, true);
            Variables.Add("connectable", btDiscoverableIdle);

            var btConnectable = Variables["connectable"].EnumerationValues;
            btConnectable.Add(0, "Enabled (Requires Restart)");
            btConnectable.Add(1, "Disabled (Requires Restart)");

            // For the launch alert, 0 labels launching with an alert and 1 launching without one.
            var btAutoLaunchAlert = new HardwareVariable("Bluetooth.iAP.LaunchApplication.Alert", 1, true);
            Variables.Add("autoLaunchAlert", btAutoLaunchAlert);

            var btAutoLaunchAlertOptions = Variables["autoLaunchAlert"].EnumerationValues;
            btAutoLaunchAlertOptions.Add(0, "Launch With Alert");
            btAutoLaunchAlertOptions.Add(1, "Launch Without User Alert");

            // The updating list mapping is reversed from status and discoverable: here 0 is
            // Disabled and 1 is Enabled.
            var btUpdatingList = new HardwareVariable("Bluetooth.UpdatingList", 1, true);
            Variables.Add("updatingList", btUpdatingList);

            var btUpdatingListOptions = Variables["updatingList"].EnumerationValues;
            btUpdatingListOptions.Add(0, "Disabled");
            btUpdatingListOptions.Add(1, "Enabled");

            Variables.Add("playerCount", new HardwareVariable("Bluetooth.PlayerCount", 0, false));
            Variables.Add("folderCount", new HardwareVariable("Bluetooth.FolderCount", 0, false));
            Variables.Add("mediaItemCount", new HardwareVariable("Bluetooth.MediaItemCount", 0, false));
            Variables.Add("Bluetooth.MFiProtocolVersion", new HardwareVariable("Bluetooth.MFiProtocolVersion"));
            Variables.Add("phonebookErrorCode", new HardwareVariable("Bluetooth.PhonebookErrorCode", 0));

            // Reserved strings are keyed by a short name and given a dotted name; most are marked
            // OnlyInAllRelease.
            ReservedStrings.Add("currentPairingName", new HardwareReservedString("Bluetooth.Current.PairingName"));
            ReservedStrings.Add("deviceName", new HardwareReservedString("Bluetooth.Device.Name") { OnlyInAllRelease = true });
            ReservedStrings.Add("productName", new HardwareReservedString("Bluetooth.Product.Name") { OnlyInAllRelease = true });
            ReservedStrings.Add("manufacturerName", new HardwareReservedString("Bluetooth.Manufacturer.Name") { OnlyInAllRelease = true });
            ReservedStrings.Add("modelName", new HardwareReservedString("Bluetooth.Model.Name") { OnlyInAllRelease = true });
            ReservedStrings.Add("deviceAddress", new HardwareReservedString("Bluetooth.Device.Address"));
            ReservedStrings.Add("serialDataKey", new HardwareReservedString("Bluetooth.Serial.Data.Key") { OnlyInAllRelease = true });
            ReservedStrings.Add("iApProtocol", new HardwareReservedString("Bluetooth.iAP.Protocol.Name") { OnlyInAllRelease = true });
            ReservedStrings.Add("configTool.Version", new HardwareReservedString("Version.ConfigTool.Version") { OnlyInAllRelease = true });
            ReservedStrings.Add("authCode", new HardwareReservedString("Bluetooth.Authorization.Code") { OnlyInAllRelease = true });
            ReservedStrings.Add("incomingPhoneNumber", new HardwareReservedString("Bluetooth.Incoming.PhoneNumber") { OnlyInAllRelease = true });
            ReservedStrings.Add("outgoingPhoneNumber", new HardwareReservedString("Bluetooth.Outgoing.PhoneNumber") { OnlyInAllRelease = true });
            ReservedStrings.Add("outgoingTextMessage", new HardwareReservedString("Bluetooth.Outgoing.TextMessageContent") { OnlyInAllRelease = true });
            ReservedStrings.Add("incomingTextMessage", new HardwareReservedString("Bluetooth.Incoming.TextMessageContent") { OnlyInAllRelease = true });
            ReservedStrings.Add("preferredAppBundle", new HardwareReservedString("Bluetooth.iAP.PreferredAppBundle") { OnlyInAllRelease = true });
            ReservedStrings.Add("incomingTextNumber", new HardwareReservedString("Bluetooth.Incoming.TextNumber") { OnlyInAllRelease = true });
            ReservedStrings.Add("waitingPhoneNumber", new HardwareReservedString("Bluetooth.Incoming.PhoneNumber.2") { OnlyInAllRelease = true });
            ReservedStrings.Add("iapLaunchApp", new HardwareReservedString("Bluetooth.iAP.LaunchApplicationString") { OnlyInAllRelease = true });
            ReservedStrings.Add("phoneNumberFormat", new HardwareReservedString("Bluetooth.PhoneNumber.Format") { OnlyInAllRelease = true });
            ReservedStrings.Add("productPlanUid", new HardwareReservedString("Bluetooth.iAP.ProductPlanUid") { OnlyInAllRelease = true });

            // Each list sets a ListRowCount and a ListManagerType; paired lists use 10 rows and
            // discovered lists 25.
            Lists.Add("BluetoothPairedDevices", new HardwareList("BluetoothPairedDevices") { ListRowCount = 10, ListType = ListManagerType.BluetoothDeviceList });
            Lists.Add("BluetoothDiscoveredDevices", new HardwareList("BluetoothDiscoveredDevices") { ListRowCount = 25, ListType = ListManagerType.BTDiscoveredDevices });
            Lists.Add("HeadsetPairedDevices", new HardwareList("HeadsetPairedDevices") { ListRowCount = 10, ListType = ListManagerType.HeadsetDeviceList, OnlyInAllRelease = true });
            Lists.Add("HeadsetDiscoveredDevices", new HardwareList("HeadsetDiscoveredDevices") { ListRowCount = 25, ListType = ListManagerType.HeadsetDiscoveredDevices, OnlyInAllRelease = true });
            // This entry's dictionary key is PlacedCalls while the list itself is named
            // IncomingCall and typed BluetoothIncomingCall, the type the IncomingOutgoing PBAP
            // choice points to.
            Lists.Add("PlacedCalls", new HardwareList("IncomingCall") { ListRowCount = 20, ListType = ListManagerType.BluetoothIncomingCall, OnlyInAllRelease = true });
            Lists.Add("MissedCall", new HardwareList("MissedCall") { ListRowCount = 20, ListType = ListManagerType.BluetoothMissedCall, OnlyInAllRelease = true });
            Lists.Add("PhoneBook", new HardwareList("PhoneBook") { ListRowCount = 20, ListType = ListManagerType.BluetoothPhoneBook, OnlyInAllRelease = true });
            Lists.Add("TextMessages", new HardwareList("TextMessages") { ListRowCount = 100, ListType = ListManagerType.BluetoothTexts, OnlyInAllRelease = true });
            // The lists whose names end in 2 repeat the paired and discovered lists with the
            // second set of list types and are left out of E2HardwareList hardware.
            Lists.Add("BluetoothPairedDevices2", new HardwareList("BluetoothPairedDevices2") { ListRowCount = 10, ListType = ListManagerType.BluetoothDeviceList2, OnlyInAllRelease = true, ExcludedHardware=E2HardwareList });
            Lists.Add("BluetoothDiscoveredDevices2", new HardwareList("BluetoothDiscoveredDevices2") { ListRowCount = 25, ListType = ListManagerType.BTDiscoveredDevices2, OnlyInAllRelease = true, ExcludedHardware = E2HardwareList });
            Lists.Add("HeadsetPairedDevices2", new HardwareList("HeadsetPairedDevices2") { ListRowCount = 10, ListType = ListManagerType.HeadsetDeviceList2, OnlyInAllRelease = true, ExcludedHardware = E2HardwareList });
            Lists.Add("HeadsetDiscoveredDevices2", new HardwareList("HeadsetDiscoveredDevices2") { ListRowCount = 25, ListType = ListManagerType.HeadsetDiscoveredDevices2, OnlyInAllRelease = true, ExcludedHardware = E2HardwareList });
            Lists.Add("BluetoothDevice", new HardwareList("BluetoothDevice") { ListRowCount = 5, ListType = ListManagerType.BluetoothDeviceInfo });
            Lists.Add("OutgoingCall", new HardwareList("OutgoingCall") { ListRowCount = 20, ListType = ListManagerType.BluetoothOutgoingCall });

            //common AV Avrcp lists
            Lists.Add("BluetoothPlayer", new HardwareList("BluetoothPlayer") { ListRowCount = 10, ListType = ListManagerType.PLAYER });
            // The folder and media item lists allow 1000 rows, far more than the player and
            // now-playing lists.
            Lists.Add("BluetoothFolder", new HardwareList("BluetoothFolder") { ListRowCount = 1000, ListType = ListManagerType.FOLDER });
            Lists.Add("BluetoothMediaItem", new HardwareList("BluetoothMediaItem") { ListRowCount = 1000, ListType = ListManagerType.MEDIA_ITEM });
            Lists.Add("BluetoothNowPlaying", new HardwareList("BluetoothNowPlaying") { ListRowCount = 10, ListType = ListManagerType.NOW_PLAYING });
        }

        /// <summary>
        /// Tests actionDataType against each known data type in turn and returns a new
        /// ConfigListItemCollection for the first match; anything unmatched goes to the base
        /// implementation. actionDataType must not be null, because the Contains calls dereference
        /// it.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            // Checked with equality before the Contains tests, so the exact Timeouts type never
            // reaches the substring branches.
            if (actionDataType == M2BluetoothApplication.TimeoutsData)
            {
                ConfigListItemCollection actionList = new ConfigListItemCollection();
                // Builds 15 items whose display text, second text and value all come from i; for i
                // = 7 the item is "7", "7", 7.
                for (int i = 1; i <= 15; i++)
                {
                    actionList.Add(i.ToString(), i.ToString(), i);
                }
                return actionList;
            }
            else if (actionDataType.Contains(M2BluetoothApplication.BluetoothDeviceIndex))
            {
                // The as-cast gives null for any application data other than BluetoothDataM2, so
                // this branch needs that type, or the foreach fails on btData.
                BluetoothDataM2 btData = this.GetAppData() as BluetoothDataM2;

                ConfigListItemCollection actionList = new ConfigListItemCollection();

                foreach (BluetoothDeviceSetup profile in btData.BluetoothDevices)
                {
                    // The profile name serves as both texts, with the device index passed once as
                    // a string and once as a number, so the choice's value is the adapter's
                    // DeviceIndex, not its position in the list.
                    actionList.Add(profile.ProfileName, profile.ProfileName, profile.DeviceIndex.ToString(), profile.DeviceIndex);
                }
                return actionList;
            }
            else if (actionDataType.Contains(M2BluetoothApplication.BluetoothEnableMode))
            {
                // A collection initializer calls Add with each brace group, turning the
                // BluetoothEnableMode enum members into int values for the two modes.
                return new ConfigListItemCollection()
                {
                    {"Application", "Application", (int)BluetoothConstants.BluetoothEnableMode.Default},
                    {"Environmental Test", "Environmental Test", (int)BluetoothConstants.BluetoothEnableMode.Test}
                };
            }
            else if (actionDataType == M2BluetoothApplication.PBAPData)
            {
                // These values are ListManagerType members rather than ints, matching the lists
                // that the PBAP actions work on.
                return new ConfigListItemCollection()
                {
                    {"PhoneBook", "PhoneBook", ListManagerType.BluetoothPhoneBook},
                    {"MissedCalls", "MissedCalls", ListManagerType.BluetoothMissedCall},
                    {"IncomingOutgoing", "IncomingOutgoing", ListManagerType.BluetoothIncomingCall},
                };
            }
            else if (actionDataType == M2BluetoothApplication.TestMode)
            {
                // Testing Enabled is listed first with value 1, ahead of Disabled with value 0.
                return new ConfigListItemCollection()
                {
                    {"Testing Enabled", "TestingEnabled", 1},
                    {"Testing Disabled", "TestingDisabled", 0},
                    {"Testing Receive", "TestingReceive", 2}
                };
            }
            else if (actionDataType == M2BluetoothApplication.PromoteData)
            {
                // Move Up and Move to Top carry values 0 and 1.
                return new ConfigListItemCollection()
                {
                    {"Move Up", "MoveUp,", 0},
                    {"Move to Top", "MoveToTop", 1}
                };
            }
            else if (actionDataType == M2BluetoothApplication.HoldData)
            {
                // Each hold choice's value matches the digit in its HFP_HF_HOLD code, 0 through 4.
                return new ConfigListItemCollection()
                {
                    {"Release Held or Reject Waiting", "HFP_HF_HOLD_0,", 0},
                    {"Release Active and Activate Waiting or Held", "HFP_HF_HOLD_1", 1},
                    {"Hold Active and Accept Waiting or Held", "HFP_HF_HOLD_2", 2},
                    {"Add Held to Conversation", "HFP_HF_HOLD_3", 3},
                    {"Connect Two Calls and Disconnect Subscriber", "HFP_HF_HOLD_4", 4},
                };
            }
            else if (actionDataType == M2BluetoothApplication.Keytones)
            {
                // Twelve keytones: the digits keep their own value, and pound and star take 10 and
                // 11.
                return new ConfigListItemCollection()
                {
                    {"Keytone 0", "Keytone0", 0},
                    {"Keytone 1", "Keytone1", 1},
                    {"Keytone 2", "Keytone2", 2},
                    {"Keytone 3", "Keytone3", 3},
                    {"Keytone 4", "Keytone4", 4},
                    {"Keytone 5", "Keytone5", 5},
                    {"Keytone 6", "Keytone6", 6},
                    {"Keytone 7", "Keytone7", 7},
                    {"Keytone 8", "Keytone8", 8},
                    {"Keytone 9", "Keytone9", 9},
                    {"Keytone #", "KeytonePound", 10},
                    {"Keytone *", "KeytoneStar", 11}
                };
            }

            // Reached for EMPTY_TYPE, TxTestDataType, SendNotificationDataType and any other
            // string not matched above.
            return base.GetActionList(actionDataType);
        }

        /// <summary>
        /// Replaces a placeholder data entity with BluetoothDataM2 so later code that casts the
        /// application data to that type gets a usable object. ApplicationDataEntity must not be
        /// null, because GetType is called on it.
        /// </summary>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            // Compares exact runtime types, so only an ApplicationDataEmpty instance itself is
            // replaced, not a subclass of it, and existing Bluetooth data is kept as it is.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new ApplicationData.BluetoothDataM2();
            }

            // Runs after the swap so the base setup sees the BluetoothDataM2 entity, not the empty
            // one.
            base.Initialize(foundApp);
        }

        /// <summary>
        /// Adds this application's data checks to the base checks, both writing into the same
        /// validationItems collection.
        /// </summary>
        public override void Validate(ValidationItemCollection validationItems)
        {
            base.Validate(validationItems);

            // Looks up the application in the current configuration whose Name equals the string
            // form of ApplicationTypes.BTApp, so only the first such entry has its data validated.
            ApplicationInformation app = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == ApplicationTypes.BTApp.ToString());
            // The null-conditional operators skip data validation when no matching application
            // exists or it has no data entity, and the base checks above still stand.
            app?.ApplicationDataEntity?.Validate(validationItems);
        }
    }
}
