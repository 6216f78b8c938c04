/*
 * Declares a hardware application that lists what a device exposes for two diagnostic fault lists,
 * DM1 and DM2. The constructor fills the base class's collections with actions, events, variables,
 * reserved strings, script objects and lists. Initialize puts a DMData in place of an empty
 * application data entity before the base runs. GatherStrings can then read that DMData and add
 * its default texts to the string list. GetActionList builds picker entries for SPN, FMI and
 * SPN/FMI string keys from the current configuration when asked for the DMStringIDs type, and
 * passes any other type to the base.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class Dm1Application : HardwareApplication
    {
        /// <summary>
        /// GetActionList compares against this value to decide whether to build the DM string
        /// picker, and it is also the key of the "List of DM Strings" script object.
        /// </summary>
        public const string DMStringType = "DMStringIDs";
        /// <summary>
        /// Key and ScriptItemName of the script object that describes a single DTC taken from the
        /// DM1 or DM2 list.
        /// </summary>
        public const string J1939Dtc = "J1939DTC";

        /// <summary>
        /// A new list is built on each get. Type.GetType returns null when the named type or its
        /// assembly can't be resolved, so callers may receive a list with a null entry.
        /// </summary>
        public override List<Type> UserInterfaceTypes => new List<Type>()
        {
            Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.DM2AppPanel, IxtaTix.WindowsClient"), //windows client
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="Dm1Application"/> class.
        /// </summary>
        public Dm1Application()
            : base(ApplicationTypes.Dm1, "Diagnostic Messages")
        {
            //DM1 Actions
            Actions.Add(new HardwareAction("DM1GoToFirst", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Move the list pointer to the first item."
            });
            // DM1 list navigation actions take no action data (EMPTY_TYPE with an empty default).
            // Their help text is the only thing that tells them apart in the configuration.
            Actions.Add(new HardwareAction("DM1GoToLast", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Move the list pointer to the last item."
            });
            Actions.Add(new HardwareAction("DM1GoToNext", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Move the list pointer to the next item."
            });
            Actions.Add(new HardwareAction("DM1GoToPrevious", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Move the list pointer to the previous item."
            });
            Actions.Add(new HardwareAction("DM1AcknowledgeCurrent", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Set the current DM1 to acknowledged."
            });
            Actions.Add(new HardwareAction("DM1AcknowledgeAll", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Set all DM1's to acknowledged."
            });
            // These four log actions have no ActionDataHelpText set, so they keep whatever default
            // HardwareAction gives that property.
            Actions.Add(new HardwareAction("DM1StartLog", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("DM1StopLog", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("DM1TransferLog", EMPTY_TYPE, ""));
            Actions.Add(new HardwareAction("DM1ClearLog", EMPTY_TYPE, ""));
            // Its help text says the fault comes from variables. The InternalPort through
            // InternalLampStatus variables declared further down hold those values.
            Actions.Add(new HardwareAction("DM1SetInternalFault", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Activate the internal fault from variables"
            });

            //DM1 Events
            Events.Add("Dm1.VariablesWriteOk", new HardwareEvent("Dm1.VariablesWriteOk"));
            // Each event's dictionary key is the same string as its hardware name, so a lookup by
            // key and the device-side name always agree.
            Events.Add("Dm1.NewActiveFaultAvailable", new HardwareEvent("Dm1.NewActiveFaultAvailable"));
            Events.Add("Dm1.NoActiveFaults", new HardwareEvent("Dm1.NoActiveFaults"));
            Events.Add("Dm1.AllAcknowledged", new HardwareEvent("Dm1.AllAcknowledged"));
            Events.Add("Dm1.CurrentAcknowledged", new HardwareEvent("Dm1.CurrentAcknowledged"));
            Events.Add("Dm1.VariablesWriteFail", new HardwareEvent("Dm1.VariablesWriteFail"));
            Events.Add("Dm1.TransferError", new HardwareEvent("Dm1.TransferError"));
            Events.Add("Dm1.TransferCompleted", new HardwareEvent("Dm1.TransferCompleted"));
            Events.Add("Dm1.DtcBroadcasted", new HardwareEvent("Dm1.DtcBroadcasted"));

            // The dictionary key is the script-facing name and the constructor argument is the
            // device-side name, and the two can differ. For example, key "ListPointerPercentStart"
            // maps to "Dm1.ListPositionPercentStart", and "Hours" below maps to
            // "RealTimeClock.Hour". Renaming a key and renaming a device name affect different
            // sides.
            Variables.Add("FMI", new HardwareVariable("Dm1.FMI"));
            Variables.Add("IsActive", new HardwareVariable("Dm1.IsActive"));
            Variables.Add("LampStatus", new HardwareVariable("Dm1.LampStatus"));
            Variables.Add("ListPointer", new HardwareVariable("Dm1.ListPointer"));
            Variables.Add("ListPointerPercentStart", new HardwareVariable("Dm1.ListPositionPercentStart"));
            Variables.Add("ListPointerPercentEnd", new HardwareVariable("Dm1.ListPositionPercentEnd"));
            Variables.Add("OccuranceCount", new HardwareVariable("Dm1.OccuranceCount"));
            Variables.Add("PlugId", new HardwareVariable("Dm1.PlugId"));
            Variables.Add("SourceAddress", new HardwareVariable("Dm1.SourceAddress"));
            Variables.Add("SPN", new HardwareVariable("Dm1.SPN"));
            Variables.Add("TotalFaultsInList", new HardwareVariable("Dm1.TotalFaultsInList"));
            Variables.Add("Acknowledged", new HardwareVariable("Dm1.Acknowledged"));
            // There are four entries, faultConversion.0 to .3, and all share the device name
            // "Dtc.FaultConversion". Only the numeric suffix in the key tells them apart. Each
            // gets the same three enumeration values, 0 to 2.
            Variables.Add("faultConversion.0", new HardwareVariable("Dtc.FaultConversion"));
            Variables["faultConversion.0"].EnumerationValues.Add(0, "J1939 V-1");
            Variables["faultConversion.0"].EnumerationValues.Add(1, "J1939 V-2");
            Variables["faultConversion.0"].EnumerationValues.Add(2, "J1939 V-3");
            Variables.Add("faultConversion.1", new HardwareVariable("Dtc.FaultConversion"));
            Variables["faultConversion.1"].EnumerationValues.Add(0, "J1939 V-1");
            Variables["faultConversion.1"].EnumerationValues.Add(1, "J1939 V-2");
            Variables["faultConversion.1"].EnumerationValues.Add(2, "J1939 V-3");
            Variables.Add("faultConversion.2", new HardwareVariable("Dtc.FaultConversion"));
            Variables["faultConversion.2"].EnumerationValues.Add(0, "J1939 V-1");
            Variables["faultConversion.2"].EnumerationValues.Add(1, "J1939 V-2");
            Variables["faultConversion.2"].EnumerationValues.Add(2, "J1939 V-3");
            Variables.Add("faultConversion.3", new HardwareVariable("Dtc.FaultConversion"));
            Variables["faultConversion.3"].EnumerationValues.Add(0, "J1939 V-1");
            Variables["faultConversion.3"].EnumerationValues.Add(1, "J1939 V-2");
            Variables["faultConversion.3"].EnumerationValues.Add(2, "J1939 V-3");
            // Unlike the other Dm1 variables, LogSize has no action or event here that reads it.
            Variables.Add("LogSize", new HardwareVariable("Dm1.LogSize"));

            //date and time
            Variables.Add("Month", new HardwareVariable("RealTimeClock.Month"));
            Variables.Add("Day", new HardwareVariable("RealTimeClock.Day"));
            Variables.Add("Year", new HardwareVariable("RealTimeClock.Year"));
            Variables.Add("Hours", new HardwareVariable("RealTimeClock.Hour"));
            Variables.Add("Minutes", new HardwareVariable("RealTimeClock.Minute"));
            Variables.Add("Seconds", new HardwareVariable("RealTimeClock.Second"));
            Variables.Add("CurrentLampStatus", new HardwareVariable("Dm1.CurrentLampStatus"));

            //InternalFault
            Variables.Add("InternalPort", new HardwareVariable("Dm1.InternalPort"));
            Variables.Add("InternalSourceAddress", new HardwareVariable("Dm1.InternalSourceAddress"));
            Variables.Add("InternalSPN", new HardwareVariable("Dm1.InternalSPN"));
            Variables.Add("InternalFMI", new HardwareVariable("Dm1.InternalFMI"));
            Variables.Add("InternalLampStatus", new HardwareVariable("Dm1.InternalLampStatus"));
            // Uses the same three-argument form (0, true) as SettingSimDm2 and
            // broadcastLampStatus, unlike the one-argument entries around it.
            Variables.Add("language", new HardwareVariable("LanguageSelection", 0, true));

            // The device name here is spelled "DM1." in capitals, while most DM1 variables use
            // "Dm1.". Names are passed as written, so the case must match what the device expects.
            Variables.Add("DM1.SelectedRow", new HardwareVariable("DM1.SelectedRow"));

            // Only Source (36), Description (128) and Correction (128) pass a second argument;
            // Plug, SPN, FMI and Count use the one-argument constructor.
            ReservedStrings.Add("DM1.Header.Source", new HardwareReservedString("DM1.Header.Source", 36));
            ReservedStrings.Add("DM1.Header.Plug", new HardwareReservedString("DM1.Header.Plug"));
            ReservedStrings.Add("DM1.Header.SPN", new HardwareReservedString("DM1.Header.SPN"));
            ReservedStrings.Add("DM1.Header.FMI", new HardwareReservedString("DM1.Header.FMI"));
            ReservedStrings.Add("DM1.Header.Count", new HardwareReservedString("DM1.Header.Count"));
            ReservedStrings.Add("DM1.Header.Description", new HardwareReservedString("DM1.Header.Description", 128));
            ReservedStrings.Add("DM1.Header.Correction", new HardwareReservedString("DM1.Header.Correction", 128));

            // The loop runs i from 1 to 10 inclusive and adds six optional strings per row, 60 in
            // all, named like "DM1.Table.SPN.3". Rows are numbered from 1, not 0. DM1 Source uses
            // 64 here, while the DM2 loop uses 128 for its Source.
            for (int i = 1; i <= 10; i++)
            {
                ReservedStrings.Add($"DM1.Table.Source.{i}", new HardwareReservedString($"DM1.Table.Source.{i}", 64) { Optional = true });
                ReservedStrings.Add($"DM1.Table.Plug.{i}", new HardwareReservedString($"DM1.Table.Plug.{i}") { Optional = true });
                ReservedStrings.Add($"DM1.Table.SPN.{i}", new HardwareReservedString($"DM1.Table.SPN.{i}") { Optional = true });
                ReservedStrings.Add($"DM1.Table.FMI.{i}", new HardwareReservedString($"DM1.Table.FMI.{i}") { Optional = true });
                ReservedStrings.Add($"DM1.Table.Count.{i}", new HardwareReservedString($"DM1.Table.Count.{i}", 128) { Optional = true });
                ReservedStrings.Add($"DM1.Table.Description.{i}", new HardwareReservedString($"DM1.Table.Description.{i}", 128) { Optional = true });
            }

            // DM2 -------------------------------------------------------------------------------------------------------------------------------------

            Actions.Add(new HardwareAction("DM2GoToFirst", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Move the list pointer to the first item"
            });
            Actions.Add(new HardwareAction("DM2GoToLast", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Move the list pointer to the last item"
            });
            Actions.Add(new HardwareAction("DM2GoToNext", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Move the list pointer to the next item"
            });
            Actions.Add(new HardwareAction("DM2GoToPrevious", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Move the list pointer to the previous item"
            });
            // DM2RequestFaults is the only DM2 action without a DM1 counterpart. The DM2 section
            // has no acknowledge, log or internal-fault actions.
            Actions.Add(new HardwareAction("DM2RequestFaults", EMPTY_TYPE, "")
            {
                ActionDataHelpText = "Refresh the DM2 Fault List."
            });

            // DM2 Event definitions
            Events.Add("Dm2.VariablesWriteOk", new HardwareEvent("Dm2.VariablesWriteOk"));
            Events.Add("Dm2.VariablesWriteFail", new HardwareEvent("Dm2.VariablesWriteFail"));
            // DM2 has only these three events: no acknowledgement, active-fault or transfer events
            // like DM1.
            Events.Add("Dm2.Receiving", new HardwareEvent("Dm2.Receiving"));

            // DM2 Variables
            Variables.Add("DM2.FMI", new HardwareVariable("Dm2.FMI"));
            Variables.Add("DM2.LampStatus", new HardwareVariable("Dm2.LampStatus"));
            Variables.Add("DM2.ListPointer", new HardwareVariable("Dm2.ListPointer"));
            Variables.Add("DM2.ListPointerPercentStart", new HardwareVariable("Dm2.ListPositionPercentStart"));
            Variables.Add("DM2.ListPointerPercentEnd", new HardwareVariable("Dm2.ListPositionPercentEnd"));
            Variables.Add("DM2.OccuranceCount", new HardwareVariable("Dm2.OccuranceCount"));
            Variables.Add("DM2.PlugId", new HardwareVariable("Dm2.PlugId"));
            Variables.Add("DM2.SourceAddress", new HardwareVariable("Dm2.SourceAddress"));
            Variables.Add("DM2.SPN", new HardwareVariable("Dm2.SPN"));
            Variables.Add("DM2.TotalFaultsInList", new HardwareVariable("Dm2.TotalFaultsInList"));
            // DM2 Internal Variables
            Variables.Add("DM2.SelectedRow", new HardwareVariable("DM2.SelectedRow"));
            // Header.Status and Popup.Status use the same codes 0 to 4 in the same order with
            // different labels. For example, code 3 is StatusTimeout in one and PopupStatusTimeout
            // in the other.
            Variables.Add("DM2.Header.Status", new HardwareVariable("DM2.Header.Status"));
            Variables["DM2.Header.Status"].EnumerationValues.Add(0, "StatusOK");
            Variables["DM2.Header.Status"].EnumerationValues.Add(1, "StatusRequesting");
            Variables["DM2.Header.Status"].EnumerationValues.Add(2, "StatusReceiving");
            Variables["DM2.Header.Status"].EnumerationValues.Add(3, "StatusTimeout");
            Variables["DM2.Header.Status"].EnumerationValues.Add(4, "StatusNoStoredCodes");
            Variables.Add("DM2.Popup.Status", new HardwareVariable("DM2.Popup.Status"));
            Variables["DM2.Popup.Status"].EnumerationValues.Add(0, "PopupStatusOK");
            Variables["DM2.Popup.Status"].EnumerationValues.Add(1, "PopupStatusRequesting");
            Variables["DM2.Popup.Status"].EnumerationValues.Add(2, "PopupStatusReceiving");
            Variables["DM2.Popup.Status"].EnumerationValues.Add(3, "PopupStatusTimeout");
            Variables["DM2.Popup.Status"].EnumerationValues.Add(4, "PopupStatusNoStoredCodes");
            // A two-valued enumeration: 0 is Hidden and 1 is Showing.
            Variables.Add("DM2.Popup.Showing", new HardwareVariable("DM2.Popup.Showing"));
            Variables["DM2.Popup.Showing"].EnumerationValues.Add(0, "Hidden");
            Variables["DM2.Popup.Showing"].EnumerationValues.Add(1, "Showing");

            // Simulator Settings
            Variables.Add("SettingSimDm2", new HardwareVariable("SettingSimDm2", 0, true));

            // Broadcast Settings
            Variables.Add("broadcastLampStatus", new HardwareVariable("Dm1.LampStatusForBroadcast", 0, true));
            // The broadcast conversion variables add a fourth value, 3 "J1939 V-4", which the
            // faultConversion entries above do not list. Like those, the four keys share one
            // device name, "Dtc.FaultConversionForBroadcast".
            Variables.Add("broadcastFaultConversion.0", new HardwareVariable("Dtc.FaultConversionForBroadcast"));
            Variables["broadcastFaultConversion.0"].EnumerationValues.Add(0, "J1939 V-1");
            Variables["broadcastFaultConversion.0"].EnumerationValues.Add(1, "J1939 V-2");
            Variables["broadcastFaultConversion.0"].EnumerationValues.Add(2, "J1939 V-3");
            Variables["broadcastFaultConversion.0"].EnumerationValues.Add(3, "J1939 V-4");

            Variables.Add("broadcastFaultConversion.1", new HardwareVariable("Dtc.FaultConversionForBroadcast"));
            Variables["broadcastFaultConversion.1"].EnumerationValues.Add(0, "J1939 V-1");
            Variables["broadcastFaultConversion.1"].EnumerationValues.Add(1, "J1939 V-2");
            Variables["broadcastFaultConversion.1"].EnumerationValues.Add(2, "J1939 V-3");
            Variables["broadcastFaultConversion.1"].EnumerationValues.Add(3, "J1939 V-4");

            Variables.Add("broadcastFaultConversion.2", new HardwareVariable("Dtc.FaultConversionForBroadcast"));
            Variables["broadcastFaultConversion.2"].EnumerationValues.Add(0, "J1939 V-1");
            Variables["broadcastFaultConversion.2"].EnumerationValues.Add(1, "J1939 V-2");
            Variables["broadcastFaultConversion.2"].EnumerationValues.Add(2, "J1939 V-3");
            Variables["broadcastFaultConversion.2"].EnumerationValues.Add(3, "J1939 V-4");

            Variables.Add("broadcastFaultConversion.3", new HardwareVariable("Dtc.FaultConversionForBroadcast"));
            Variables["broadcastFaultConversion.3"].EnumerationValues.Add(0, "J1939 V-1");
            Variables["broadcastFaultConversion.3"].EnumerationValues.Add(1, "J1939 V-2");
            Variables["broadcastFaultConversion.3"].EnumerationValues.Add(2, "J1939 V-3");
            Variables["broadcastFaultConversion.3"].EnumerationValues.Add(3, "J1939 V-4");

            // Key index and port number are offset by one: preferred.0 maps to CANPort1.Address,
            // up to preferred.2 for CANPort3. Each passes 242 as the second argument.
            Variables.Add("preferred.0", new HardwareVariable("CANPort1.Address", 242));
            Variables.Add("preferred.1", new HardwareVariable("CANPort2.Address", 242));
            Variables.Add("preferred.2", new HardwareVariable("CANPort3.Address", 242));

            // The DM2 header strings mirror DM1's, with the same second arguments on Source,
            // Description and Correction.
            ReservedStrings.Add("DM2.Header.Source", new HardwareReservedString("DM2.Header.Source", 36));
            ReservedStrings.Add("DM2.Header.Plug", new HardwareReservedString("DM2.Header.Plug"));
            ReservedStrings.Add("DM2.Header.SPN", new HardwareReservedString("DM2.Header.SPN"));
            ReservedStrings.Add("DM2.Header.FMI", new HardwareReservedString("DM2.Header.FMI"));
            ReservedStrings.Add("DM2.Header.Count", new HardwareReservedString("DM2.Header.Count"));
            ReservedStrings.Add("DM2.Header.Description", new HardwareReservedString("DM2.Header.Description", 128));
            ReservedStrings.Add("DM2.Header.Correction", new HardwareReservedString("DM2.Header.Correction", 128));

            // Same 1-to-10 loop as DM1, giving 60 optional DM2 strings. Source is given 128 here,
            // not DM1's 64.
            for (int i = 1; i <= 10; i++)
            {
                ReservedStrings.Add($"DM2.Table.Source.{i}", new HardwareReservedString($"DM2.Table.Source.{i}", 128) { Optional = true });
                ReservedStrings.Add($"DM2.Table.Plug.{i}", new HardwareReservedString($"DM2.Table.Plug.{i}") { Optional = true });
                ReservedStrings.Add($"DM2.Table.SPN.{i}", new HardwareReservedString($"DM2.Table.SPN.{i}") { Optional = true});
                ReservedStrings.Add($"DM2.Table.FMI.{i}", new HardwareReservedString($"DM2.Table.FMI.{i}") { Optional = true});
                ReservedStrings.Add($"DM2.Table.Count.{i}", new HardwareReservedString($"DM2.Table.Count.{i}", 128) { Optional = true });
                ReservedStrings.Add($"DM2.Table.Description.{i}", new HardwareReservedString($"DM2.Table.Description.{i}", 128) { Optional = true });
            }

            //ProgrammingObjects
            ProgrammingObjects.Add(DMStringType, new ScriptInfo()
            {
                ScriptItemDescription = "List of DM Strings",
                ScriptItemSignature = "<b>DMStringIDs</b>"
            });

            // This object is hidden from both autocomplete and script generation, so it is only
            // reachable through its signature and the example text loaded from the project
            // resources.
            ProgrammingObjects.Add(J1939Dtc, new ScriptInfo()
            {
                HideFromAutocomplete = true,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>J1939DTC</b>",
                ScriptItemName = J1939Dtc,
                ScriptItemDescription = "<i>An object that holds information about a DTC from DM1 or DM2 list.</i>",
                ScriptItemExample = Properties.Resources.j1939DtcText
            });

            // Both fault lists declare 55 rows. ListType, not the dictionary key, selects which
            // list manager kind the device uses.
            Lists.Add("Dm1ListType", new HardwareList("Dm1ListType")
            {
                ListRowCount = 55,
                ListType = IxtaTix.Core.ProtoConduit.ListManagerType.Dm1FaultList
            });

            Lists.Add("Dm2ListType", new HardwareList("Dm2ListType")
            {
                ListRowCount = 55,
                ListType = IxtaTix.Core.ProtoConduit.ListManagerType.Dm2FaultList
            });
        }

        /// <summary>
        /// Runs the base string gathering first, then adds the four default texts from the DM
        /// application data.
        /// </summary>
        public override void GatherStrings(ConfigurationRoot configurationRoot, StringsList strings)
        {
            Arg.ValidateNotNull(nameof(StringsList), strings);

            base.GatherStrings(configurationRoot, strings);

            // The `as` cast yields null when the app data is some other type, for example if
            // Initialize did not replace it. In that case nothing beyond the base strings is
            // added.
            var appData = GetAppData() as DMData;
            if (appData != null)
            {
                // Adds the corrective-action, fault, FMI and SPN defaults in that order, whatever
                // their contents.
                strings.Add(appData.DefaultCorrectiveActionText);
                strings.Add(appData.DefaultFaultText);
                strings.Add(appData.DefaultFMIText);
                strings.Add(appData.DefaultSPNText);
            }
        }

        /// <summary>
        /// Makes sure the application data is a DMData before the base initialization runs.
        /// </summary>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            Arg.ValidateNotNull(nameof(foundApp), foundApp);

            // This is an exact type comparison, not `is`, so only a plain ApplicationDataEmpty is
            // replaced and a subclass of it is left as is. The replacement starts with zero rows
            // in both tables. It must happen before base.Initialize so the base works with the
            // DMData.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
                foundApp.ApplicationDataEntity = new DMData() { DM1TableRows = 0, DM2TableRows = 0 };

            base.Initialize(foundApp);
        }

        /// <summary>
        /// Builds the DMStringIDs picker from the current device configuration. Every other action
        /// data type goes to the base.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == DMStringType)
            {
                ConfigListItemCollection itemCollection = new ConfigListItemCollection();
                // Gathers the culture strings once, outside the loops, so each description text
                // can be turned into a string ID by lookup.
                var strings = ConfigurationService.CurrentConfiguration.CultureConfiguration.GatherStrings();

                foreach (var spnDescription in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DiagnosticSPNDescriptions)
                {
                    // Uses the same "SPN_" + code text for the first two arguments. For example,
                    // SPN code 100 gives "SPN_100" twice, followed by the description's guid
                    // string and its string ID.
                    itemCollection.Add("SPN_" + spnDescription.SPNCode, "SPN_" + spnDescription.SPNCode, spnDescription.GuidAsString, strings.GetStringID(spnDescription.Description));
                }

                foreach (var fmiDescription in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DiagnosticFMIDescriptions)
                {
                    // FMI entries follow the SPN pattern with an "FMI_" prefix. For example, FMI
                    // code 2 gives "FMI_2".
                    itemCollection.Add("FMI_" + fmiDescription.FMICode, "FMI_" + fmiDescription.FMICode, fmiDescription.GuidAsString, strings.GetStringID(fmiDescription.Description));
                }

                // Each DTC adds two entries that share its guid. SPN 100 with FMI 1 gives
                // "SPN_FMI__100_1" for the DTC text and "SPN_FMI_Action__100_1" for the action
                // text, each with the string ID of its own multi-language text.
                foreach (var dtcDescription in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation)
                {
                    itemCollection.Add("SPN_FMI__" + dtcDescription.SPNCode + "_" + dtcDescription.FMICode, "SPN_FMI__" + dtcDescription.SPNCode + "_" + dtcDescription.FMICode, dtcDescription.GuidAsString, strings.GetStringID(dtcDescription.DTCStringMulti));
                    itemCollection.Add("SPN_FMI_Action__" + dtcDescription.SPNCode + "_" + dtcDescription.FMICode, "SPN_FMI_Action__" + dtcDescription.SPNCode + "_" + dtcDescription.FMICode, dtcDescription.GuidAsString, strings.GetStringID(dtcDescription.DTCActionMulti));
                }

                return itemCollection;
            }

            // For any type other than DMStringType, the base class builds the list.
            return base.GetActionList(actionDataType);
        }
    }
}
