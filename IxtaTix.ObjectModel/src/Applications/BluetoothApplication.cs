/*
 * Describes the Bluetooth profile manager as a hardware application for the object model. The
 * constructor fills the base class's collections with entries that each pair a local key with a
 * hardware-side name. Those collections are actions, events, variables, reserved strings, lists
 * and script objects. Initialize replaces empty application data with BluetoothData before base
 * initialization runs. Each data-type string an action is built with is matched again in
 * GetActionList, which returns the selectable values for that action. The two places must stay in
 * step.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Holds the Bluetooth catalogue of actions, events, variables and lists, and supplies value
    /// lists for the actions that take data.
    /// </summary>
    public class BluetoothApplication : HardwareApplication
    {
        /// <summary>
        /// Action data-type key: GetActionList turns it into a choice of 1 to 15.
        /// </summary>
        public const string TimeoutsData = "Timeouts";
        /// <summary>
        /// Action data-type key: GetActionList turns it into a choice of 10 to 60 in steps of 5.
        /// </summary>
        public const string AutoConnectData = "AutoConnectInterval";
        /// <summary>
        /// Action data-type key: GetActionList turns it into a volume choice of 0 to 15.
        /// </summary>
        public const string VolumeData = "Volume";
        /// <summary>
        /// Used as the key for both a ProgrammingObjects entry and a Lists entry, so renaming it
        /// changes both.
        /// </summary>
        public const string BlueToothDeviceName = "BluetoothDevice";
        /// <summary>
        /// Action data-type key for the three PBAP actions; GetActionList fills it from the
        /// PbapPhoneBookType enum.
        /// </summary>
        public const string PBAPData = "PBAPData";

        /// <summary>
        /// Passes the application type and the display name to the base; every registration below
        /// happens in this constructor.
        /// </summary>
        public BluetoothApplication() : base(ApplicationTypes.Bluetooth, "Bluetooth Profile Manager")
        {
            OnlyInAllInstallation = true;
            RequiresLegacyFileSupport = false;

            #region BluetoothManager Actions and Events
            // Actions built with EMPTY_TYPE take no data. Actions built with one of the constants
            // above get their choices from GetActionList, keyed by that exact second argument.
            Actions.Add(new HardwareAction("Enable Tool Logging", EMPTY_TYPE, "") { ActionDataHelpText = "Start log into IxtaTix Tool." });
            Actions.Add(new HardwareAction("Disable Tool Logging", EMPTY_TYPE, "") { ActionDataHelpText = "Stop log into IxtaTix Tool." });
            // Uses TimeoutsData, so configuring this action offers the values 1 through 15.
            Actions.Add(new HardwareAction("Start to Poll for Devices", TimeoutsData, "") { ActionDataHelpText = "Start to poll Bluetooth device in the desired time interval." });
            Actions.Add(new HardwareAction("Stop Polling for Devices", EMPTY_TYPE, "") { ActionDataHelpText = "Stop polling Bluetooth devices" });
            // Uses AutoConnectData, so the choices are 10, 15, ... 60.
            Actions.Add(new HardwareAction("Start to Auto Connect Devices", AutoConnectData, "") { ActionDataHelpText = "Start to searching to auto connect Bluetooth device in the desired time interval." });
            Actions.Add(new HardwareAction("Stop Auto Connecting Devices", EMPTY_TYPE, "") { ActionDataHelpText = "Stop searching to auto connect Bluetooth devices" });
            Actions.Add(new HardwareAction("Enable Discoverable", EMPTY_TYPE, "") { ActionDataHelpText = "Enable discoverable mode." });
            Actions.Add(new HardwareAction("Disable Discoverable", EMPTY_TYPE, "") { ActionDataHelpText = "Disable discoverable mode." });
            Actions.Add(new HardwareAction("Enable Bluetooth", EMPTY_TYPE, "") { ActionDataHelpText = "Enable the Bluetooth." });
            Actions.Add(new HardwareAction("Disable Bluetooth", EMPTY_TYPE, "") { ActionDataHelpText = "Disable the Bluetooth." });
            Actions.Add(new HardwareAction("Pair", EMPTY_TYPE, "") { ActionDataHelpText = "Pair a device" });
            Actions.Add(new HardwareAction("Unpair", EMPTY_TYPE, "") { ActionDataHelpText = "Unpair a device" });
            Actions.Add(new HardwareAction("Connect", EMPTY_TYPE, "") { ActionDataHelpText = "Connect the Bluetooth device." });
            Actions.Add(new HardwareAction("Disconnect", EMPTY_TYPE, "") { ActionDataHelpText = "Disconnect the Bluetooth device." });
            Actions.Add(new HardwareAction("Force Connect", EMPTY_TYPE, "") { ActionDataHelpText = "Force to disconnect all other device and connect this particular Bluetooth device." });
            Actions.Add(new HardwareAction("Clear All Pairs", EMPTY_TYPE, "") { ActionDataHelpText = "Clear all the pairs" });
            // Uses VolumeData (0 to 15), while Volume Up and Volume Down below take no data and
            // step by one.
            Actions.Add(new HardwareAction("Set Volume", VolumeData, "") { ActionDataHelpText = "Set the volume on audio output" });
            Actions.Add(new HardwareAction("Volume Up", EMPTY_TYPE, "") { ActionDataHelpText = "Increment the volume by 1 on audio output" });
            Actions.Add(new HardwareAction("Volume Down", EMPTY_TYPE, "") { ActionDataHelpText = "Decrement the volume by 1 on audio output" });

            Actions.Add(new HardwareAction("Accept Pairing Request", EMPTY_TYPE, "") { ActionDataHelpText = "Accept incoming paring request." });
            Actions.Add(new HardwareAction("Reject Pairing Request", EMPTY_TYPE, "") { ActionDataHelpText = "Reject incoming paring request." });
            Actions.Add(new HardwareAction("Change Device Name", EMPTY_TYPE, "") { ActionDataHelpText = "Change Bluetooth Device Name" });
            Actions.Add(new HardwareAction("Check iAP", EMPTY_TYPE, "") { ActionDataHelpText = "Validate iAP support" });

            // AVRCP transport actions carry no data and, unlike the actions above, set no help
            // text.
            Actions.Add(new HardwareAction("AVRCP Volume Up", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("AVRCP Volume Down", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("AVRCP Mute", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("AVRCP Stop", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("AVRCP Play", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("AVRCP Pause", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("AVRCP Rewind", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("AVRCP Fast Forward", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("AVRCP Forward", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("AVRCP Backward", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("AVRCP Get Play Info", EMPTY_TYPE, ""));
            // The data type is the enum member name plus " Data", for example "AvrcpEqualizer
            // Data". GetActionList finds it with Contains on "AvrcpEqualizer", so the suffix does
            // not stop the match.
            Actions.Add(new HardwareAction("AVRCP Set Equalizer", AvrcpSettingType.AvrcpEqualizer.ToString() + " Data", ""));
            Actions.Add(new HardwareAction("AVRCP Set Repeat", AvrcpSettingType.AvrcpRepeat.ToString() + " Data", ""));
            Actions.Add(new HardwareAction("AVRCP Set Shuffle", AvrcpSettingType.AvrcpShuffle.ToString() + " Data", ""));
            Actions.Add(new HardwareAction("AVRCP Set Scan", AvrcpSettingType.AvrcpScan.ToString() + " Data", ""));

            Actions.Add(new HardwareAction("HFP Answer", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("HFP Disconnect", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("HFP Hangup", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("HFP Reject", EMPTY_TYPE, ""));
            // Its data type "CallerIDData" matches no branch in GetActionList and falls through to
            // the base. ActionDataType names the CLR type for the data, which is also registered
            // as a script object further down.
            Actions.Add(new HardwareAction("HFP Make a Call", "CallerIDData", "") { ActionDataType = typeof(CallerIDData) });
            Actions.Add(new HardwareAction("HFP Call Last Dial Number", EMPTY_TYPE, ""));

            // These three share PBAPData, so each offers the same PbapPhoneBookType choices.
            Actions.Add(new HardwareAction("PBAP Get List Count", PBAPData, "") { ActionDataHelpText = "Get count for phone book or call history." });
            Actions.Add(new HardwareAction("PBAP Get List", PBAPData, "") { ActionDataHelpText = "Get phone book or call history." });
            Actions.Add(new HardwareAction("PBAP Clear List", PBAPData, "") { ActionDataHelpText = "Clear phone book or call history locally not on the remote device" });

            Actions.Add(new HardwareAction("MAP Get Text Message", EMPTY_TYPE, "") { ActionDataHelpText = "Get text messages." });
            Actions.Add(new HardwareAction("MAP Clear Text Message", EMPTY_TYPE, "") { ActionDataHelpText = "Clear text messages locally not on the remote device" });
            // Takes no data; the reading is exposed through the "rssi" variable registered below.
            Actions.Add(new HardwareAction("Get RSSI", EMPTY_TYPE, "") { ActionDataHelpText = "Get RSSI value of the currently connected device" });

            Actions.Add(new HardwareAction("Disable Bluetooth Audio", EMPTY_TYPE, "") { ActionDataHelpText = "Disable and Turn off Audio Profiles" });
            Actions.Add(new HardwareAction("Enable Bluetooth Audio", EMPTY_TYPE, "") { ActionDataHelpText = "Enable and Turn On Audio Profiles...if connected" });

            Actions.Add(new HardwareAction("Enable Test Mode", EMPTY_TYPE, "") { ActionDataHelpText = "Test mode to start continuous Transmission" });
            Actions.Add(new HardwareAction("Disable Test Mode", EMPTY_TYPE, "") { ActionDataHelpText = "Pause Transmission" });

            // Bluetooth Events
            Events.Add("requestToPair", new HardwareEvent("Bluetooth.RequestToPair") { EventDataType = typeof(BluetoothDevice) });
            // Events keyed by a local name map to a dotted hardware event name. The pairing and
            // connect-failure events carry a BluetoothDevice as their data, and the rest shown
            // here carry none.
            Events.Add("pairFail", new HardwareEvent("Bluetooth.PairingFail") { EventDataType = typeof(BluetoothDevice) });
            Events.Add("pairOk", new HardwareEvent("Bluetooth.PairingOk") { EventDataType = typeof(BluetoothDevice) });
            Events.Add("connectFail", new HardwareEvent("Bluetooth.ConnectFail") { EventDataType = typeof(BluetoothDevice) });
            Events.Add("pbapFail", new HardwareEvent("Bluetooth.PhonebookRequestFail"));
            Events.Add("mapFail", new HardwareEvent("Bluetooth.TextMessageRequestFail"));
            Events.Add("pollDone", new HardwareEvent("Bluetooth.PollingDone"));
            Events.Add("autoConnectDone", new HardwareEvent("Bluetooth.AutoConnectDone"));
            Events.Add("vCardReceive", new HardwareEvent("Bluetooth.VCardReceive"));
            Events.Add("pbapCollectionDone", new HardwareEvent("Bluetooth.PbapCollectionDone"));
            Events.Add("mapCollectionDone", new HardwareEvent("Bluetooth.MapCollectionDone"));
            Events.Add("pbapCollectionTimeout", new HardwareEvent("Bluetooth.PbapCollectionTimeout"));
            Events.Add("mapCollectionTimeout", new HardwareEvent("Bluetooth.MapCollectionTimeout"));

            Events.Add("mapNewMessage", new HardwareEvent("Bluetooth.MapNewMessage"));
            Events.Add("iApCpFail", new HardwareEvent("Bluetooth.CheckiAPFail"));
            // The only event whose data is a MessageBuffer rather than a BluetoothDevice.
            Events.Add("iApCpReceive", new HardwareEvent("Bluetooth.CheckiAPResult") { EventDataType = typeof(MessageBuffer) });
            Events.Add("fatalError", new HardwareEvent("Bluetooth.FatalError"));
            Events.Add("btFail", new HardwareEvent("Bluetooth.CommFail"));
            Events.Add("ready", new HardwareEvent("Bluetooth.Ready"));
            Events.Add("promoteDone", new HardwareEvent("Bluetooth.PromoteDone"));
            Events.Add("connectBegin", new HardwareEvent("Bluetooth.ConnectBegin"));
            Events.Add("connectEnd", new HardwareEvent("Bluetooth.ConnectEnd"));

            // Bluetooth Variables
            Variables.Add("connect", new HardwareVariable("Bluetooth.Connected", 0, false));
            // Variables are keyed by a local name and created with a hardware name, a value of 0
            // and false. "selection" below is the only one here passing true.
            Variables.Add("connectFlag", new HardwareVariable("Bluetooth.ConnectedFlags", 0, false));
            Variables.Add("volume", new HardwareVariable("Bluetooth.AudioOutVolume", 0, false));

            // The status variable gets a value-to-label table, where 0 means "Enabled" and 1 means
            // "Disabled".
            Variables.Add("status", new HardwareVariable("Bluetooth.Status", 0, false));
            // Labels are added through the dictionary the variable exposes. Dictionary.Add throws
            // on a repeated key, so each value may appear once.
            Dictionary<int, string> enumTable = Variables["status"].EnumerationValues;
            enumTable.Add(0, "Enabled");
            enumTable.Add(1, "Disabled");

            Variables.Add("discoverable", new HardwareVariable("Bluetooth.Discoverable", 0, false));
            // Reuses the local to fill the discoverable variable's own table with the same 0/1
            // labels.
            enumTable = Variables["discoverable"].EnumerationValues;
            enumTable.Add(0, "Enabled");
            enumTable.Add(1, "Disabled");

			Variables.Add("selection", new HardwareVariable("Bluetooth.ProfileSelection", 0, true));
			Variables.Add("phonebookSize", new HardwareVariable("Bluetooth.PhonebookSize", 0, false));
			Variables.Add("incomingSize", new HardwareVariable("Bluetooth.IncomingCallSize", 0, false));
			Variables.Add("outgoingSize", new HardwareVariable("Bluetooth.OutgoingCallSize", 0, false));
			Variables.Add("missedSize", new HardwareVariable("Bluetooth.MissedCallSize", 0, false));
			Variables.Add("singlePriority", new HardwareVariable("Bluetooth.SinglePriorityList", 0, false));
            
            // These four and the identity variables below use the one-argument constructor and set
            // no starting value or flag.
            Variables.Add("btApp.1", new HardwareVariable("Bluetooth.App.1"));
            Variables.Add("btApp.2", new HardwareVariable("Bluetooth.App.2"));
            Variables.Add("btApp.3", new HardwareVariable("Bluetooth.App.3"));
            Variables.Add("btApp.4", new HardwareVariable("Bluetooth.App.4"));

			Variables.Add("serialNumber", new HardwareVariable("Id.SerialNumber"));
			Variables.Add("app.1", new HardwareVariable("Version.App.1"));
			Variables.Add("app.2", new HardwareVariable("Version.App.2"));
			Variables.Add("hardware", new HardwareVariable("Id.Hardware"));
            // Starts at InternalSerial cast to int. The two labels added next are the enum member
            // names, so the table and the default agree.
            Variables.Add("communicationType", new HardwareVariable("Bluetooth.CommunicationType", (int)BluetoothCommunicationInterface.InternalSerial));
            Variables["communicationType"].EnumerationValues.Add((int)BluetoothCommunicationInterface.InternalSerial, BluetoothCommunicationInterface.InternalSerial.ToString());
            Variables["communicationType"].EnumerationValues.Add((int)BluetoothCommunicationInterface.UsbSerial, BluetoothCommunicationInterface.UsbSerial.ToString());

            // Same pattern as communicationType, with Analog as the starting value and I2S as the
            // other label.
            Variables.Add("audioOutputType", new HardwareVariable("Bluetooth.AudioOutputType", (int)BluetoothAudioOutput.Analog));
            Variables["audioOutputType"].EnumerationValues.Add((int)BluetoothAudioOutput.Analog, BluetoothAudioOutput.Analog.ToString());
            Variables["audioOutputType"].EnumerationValues.Add((int)BluetoothAudioOutput.I2S, BluetoothAudioOutput.I2S.ToString());
            Variables.Add("pbapBusy", new HardwareVariable("Bluetooth.PbapBusy"));
            Variables.Add("mapBusy", new HardwareVariable("Bluetooth.MapBusy"));
            Variables.Add("chipType", new HardwareVariable("Bluetooth.ChipType"));
            // Adds a label for every M2BluetoothChipType member. If two members shared a numeric
            // value, Enum.GetValues would return both and Dictionary.Add would throw.
            foreach (M2BluetoothChipType type in Enum.GetValues(typeof(M2BluetoothChipType)))
            {
                Variables["chipType"].EnumerationValues.Add((int)type, type.ToString());
            }
            // Holds the value requested by the "Get RSSI" action.
            Variables.Add("rssi", new HardwareVariable("Bluetooth.Rssi"));


            // Offered in script autocomplete but left out of script generation; its example text
            // comes from the resource file.
            ProgrammingObjects.Add(BlueToothDeviceName, new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>BluetoothDevice</b>",
                ScriptItemName = BlueToothDeviceName,
                ScriptItemDescription = "<i>An object that holds information about bluetooth devices.</i>",
                ScriptItemExample = Resources.BluetoothDeviceExampleText
            });

            // Reserved strings are keyed by a local name and created with a dotted hardware name,
            // like events and variables.
            ReservedStrings.Add("authCode", new HardwareReservedString("Bluetooth.Authorization.Code"));
            ReservedStrings.Add("deviceName", new HardwareReservedString("Bluetooth.Device.Name"));
            ReservedStrings.Add("productName", new HardwareReservedString("Bluetooth.Product.Name"));
            ReservedStrings.Add("manufacturerName", new HardwareReservedString("Bluetooth.Manufacturer.Name"));
            ReservedStrings.Add("modelName", new HardwareReservedString("Bluetooth.Model.Name"));
            ReservedStrings.Add("iApLibraryVersion", new HardwareReservedString("Bluetooth.iAP.Library.Version"));
            ReservedStrings.Add("deviceAddress", new HardwareReservedString("Bluetooth.Device.Address"));
            ReservedStrings.Add("iApProtocol", new HardwareReservedString("Bluetooth.iAP.Protocol.Name"));
            ReservedStrings.Add("serialDataKey", new HardwareReservedString("Bluetooth.Serial.Data.Key"));
            #endregion

            // Lists used by the application
            Lists.Add("BDPhonePriority", new HardwareList("BDPhonePriority") { ListRowCount = 5, ListType = Core.ProtoConduit.ListManagerType.Boolean });
            // Shares the BluetoothDevice key with the script object above. Device and priority
            // lists have 5 rows, and the phonebook, call and text lists below have 20.
            Lists.Add(BlueToothDeviceName, new HardwareList(BlueToothDeviceName) { ListRowCount = 5, ListType = Core.ProtoConduit.ListManagerType.Device });
            Lists.Add("IncomingCall", new HardwareList("IncomingCall") { ListRowCount = 20, ListType = Core.ProtoConduit.ListManagerType.PhoneBook_Incoming });
            Lists.Add("MissedCall", new HardwareList("MissedCall") { ListRowCount = 20, ListType = Core.ProtoConduit.ListManagerType.PhoneBook_Missed });
            Lists.Add("OutgoingCall", new HardwareList("OutgoingCall") { ListRowCount = 20, ListType = Core.ProtoConduit.ListManagerType.PhoneBook_Outgoing });
            Lists.Add("PhoneBook", new HardwareList("PhoneBook") { ListRowCount = 20, ListType = Core.ProtoConduit.ListManagerType.PhoneBook });
            Lists.Add("TextMessage", new HardwareList("TextMessage") { ListRowCount = 20, ListType = Core.ProtoConduit.ListManagerType.TextMessage });

            // Key matches the data type given to "HFP Make a Call", and it is listed for
            // autocomplete but not for script generation.
            ProgrammingObjects.Add("CallerIDData", new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>CallerIDData</b>",
                ScriptItemName = "CallerIDData",
                ScriptItemDescription = "<i>An object that holds Caller ID Data.</i>",
                ScriptItemExample = Resources.CallerIDDataExampleText
            });

            // Describes the phonebook or call-list data as a script object, with the same
            // visibility settings as the other entries.
            ProgrammingObjects.Add("BluetoothPhonebook", new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>BluetoothPhonebook</b>",
                ScriptItemName = "BluetoothPhonebook",
                ScriptItemDescription = "<i>An object that holds Bluetooth Phonebook or Call List Data.</i>",
                ScriptItemExample = Resources.BluetoothPhonebookExampleText
            });

            // Describes text message data as a script object, with the same visibility settings as
            // the other entries.
            ProgrammingObjects.Add("BluetoothTextMessage", new ScriptInfo()
            {
                HideFromAutocomplete = false,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>BluetoothTextMessage</b>",
                ScriptItemName = "BluetoothTextMessage",
                ScriptItemDescription = "<i>An object that holds Bluetooth Text Message Data.</i>",
                ScriptItemExample = Resources.BluetoothTextMessageExampleText
            });
        }

        /// <summary>
        /// Returns the settings panel type, which lives in the Windows client assembly and is
        /// looked up by its assembly-qualified name.
        /// </summary>
        public override System.Collections.Generic.List<Type> UserInterfaceTypes
        {
            get
            {
                // A new list is built on each read. Type.GetType returns null instead of throwing
                // when the type or assembly cannot be found.
                return new System.Collections.Generic.List<Type> { System.Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.BluetoothSettingsPanel, IxtaTix.WindowsClient") };
            }
        }

        /// <summary>
        /// Gives the application Bluetooth-specific data when none was loaded, then runs the base
        /// initialization.
        /// </summary>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            // Compares exact runtime types, so only an ApplicationDataEmpty instance itself is
            // replaced. ApplicationDataEntity must be non-null here, or GetType throws.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new BluetoothData();
            }
            // Runs after the swap so base initialization sees the BluetoothData instance.
            base.Initialize(foundApp);
        }

        /// <summary>
        /// Maps an action data-type string to its selectable values. Timeouts, auto-connect, volume
        /// and PBAP need an exact match, while the AVRCP keys match by Contains. Anything else,
        /// EMPTY_TYPE and "CallerIDData" included, goes to the base. A null argument would pass the
        /// equality checks and then throw at the first Contains call.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == TimeoutsData)
            {
                ConfigListItemCollection timeouts = new ConfigListItemCollection();
                // Gives 15 entries, each with the number as both text fields and as the value.
                for (int i = 1; i <= 15; i++)
                {
                    timeouts.Add(i.ToString(), i.ToString(), i);
                }
                return timeouts;
            }

            if (actionDataType == AutoConnectData)
            {
                ConfigListItemCollection autoConnect = new ConfigListItemCollection();

                // allow to set the auto connect interval from 10s to 60s in steps of 5s
                for (int i = 10; i <= 60; i+=5)
                {
                    autoConnect.Add(i.ToString(), i.ToString(), i);
                }
                return autoConnect;
            }

            if (actionDataType == VolumeData)
            {
                ConfigListItemCollection volume = new ConfigListItemCollection();
                // Sixteen entries, from 0 through 15 inclusive.
                for (int i = 0; i <= 15; i++)
                {
                    volume.Add(i.ToString(), i.ToString(), i);
                }
                return volume;
            }

            // Matches any string containing the member name, such as the "AvrcpEqualizer Data" set
            // in the constructor.
            if (actionDataType.Contains(AvrcpSettingType.AvrcpEqualizer.ToString()))
            {
                // The collection initializer calls Add with text, text and the enum value cast to
                // int for each row.
                ConfigListItemCollection eqSetting = new ConfigListItemCollection()
                {
                    {"Off", "Off", (int)AvrcpEqualizer.Off},
                    {"On", "On", (int)AvrcpEqualizer.On}
                };
                return eqSetting;
            }

            // Four repeat modes, each with its enum value cast to int.
            if (actionDataType.Contains(AvrcpSettingType.AvrcpRepeat.ToString()))
            {
                ConfigListItemCollection repeatSetting = new ConfigListItemCollection()
                {
                    {"Off", "Off", (int)AvrcpRepeat.Off},
                    {"Single Track", "Single Track", (int)AvrcpRepeat.SingleTrack},
                    {"All Tracks", "All Tracks", (int)AvrcpRepeat.AllTracks},
                    {"Group", "Group", (int)AvrcpRepeat.Group}
                };
                return repeatSetting;
            }

            // Shuffle and scan both offer Off, All Tracks and Group, each backed by its own enum.
            if (actionDataType.Contains(AvrcpSettingType.AvrcpShuffle.ToString()))
            {
                ConfigListItemCollection shuffleSetting = new ConfigListItemCollection()
                {
                    {"Off", "Off", (int)AvrcpShuffle.Off},
                    {"All Tracks", "All Tracks", (int)AvrcpShuffle.AllTracks},
                    {"Group", "Group", (int)AvrcpShuffle.Group}
                };
                return shuffleSetting;
            }

            // Last substring check, reached only when no equalizer, repeat or shuffle name was
            // found in the string.
            if (actionDataType.Contains(AvrcpSettingType.AvrcpScan.ToString()))
            {
                ConfigListItemCollection scanSetting = new ConfigListItemCollection()
                {
                    {"Off", "Off", (int)AvrcpScan.Off},
                    {"All Tracks", "All Tracks", (int)AvrcpScan.AllTracks},
                    {"Group", "Group", (int)AvrcpScan.Group}
                };
                return scanSetting;
            }

            if (actionDataType == PBAPData)
            {
                ConfigListItemCollection pbapDataSetting = new ConfigListItemCollection();

                // Enum.GetValues lists the members in ascending order of their underlying values.
                // Each member's name fills both text fields, and the enum value itself is passed
                // without the int cast used above.
                foreach (PbapPhoneBookType type in Enum.GetValues(typeof(PbapPhoneBookType)))
                {
                    pbapDataSetting.Add(Enum.GetName(typeof(PbapPhoneBookType), type), Enum.GetName(typeof(PbapPhoneBookType), type), type);
                } 
                return pbapDataSetting;
            } 

            // The fallback for every data type not handled above.
            return base.GetActionList(actionDataType);
        }
    }
}
