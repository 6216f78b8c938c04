/*
 * Four upgrade steps live here, each deriving from UpgradeMethod, passing a configuration file
 * path and a number to the base constructor and overriding UpgradeData. Three of them rewrite the
 * supplied XDocument in place, and one edits the in-memory current configuration. The programming
 * step folds single-state machines whose actions are all OnExit into EventActions blocks on the
 * events their transitions map to. The device steps turn analog and resistive input channels into
 * StandardAnalogInputBase elements with numeric operation modes, and one of them places the
 * DM2Information element in the shared context dictionary.
 */
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    public class ProgrammingStateMachineUpgrades25 : UpgradeMethod
    {
        public ProgrammingStateMachineUpgrades25()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2510034)
        {

        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);
            // Maps each event Guid to the EventActions element created for it during this call, so
            // a later transition mapping the same event, even from another state machine, appends
            // to that block instead of adding a second one.
            Dictionary<string, XElement> eventIDs = new Dictionary<string, XElement>();
            // ToArray takes a snapshot because xItem.Remove() below detaches elements from the
            // tree while the loop is still running.
            foreach (XElement xItem in document.Descendants("StateMachine").ToArray())
            {
                // Descendants also counts nested State elements, so only a machine with exactly
                // one State anywhere beneath it qualifies.
                if (xItem.Descendants("State").Count() == 1)
                {
                    IEnumerable<XElement> transitions = xItem.Descendants("StateTransition");
                    IEnumerable<XElement> actions = xItem.Descendants("StateAction");
                    // Stays true only when every StateAction has Type "OnExit"; with no actions at
                    // all it stays true, so each transition gets an empty EventActions block and
                    // the machine is still removed.
                    bool actionsItems = true;
                    foreach (XElement sa in actions)
                    {
                        if (sa.Element("Type").Value != "OnExit")
                        {
                            actionsItems = false;
                        }
                    }
                    if (actionsItems)
                    {
                        foreach (XElement st in transitions)
                        {
                            // Element(...).Value throws NullReferenceException when the child is
                            // missing, here and in the copies below.
                            string eventID = st.Element("MappedEvent").Value;
                            string ownsEvent = st.Element("OwnsEvent").Value;
                            XElement configurationEventActionsParent = null;
                            if (!eventIDs.TryGetValue(eventID, out configurationEventActionsParent))
                            {
                                // The event is the parent of the first Guid element anywhere in
                                // the document whose text equals the mapped id; if none matches,
                                // FirstOrDefault yields null and .Parent throws.
                                XElement xEvent = document.Descendants("Guid").Where(x => x.Value == eventID).FirstOrDefault().Parent;
                                configurationEventActionsParent = new XElement("EventActions");
                                eventIDs.Add(eventID, configurationEventActionsParent);
                                xEvent.Add(configurationEventActionsParent);
                                // An Owner equal to this transition's Guid is cleared, because the
                                // state machine that held the transition is about to be removed.
                                if (xEvent.Element("Owner").Value == st.Element("Guid").Value)
                                {
                                    xEvent.Element("Owner").Value = string.Empty;
                                }
                                // A ConfigurationEventTransition becomes a plain
                                // ConfigurationEvent and loses its owner whatever that owner was.
                                if (xEvent.Name == "ConfigurationEventTransition")
                                {
                                    xEvent.Name = "ConfigurationEvent";
                                    xEvent.Element("Owner").Value = string.Empty;
                                }
                                // Status is shown once per event, only when its EventActions block
                                // is first created.
                                ConfigurationService.DisplayStatus(40, "Upgrading '" + xEvent.Element("Name").Value + "'");
                            }
                            // Every action is copied once per transition. With two transitions to
                            // different events and three actions, each event gets three
                            // ConfigurationEventAction children; with both transitions on the same
                            // event, that one block gets six.
                            foreach (XElement sa in actions)
                            {
                                // The event id goes into FiredOnEvent, and four fields are copied
                                // from the StateAction; Type is not copied, since every action
                                // here is OnExit.
                                XElement configurationAction = new XElement("ConfigurationEventAction");
                                configurationAction.Add(new XElement("FiredOnEvent")
                                {
                                    Value = eventID
                                });
                                configurationAction.Add(new XElement("ActionApplication")
                                {
                                    Value = sa.Element("ActionApplication").Value
                                });
                                configurationAction.Add(new XElement("ActionData")
                                {
                                    Value = sa.Element("ActionData").Value
                                });
                                configurationAction.Add(new XElement("ActionName")
                                {
                                    Value = sa.Element("ActionName").Value
                                });
                                configurationAction.Add(new XElement("Order")
                                {
                                    Value = sa.Element("Order").Value
                                });
                                configurationEventActionsParent.Add(configurationAction);
                            }
                        }
                        ConfigurationService.DisplayStatus(40, "Removing State Machine '" + xItem.Element("Name").Value + "'");
                        // The machine is removed only after its actions have been copied; machines
                        // that fail either check are left as they are.
                        xItem.Remove();
                    }
                }
            }
        }


    }

    public class Upgrade750DeviceTo780Device : UpgradeMethod
    {
        public Upgrade750DeviceTo780Device() : base(DeviceConfiguration.DeviceConfigurationPath, 2599999)
        {

        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // The element reference itself is stored under "DM2Information"; when no such element
            // exists, the context key is left untouched.
            XElement dm2Info = document.Descendants("DM2Information").FirstOrDefault();
            if (dm2Info != null)
            {
                context["DM2Information"] = dm2Info;
            }
            // Only the first element with each channel name is converted; later duplicates keep
            // their old name.
            XElement aio1 = document.Descendants("AnalogResistiveInputOutputChannel1").FirstOrDefault();
            if (aio1 != null)
            {
                aio1.Name = "StandardAnalogInputBase";
                aio1.Element("PortType").Value = "AnalogIn";
                // Mode mapping: "0" becomes "80", "1" becomes "81", and any other value, including
                // empty, becomes "97".
                if (aio1.Element("OperationMode").Value == "0")
                {
                    aio1.Element("OperationMode").Value = "80";
                }
                else if (aio1.Element("OperationMode").Value == "1")
                {
                    aio1.Element("OperationMode").Value = "81";
                }
                else
                {
                    aio1.Element("OperationMode").Value = "97";
                }
                aio1.Element("PortName").Value = "Analog Input 1";
            }
            // Channel 2 gets the same conversion as channel 1.
            XElement aio2 = document.Descendants("AnalogResistiveInputOutputChannel2").FirstOrDefault();
            if (aio2 != null)
            {
                aio2.Name = "StandardAnalogInputBase";
                aio2.Element("PortType").Value = "AnalogIn";
                aio2.Element("PortName").Value = "Analog Input 2";
                if (aio2.Element("OperationMode").Value == "0")
                {
                    aio2.Element("OperationMode").Value = "80";
                }
                else if (aio2.Element("OperationMode").Value == "1")
                {
                    aio2.Element("OperationMode").Value = "81";
                }
                else
                {
                    aio2.Element("OperationMode").Value = "97";
                }
            }
            // Channel 3 gets the same conversion as channel 1.
            XElement aio3 = document.Descendants("AnalogResistiveInputOutputChannel3").FirstOrDefault();
            if (aio3 != null)
            {
                aio3.Name = "StandardAnalogInputBase";
                aio3.Element("PortType").Value = "AnalogIn";
                aio3.Element("PortName").Value = "Analog Input 3";
                if (aio3.Element("OperationMode").Value == "0")
                {
                    aio3.Element("OperationMode").Value = "80";
                }
                else if (aio3.Element("OperationMode").Value == "1")
                {
                    aio3.Element("OperationMode").Value = "81";
                }
                else
                {
                    aio3.Element("OperationMode").Value = "97";
                }
            }
        }
    }

    public class Upgrade350380IO : UpgradeMethod
    {
        public Upgrade350380IO() : base(DeviceConfiguration.DeviceConfigurationPath, 2610377)
        {

        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // The device name comes from the current configuration, not from the document, and
            // Contains is an ordinal, case-sensitive test.
            if (ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.Contains("PV3"))
            {
                foreach (XElement inputElement in document.Descendants("StandardInput"))
                {
                    // "Analog" is tested first, so a port name holding both words gets mode 80;
                    // ports matching neither stay StandardInput.
                    if (inputElement.Element("PortName").Value.Contains("Analog"))
                    {
                        inputElement.Name = "StandardAnalogInputBase";
                        // Add appends a new OperationMode child without checking for an existing
                        // one.
                        inputElement.Add(new XElement("OperationMode", 80.ToString()));
                    }
                    else if (inputElement.Element("PortName").Value.Contains("Resistive"))
                    {
                        inputElement.Name = "StandardAnalogInputBase";
                        inputElement.Add(new XElement("OperationMode", 81.ToString()));
                    }
                }
            }
        }
    }

    public class UpgradeDMVariablesGauges : UpgradeMethod
    {

        public UpgradeDMVariablesGauges() : base("GaugeAppConfiguration/GaugeApp.xml", 2610120)
        {

        }

        /// <summary>
        /// Renames six ReservedString objects in ProgrammingConfiguration on the current
        /// configuration instead of editing the XML document passed in.
        /// </summary>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // FirstOrDefault renames only the first exact, case-sensitive match; a missing name is
            // skipped, and the variable is reused for all six lookups.
            ReservedString dm2DevName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(x => x.Name == "Dm2.DeviceName").FirstOrDefault();
            if (dm2DevName != null)
            {
                dm2DevName.Name = "DM2.Header.Source";
            }
            dm2DevName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(x => x.Name == "Dm2.DiagnosticString").FirstOrDefault();
            if (dm2DevName != null)
            {
                dm2DevName.Name = "DM2.Header.Description";
            }
            dm2DevName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(x => x.Name == "Dm2.CorrectiveActionString").FirstOrDefault();
            if (dm2DevName != null)
            {
                dm2DevName.Name = "DM2.Header.Correction";
            }
            // DM1 names follow the same pattern, giving the DM1 header names Source, Description
            // and Correction.
            dm2DevName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(x => x.Name == "Dm1.DeviceName").FirstOrDefault();
            if (dm2DevName != null)
            {
                dm2DevName.Name = "DM1.Header.Source";
            }
            dm2DevName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(x => x.Name == "Dm1.DiagnosticString").FirstOrDefault();
            if (dm2DevName != null)
            {
                dm2DevName.Name = "DM1.Header.Description";
            }
            dm2DevName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(x => x.Name == "Dm1.CorrectiveActionString").FirstOrDefault();
            if (dm2DevName != null)
            {
                dm2DevName.Name = "DM1.Header.Correction";
            }
        }
    }
}
