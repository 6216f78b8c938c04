/*
 * Declares three hardware applications, each of which registers in its constructor what it exposes
 * through the HardwareApplication base: actions, events, variables, reserved strings, lists and
 * script objects. TestApplication registers one unit-test action and four variables. UIApplication
 * offers page views as targets for its Show View action. For VectorCAN, Initialize first ensures
 * the application data is VectorCANData, then lets the base initialize, then reconciles mapped
 * variable and string items with the raw signals; GetActionList later reads those mapped items to
 * offer writable signals. Both OnGenerateConfiguration overrides only check their arguments.
 */
namespace IxtaTix.ObjectModel.Applications
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using IxtaTix.Core.NextGenPackage;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Framework.Utility;
    using IxtaTix.ObjectModel.GaugeInformation.PageViews;
    using IxtaTix.ObjectModel.HardwareDefinitions;
    using IxtaTix.ObjectModel.Programming;



    /// <summary>
    /// Marked OnlyInAllInstallation; its variables use the full "TestApp." names both as dictionary
    /// keys and as hardware variable names.
    /// </summary>
    class TestApplication : HardwareApplication
    {
        public TestApplication()
            : base(ApplicationTypes.TestApp, "Test Application")
        {
            OnlyInAllInstallation = true;

            Actions.Add(new HardwareAction("TestApp.RunUnitTests", EMPTY_TYPE, "") { ActionDataHelpText = "Runs the unit tests" });
            Variables.Add("TestApp.UnitTestsRunning", new HardwareVariable("TestApp.UnitTestsRunning"));
            Variables.Add("TestApp.UnitTestsRun", new HardwareVariable("TestApp.UnitTestsRun"));
            Variables.Add("TestApp.UnitTestsPassed", new HardwareVariable("TestApp.UnitTestsPassed"));
            Variables.Add("TestApp.UnitTestsFailed", new HardwareVariable("TestApp.UnitTestsFailed"));
        }

        /// <summary>
        /// Adds nothing to the base lookup; every action data type is answered by
        /// HardwareApplication.GetActionList.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            return base.GetActionList(actionDataType);
        }
    }

    public class UIApplication : HardwareApplication
    {
        /// <summary>
        /// Data-type name shared by the Show View action, the script object registration and the
        /// check in GetActionList, so all three must use this same string.
        /// </summary>
        public const string PageViewType = "PageViewIDs";

        public UIApplication()
            : base(ApplicationTypes.UIApp, "User Interface Manager")
        {
            Actions.Add(new HardwareAction("Show View", PageViewType, "") { ActionDataHelpText = "Show the view and hide the current view for this layer" });

            // Registers PageViewIDs as a script object with a description and a bold signature.
            ProgrammingObjects.Add(PageViewType, new ScriptInfo() { ScriptItemDescription = "List of page views", ScriptItemSignature = "<b>PageViewIDs</b>" });
        }

        /// <summary>
        /// Throws ArgumentNullException for a null configuration, newList or serializer, checked in
        /// that order; tarPath is not checked and no files are added to newList.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (newList == null)
            {
                throw new ArgumentNullException("newList");
            }

            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }
        }

        /// <summary>
        /// For PageViewIDs, builds the choices from the page-view layers; any other data type goes
        /// to the base implementation.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == PageViewType)
            {
                ConfigListItemCollection items = new ConfigListItemCollection();

                // Reads the global current configuration rather than an argument, so the list
                // reflects whatever configuration is loaded at call time.
                foreach (Layer layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
                {
                    // Layer index 0 and layers flagged IgnoreInBinaryFormats contribute nothing;
                    // layers, and the page views within each, are visited in collection order.
                    if (layer.LayerIndex > 0 && !layer.IgnoreInBinaryFormats)
                    {
                        foreach (var pageView in layer.PageViews)
                        {
                            // Example: layer "Main" with page view "Home" gives "Main.Home", which
                            // Script.CreateIdentifier turns into the item identifier; the GUID
                            // string and ObjectId identify the page view, and Tag keeps the object
                            // itself.
                            string newName = string.Format("{0}.{1}", layer.Name, pageView.Name);

                            ConfigListItem newItem = new ConfigListItem(newName, Script.CreateIdentifier(newName), pageView.GuidAsString, pageView.ObjectId) { Tag = pageView };
                            items.Add(newItem);
                        }
                    }
                }

                return items;
            }
            else
            {
                return base.GetActionList(actionDataType);
            }            
        }
    }

    public class VectorCANApplication : HardwareApplication
    {
        /// <summary>
        /// Resolves the client panel type by assembly-qualified name at run time, so this assembly
        /// compiles without a reference to IxtaTix.WindowsClient; a new list is built on every get.
        /// </summary>
        public override List<Type> UserInterfaceTypes
        {
            get
            {
                return new List<Type>() { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.VectorCANPanel, IxtaTix.WindowsClient") };
            }
        }

        public static readonly string AppDescription = "Vector CAN Application";

        public VectorCANApplication() : base(ApplicationTypes.VectorCANApp, AppDescription) 
        {
            // Only this action takes a signal as its data; GetActionList answers SignalType with
            // the writable mapped signals.
            Actions.Add(new HardwareAction("Tx VectorCAN Signal", SignalType, "") { ActionDataHelpText = "Send a VectorCAN Signal" });

            Actions.Add(new HardwareAction("Get UDS Node List", EMPTY_TYPE, "") { ActionDataHelpText = "Gets the list of UDS nodes on the network" });
            Actions.Add(new HardwareAction("Get UDS DTC List", EMPTY_TYPE, "") { ActionDataHelpText = "Gets the DTC list from the currently selected UDS node" });
            Actions.Add(new HardwareAction("Clear UDS DTC List", EMPTY_TYPE, "") { ActionDataHelpText = "Clears the DTC list from the currently selected UDS node" });
            Actions.Add(new HardwareAction("Start Heartbeat", EMPTY_TYPE, "") { ActionDataHelpText = "Don't use this" });
            Actions.Add(new HardwareAction("Stop Heartbeat", EMPTY_TYPE, "") { ActionDataHelpText = "Don't use this" });
            Actions.Add(new HardwareAction("Update Trip Variables", EMPTY_TYPE, "") { ActionDataHelpText = "Updates the Trip Variables" });
            // Each response action takes the same object type that its matching request event
            // carries; for example, ReadDataRequested and Send Read Data Response both use
            // UdsReadWriteData.
            Actions.Add(new HardwareAction("Send Read Data Response", UdsReadWriteDataType, "") { ActionDataHelpText = "Send response to a UDS Read Data request" });
            Actions.Add(new HardwareAction("Send Write Data Response", UdsReadWriteDataType, "") { ActionDataHelpText = "Send response to a UDS Write Data request" });
            Actions.Add(new HardwareAction("Send IO Control Response", UdsInputOutputControlType, "") { ActionDataHelpText = "Send response to a UDS Input/Output Control request" });
            Actions.Add(new HardwareAction("Send Routine Control Response", UdsRoutineControlType, "") { ActionDataHelpText = "Send response to a UDS Routine Control request" });
            Actions.Add(new HardwareAction("Shutdown PMIC", EMPTY_TYPE, "") { ActionDataHelpText = "Don't use this" });
            Actions.Add(new HardwareAction("Get Approved UDS Device Id List", EMPTY_TYPE, "") { ActionDataHelpText = "Gets the list of Identifiers of Approved UDS Devices" });

            // Dictionary keys are local names, while each HardwareEvent carries a
            // "VectorCAN."-prefixed name; the four request events also declare the type of their
            // event data.
            Events.Add("StartProgrammingE51", new HardwareEvent("VectorCAN.StartProgrammingE51"));
            Events.Add("ReadDataRequested", new HardwareEvent("VectorCAN.ReadDataRequested") { EventDataType = typeof(UdsReadWriteData) });
            Events.Add("WriteDataRequested", new HardwareEvent("VectorCAN.WriteDataRequested") { EventDataType = typeof(UdsReadWriteData) });
            Events.Add("IoControlRequested", new HardwareEvent("VectorCAN.IoControlRequested") { EventDataType = typeof(UdsIoControl) });
            Events.Add("RoutineControlRequested", new HardwareEvent("VectorCAN.RoutineControlRequested") { EventDataType = typeof(UdsRoutineControl) });
            Events.Add("DTC Node Count List Updated", new HardwareEvent("VectorCAN.DTCCountListUpdated"));
            Events.Add("DTC List Updated", new HardwareEvent("VectorCAN.DTCListUpdated"));
            Events.Add("CriticalTemperature", new HardwareEvent("VectorCAN.CriticalTemperature"));
            Events.Add("Approved Device Id List Updated", new HardwareEvent("VectorCAN.UdsApprovedListUpdated"));

            // Each variable starts at 0.0 and states its unit; the key and the hardware name
            // differ, e.g. "batteryVoltage" maps to "VectorCAN.BatteryVoltage".
            Variables.Add("PercentComplete", new HardwareVariable("VectorCAN.PercentComplete", 0.0, false, "%"));
            Variables.Add("CpuTemperature", new HardwareVariable("VectorCAN.CPUTemperature", 0.0, false, "C", true));
            Variables.Add("PmicTemperature", new HardwareVariable("VectorCAN.PMICTemperature", 0.0, false, "C", true));
            Variables.Add("batteryVoltage", new HardwareVariable("VectorCAN.BatteryVoltage", 0.0, false, "V", true));
            Variables.Add("TripAOdometer", new HardwareVariable("VectorCAN.TripAOdometer", 0.0, false, "m", true));
            Variables.Add("TripBOdometer", new HardwareVariable("VectorCAN.TripBOdometer", 0.0, false, "m", true));
            Variables.Add("Odometer", new HardwareVariable("VectorCAN.Odometer", 0.0, false, "m", true));

            ReservedStrings.Add("ProgrammingError", new HardwareReservedString("VectorCAN.ProgrammingError", 128));

            // Row counts are 5 for UDS nodes and 15 each for DTCs and approved ids; ListType
            // selects the list manager type for each list.
            Lists.Add("UdsNodes", new HardwareList("UdsNodes") { ListRowCount = 5, ListType = IxtaTix.Core.ProtoConduit.ListManagerType.VectorCANNodes });
            Lists.Add("UdsDtcs", new HardwareList("UdsDtcs") { ListRowCount = 15, ListType = IxtaTix.Core.ProtoConduit.ListManagerType.VectorCANDtcs });
            Lists.Add("UdsApprovedIds", new HardwareList("UdsApprovedIds") { ListRowCount = 15, ListType = IxtaTix.Core.ProtoConduit.ListManagerType.UDSApprovedIds });

            // Each UDS script object is visible to autocomplete but hidden from script generation;
            // its name is the type constant and its signature is that name in bold, e.g.
            // "<b>UdsNode</b>".
            ProgrammingObjects.Add(UdsReadWriteDataType, new ScriptInfo() { HideFromAutocomplete = false, HideFromScriptGeneration = true, ScriptItemSignature = "<b>" + UdsReadWriteDataType + "</b>", ScriptItemName = UdsReadWriteDataType, ScriptItemDescription = "<i>An object that holds the information necessary to handle a UDS Read ($22) or Write ($2E) Data by Identifier request.</i>" });
            ProgrammingObjects.Add(UdsInputOutputControlType, new ScriptInfo() { HideFromAutocomplete = false, HideFromScriptGeneration = true, ScriptItemSignature = "<b>" + UdsInputOutputControlType + "</b>", ScriptItemName = UdsInputOutputControlType, ScriptItemDescription = "<i>An object that holds the information necessary to handle a UDS Input/Output Control ($2F) by Identifier request.</i>" });
            ProgrammingObjects.Add(UdsRoutineControlType, new ScriptInfo() { HideFromAutocomplete = false, HideFromScriptGeneration = true, ScriptItemSignature = "<b>" + UdsRoutineControlType + "</b>", ScriptItemName = UdsRoutineControlType, ScriptItemDescription = "<i>An object that holds the information necessary to handle a UDS Routine Control ($31) by Identifier request.</i>" });
            ProgrammingObjects.Add(UdsNodeType, new ScriptInfo() { HideFromAutocomplete = false, HideFromScriptGeneration = true, ScriptItemSignature = "<b>" + UdsNodeType + "</b>", ScriptItemName = UdsNodeType, ScriptItemDescription = "<i>An object that holds information about a UDS network node.</i>" });
            ProgrammingObjects.Add(UdsDtcType, new ScriptInfo() { HideFromAutocomplete = false, HideFromScriptGeneration = true, ScriptItemSignature = "<b>" + UdsDtcType + "</b>", ScriptItemName = UdsDtcType, ScriptItemDescription = "<i>An object that holds information about a UDS DTC.</i>" });
            ProgrammingObjects.Add(UdsApprovedIdType, new ScriptInfo() { HideFromAutocomplete = false, HideFromScriptGeneration = true, ScriptItemSignature = "<b>" + UdsApprovedIdType + "</b>", ScriptItemName = UdsApprovedIdType, ScriptItemDescription = "<i>An object that holds information about approved device id.</i>" });
        }

        /// <summary>
        /// Static fields are initialized before any instance constructor runs, so the constructor
        /// above can use these names even though they appear after it.
        /// </summary>
        public static readonly string SignalType = "VectorCAN Signal";
        public static readonly string UdsReadWriteDataType = "UdsReadWriteData";
        public static readonly string UdsInputOutputControlType = "UdsIoControl";
        public static readonly string UdsRoutineControlType = "UdsRoutineControl";
        public static readonly string UdsNodeType = "UdsNode";
        public static readonly string UdsDtcType = "UdsDtc";
        public static readonly string UdsApprovedIdType = "UdsApprovedId";

        /// <summary>
        /// foundApp is validated first. Empty data is then swapped for a new VectorCANData before
        /// base.Initialize, so both the base and LoadVectorCANRawData see VectorCANData, and the
        /// reconciliation runs only after base.Initialize returns.
        /// </summary>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            Arg.ValidateNotNull("foundApp", foundApp);

            // Compares exact types, so only an ApplicationDataEmpty instance itself is replaced,
            // not an instance of a derived type.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new VectorCANData();
            }

            base.Initialize(foundApp);

            if (foundApp != null)
            {
                VectorCANData myData = foundApp.ApplicationDataEntity as VectorCANData;

                LoadVectorCANRawData(myData);
            }
        }

        /// <summary>
        /// The result is whatever base.Verify returns for the configuration.
        /// </summary>
        public override ApplicationInformation Verify(ConfigurationRoot configuration)
        {
            var appInfo = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(n => n.ApplicationName.Contains("VectorCANApp")).FirstOrDefault();

            return base.Verify(configuration);
        }

        /// <summary>
        /// For each raw signal, finds or creates its mapped item: ASCII-unit signals go to
        /// MappedStrings and all others to MappedVariables, and the key, cycle time and message
        /// type are refreshed. Matching compares whole raw signal names, so a signal matches only
        /// the item mapped under its exact name.
        /// </summary>
        private void LoadVectorCANRawData(VectorCANData vcd)
        {
            EntityCollection<MappedVariableItem> mappedVariables = vcd.MappedVariables;
            EntityCollection<MappedStringItem> mappedStrings = vcd.MappedStrings;

            // Each entry's Key becomes the mapped item's Key, and its Value supplies the raw name,
            // unit, scaling and timing. Mapped items with no matching raw signal are left in
            // place, because nothing is removed.
            foreach (var item in vcd.VectorCANRawSignals)
            {
                // Case-sensitive substring test, so a unit such as "ASCII8" makes a string signal,
                // while "ascii" makes a variable.
                if (item.Value.Unit.Contains("ASCII"))
                {
                    // If several items share the raw name, FirstOrDefault updates only the first.
                    var gotItem = mappedStrings.Where(n => n.RawSignalName == item.Value.Name).FirstOrDefault();

                    if (gotItem == null)
                    {
                        gotItem = new MappedStringItem()
                        {
                            RawSignalName = item.Value.Name,
                            Key = item.Key,
                            CycleTime = item.Value.CycleTime,
                            MessageType = item.Value.MessageType,
                        };

                        // On both the new and existing paths, a present mapped string supplies
                        // SignalName and is marked as not owning its reserved string.
                        if (gotItem.MappedString != null)
                        {
                            gotItem.SignalName = gotItem.MappedString.MappedReservedString;
                            gotItem.MappedString.OwnsReservedString = false;
                        }
                        vcd.MappedStrings.Add(gotItem);
                    }
                    else
                    {
                        // An existing item keeps its RawSignalName; only key, cycle time and
                        // message type are refreshed from the raw signal.
                        gotItem.Key = item.Key;
                        gotItem.CycleTime = item.Value.CycleTime;
                        gotItem.MessageType = item.Value.MessageType;
                        if (gotItem.MappedString != null)
                        {
                            gotItem.SignalName = gotItem.MappedString.MappedReservedString;
                            gotItem.MappedString.OwnsReservedString = false;
                        }
                    }
                }
                else
                {
                    var gotItem = mappedVariables.Where(n => n.RawSignalName == item.Value.Name).FirstOrDefault();
                    if (gotItem == null)
                    {
                        // The new and existing paths copy the same fields: key, factor, offset,
                        // minimum, maximum, cycle time and message type, plus SignalName from
                        // VariableDescription and OwnsVariable cleared.
                        gotItem = new MappedVariableItem()
                        {
                            RawSignalName = item.Value.Name,
                        };
                        gotItem.SignalName = gotItem.VariableDescription;
                        gotItem.Key = item.Key;
                        gotItem.Factor = item.Value.Factor;
                        gotItem.Offset = item.Value.Offset;
                        gotItem.Minimum = item.Value.Minimum;
                        gotItem.Maximum = item.Value.Maximum;
                        gotItem.CycleTime = item.Value.CycleTime;
                        gotItem.MessageType = item.Value.MessageType;
                        gotItem.OwnsVariable = false;

                        // Read signals default to initially invalid and every other message type
                        // to valid; e.g. MessageType Read gives DefaultInitiallyInvalid = true.
                        if (item.Value.MessageType == VectorMessageType.Read)
                        {
                            gotItem.DefaultInitiallyInvalid = true;
                        }
                        else
                            gotItem.DefaultInitiallyInvalid = false;

                        // The item is added only after all of its fields are set.
                        vcd.MappedVariables.Add(gotItem);
                    }
                    else
                    {
                        gotItem.SignalName = gotItem.VariableDescription;
                        gotItem.Key = item.Key;
                        gotItem.Factor = item.Value.Factor;
                        gotItem.Offset = item.Value.Offset;
                        gotItem.Minimum = item.Value.Minimum;
                        gotItem.Maximum = item.Value.Maximum;
                        gotItem.CycleTime = item.Value.CycleTime;
                        gotItem.MessageType = item.Value.MessageType;
                        gotItem.OwnsVariable = false;

                        if (item.Value.MessageType == VectorMessageType.Read)
                        {
                            gotItem.DefaultInitiallyInvalid = true;
                        }
                        else
                            gotItem.DefaultInitiallyInvalid = false;
                    }
                }
            }
        }


        /// <summary>
        /// Same checks as the UIApplication override: ArgumentNullException for configuration,
        /// newList or serializer in that order, with nothing added to newList.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (newList == null)
            {
                throw new ArgumentNullException("newList");
            }

            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }
        }

        /// <summary>
        /// For SignalType, lists signals from this application's VectorCANData, which Initialize
        /// supplies when the data was ApplicationDataEmpty; other types go to the base.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == SignalType)
            {
                ConfigListItemCollection items = new ConfigListItemCollection();

                var appData = this.GetAppData() as VectorCANData;

                // Only Write signals whose mapped name is not empty are offered; variables come
                // before strings, each listed by description, GUID string and Key.
                foreach (var signal in appData.MappedVariables.Where(s => s.MessageType == VectorMessageType.Write && s.MappedVariable != string.Empty))
                {
                    items.Add(new ConfigListItem(signal.VariableDescription, signal.GuidAsString, signal.Key));
                }
                foreach (var signal in appData.MappedStrings.Where(s => s.MessageType == VectorMessageType.Write && s.MappedReservedString != string.Empty))
                {
                    items.Add(new ConfigListItem(signal.ReservedStringDescription, signal.GuidAsString, signal.Key));
                }
                return items;
            }
            else
            {
                return base.GetActionList(actionDataType);
            }
        }
    }


}
