/*
 * Three upgrade steps rewrite ProgrammingConfiguration.xml in place, and each is registered
 * through its base constructor with that path and a number. The PDM step does nothing unless an
 * ApplicationInformation named PdmApp exists. It adds new PDM actions and turns each PdmCommandSet
 * into a ConfigurationEvent whose ordered actions call PDM actions or fire PLU variable events
 * through the CCM application. It then rewires state actions onto that event and converts the
 * settings of each output and module. The script step rewrites script text for names containing
 * '#', and the last step remaps each output's loss-of-communication value.
 */
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems
{

    /// <summary>
    /// Each private step below re-finds the CCM and PdmApp nodes by name, so every
    /// ApplicationInformation needs an ApplicationName child and both applications must be present.
    /// </summary>
    public class ProgrammingPdmUpgrades26 : UpgradeMethod
    {
        public ProgrammingPdmUpgrades26()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2610000)
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);

            // Without a PdmApp application there is nothing to convert, so the document is left
            // exactly as it was.
            if (document.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName").Value == "PdmApp") == null)
            {
                return;
            }

            // UpgradeCommandSets must run before UpgradeOutputs, because UpgradeOutputs looks up
            // the DisableOutput and EnableOutput actions by name, and only UpgradeCommandSets
            // creates them.
            UpgradeCommandSets(document);
            UpgradeOutputs(document);
            UpgradeModuleFeedbackRate(document);
            UpgradeModuleRepetitionRate(document);
        }

        private static void UpgradeCommandSets(XDocument document)
        {
            // Throughout this file an action is referenced by its Guid: the Fire Event action's
            // Guid is what goes into each ActionName field, not the text "Fire Event".
            var ccmApp = document.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName").Value == "CCM");
            var fireEventActionGuid = ccmApp.Descendants("ApplicationAction").FirstOrDefault(x => x.Element("ActionName").Value == "Fire Event").Element("Guid").Value;

            var pdmAppNode = document.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName").Value == "PdmApp");

            var appActionsNode = pdmAppNode.Element("AppActions");

            // Each new action gets a fresh Guid; the last argument is stored as the action's
            // ActionData label, telling what kind of object the action takes.
            var disableAction = AddAppActionNode(appActionsNode, "DisableOutput", "PDM Output").Element("Guid").Value;
            var enableAction = AddAppActionNode(appActionsNode, "EnableOutput", "PDM Output").Element("Guid").Value;
            var highPriorityUpdateAction = AddAppActionNode(appActionsNode, "HighPriorityUpdate", "PDM Output").Element("Guid").Value;

            var setPwmModeAction = AddAppActionNode(appActionsNode, "SetPwmCommandMode", "Motor Model Output").Element("Guid").Value;
            var setPositionModeAction = AddAppActionNode(appActionsNode, "SetPositionCommandMode", "Motor Model Output").Element("Guid").Value;

            // Keys are module InstanceNumber, then output PortId. Dictionary.Add throws
            // ArgumentException on a repeated instance number, or on a repeated port within one
            // module.
            var pdmOutputLookup = new Dictionary<string, Dictionary<string, XElement>>();

            foreach (var module in document.Descendants("PowerDistributionModule"))
            {
                pdmOutputLookup.Add(module.Element("InstanceNumber").Value, new Dictionary<string, XElement>());

                foreach (var output in module.Descendants("PdmOutput"))
                {
                    pdmOutputLookup[module.Element("InstanceNumber").Value].Add(output.Element("PortId").Value, output);
                }
            }

            // Each command set becomes a new ConfigurationEvent named after it and appended to the
            // Events node, so its Guid can replace the command set in state actions below.
            foreach (var commandSet in document.Descendants("PdmCommandSet"))
            {
                var eventNode = AddEventNode(
                    document.Element("ProgrammingConfiguration").Element("Events"),
                    commandSet.Element("Name").Value);

                // The counter restarts for each command set and grows with every action added, not
                // every command. Two level commands in a high-priority set give orders 1, 2, 3, 4.
                var order = 1;

                // Orders are compared as numbers; the new event actions are renumbered from 1 in
                // that sorted sequence, not copied from the old values.
                foreach (var pdmCommand in commandSet.Descendants("PdmCommand").OrderBy(x => int.Parse(x.Element("Order").Value, CultureInfo.InvariantCulture)))
                {
                    // Both keys must exist in the lookup; a command naming an unknown module or
                    // channel throws KeyNotFoundException.
                    var moduleInstance = pdmCommand.Element("ModuleInstance").Value;
                    var outputPort = pdmCommand.Element("OutputChannel").Value;

                    // A motor-model command becomes one PDM action: CommandData "0" selects
                    // SetPwmCommandMode, and any other value selects SetPositionCommandMode. The
                    // action data is the output's Guid.
                    if (pdmCommand.Element("IsMotorModelModeCommand").Value == "True")
                    {
                        var eventActionsNode = eventNode.Element("EventActions");
                        var pdmAppGuid = pdmAppNode.Element("Guid").Value;
                        var actionGuid = pdmCommand.Element("CommandData").Value == "0" ? setPwmModeAction : setPositionModeAction;
                        var actionData = pdmOutputLookup[moduleInstance][outputPort].Element("Guid").Value;

                        AddEventActionNode(
                            eventActionsNode,
                            pdmAppGuid,
                            actionGuid,
                            actionData,
                            (order++).ToString());
                    }
                    else
                    {
                        // Any other command sets an output level. The output's MappedVariable
                        // holds the Guid of a Variable node, whose Name and GroupName are used
                        // below.
                        var outputVariableGuid = pdmOutputLookup[moduleInstance][outputPort].Element("MappedVariable").Value;
                        var outputVariable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Guid").Value == outputVariableGuid);

                        var outputLevelValue = pdmCommand.Element("CommandData").Value;

                        // For a variable named "Lamp" and CommandData "50", the name is
                        // "Lamp.50%".
                        var pluEventNodeName = string.Format("{0}.{1}%", outputVariable.Element("Name").Value, outputLevelValue);

                        // A PLU event already targeting this variable with exactly the same
                        // Equation string is reused. Otherwise a new one is added to Events, and
                        // because Descendants is re-queried on every command, a later command at
                        // the same level will find it.
                        var pluEventNode = document.Descendants("ConfigurationEventPLUVariable").FirstOrDefault(
                                x => x.Element("PLUOutputObject").Value == outputVariableGuid &&
                                x.Element("Equation").Value == outputLevelValue) ?? AddVariablePluEventNode(
                                    document.Element("ProgrammingConfiguration").Element("Events"),
                                    pluEventNodeName,
                                    outputVariable.Element("GroupName").Value,
                                    outputLevelValue,
                                    outputVariableGuid);

                        var eventActionsNode = eventNode.Element("EventActions");
                        var ccmAppGuid = ccmApp.Element("Guid").Value;
                        var fireEventActionName = fireEventActionGuid;
                        var pluEventNodeGuid = pluEventNode.Element("Guid").Value;

                        // The event action asks CCM to fire the PLU event, so the level change
                        // still happens through the variable.
                        AddEventActionNode(
                            eventActionsNode,
                            ccmAppGuid,
                            fireEventActionName,
                            pluEventNodeGuid,
                            (order++).ToString());

                        // If this command set is high priority, add the high priority action
                        if (commandSet.Element("IsHighPriority").Value == "True")
                        {
                            // In a high-priority set, each level command is followed by a
                            // HighPriorityUpdate on the same output, which takes the next order
                            // number.
                            var eventActionsNode2 = eventNode.Element("EventActions");
                            var pdmAppGuid = pdmAppNode.Element("Guid").Value;
                            var actionGuid = highPriorityUpdateAction;
                            var actionData = pdmOutputLookup[moduleInstance][outputPort].Element("Guid").Value;

                            AddEventActionNode(
                                eventActionsNode2,
                                pdmAppGuid,
                                actionGuid,
                                actionData,
                                (order++).ToString());
                        }
                    }
                }

                // RE-WIRE (as necessary) - COMMANDSET ONLY
                foreach (var stateAction in document.Descendants("StateAction").Where(x => x.Element("ActionApplication").Value == pdmAppNode.Element("Guid").Value && x.Element("ActionData").Value == commandSet.Element("Guid").Value))
                {
                    // State actions that called PdmApp with this command set's Guid now fire the
                    // new event through CCM instead. Only the three fields are changed, not the
                    // tree's structure.
                    stateAction.Element("ActionApplication").Value = ccmApp.Element("Guid").Value;
                    stateAction.Element("ActionName").Value = fireEventActionGuid;
                    stateAction.Element("ActionData").Value = eventNode.Element("Guid").Value;
                }
            }
        }

        /// <summary>
        /// Converts every PdmOutput to the new layout. Where the output has an enabled variable, it
        /// also turns CCM fire-event actions that drive that variable to 0 or 1 into direct
        /// DisableOutput or EnableOutput calls on the output.
        /// </summary>
        private static void UpgradeOutputs(XDocument document)
        {
            var ccmApp = document.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName").Value == "CCM");

            var ccmAppGuid = ccmApp.Element("Guid").Value;
            var fireEventActionGuid = ccmApp.Descendants("ApplicationAction").FirstOrDefault(x => x.Element("ActionName").Value == "Fire Event").Element("Guid").Value;

            var pdmAppNode = document.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName").Value == "PdmApp");

            var pdmAppGuid = pdmAppNode.Element("Guid").Value;
            // FirstOrDefault followed by Element throws if either action is missing, which is why
            // UpgradeCommandSets must run first.
            var disableOutputActionGuid = pdmAppNode.Descendants("ApplicationAction").FirstOrDefault(x => x.Element("ActionName").Value == "DisableOutput").Element("Guid").Value;
            var enableOutputActionGuid = pdmAppNode.Descendants("ApplicationAction").FirstOrDefault(x => x.Element("ActionName").Value == "EnableOutput").Element("Guid").Value;

            foreach (var pdmOutput in document.Descendants("PdmOutput"))
            {
                var overCurrentShutdownLevel = pdmOutput.Element("OvercurrentShutdownLevel");

                // The stored number is divided by 2.5, truncated toward zero and cast to the enum,
                // and its name is written back. For "25", 25 / 2.5 = 10, so member 10 is written;
                // if no member has that value, ToString writes "10". The invariant culture means a
                // value such as "7.5" is read with a dot.
                overCurrentShutdownLevel.Value = ((PdmOvercurrentShutdownLevel)(int)(double.Parse(overCurrentShutdownLevel.Value, CultureInfo.InvariantCulture) / 2.5))
                    .ToString();

                // Rename only; each element keeps its value, and both elements must exist or the
                // call throws.
                pdmOutput.Element("Feedback").Name = "FeedbackVariable";
                pdmOutput.Element("DiagnosticBits").Name = "DiagnosticBitsVariable";

                // The four new settings are appended with fixed starting values, whatever the
                // output held before.
                pdmOutput.Add(new XElement("PowerOnResetValue", PdmPowerOnResetValue.Disabled.ToString()));
                pdmOutput.Add(new XElement("LossOfCommunicationMode", PdmLossOfCommunicationMode.Off.ToString()));
                pdmOutput.Add(new XElement("SwitchControlSource", PdmSwitchControlSource.Disabled.ToString()));
                pdmOutput.Add(new XElement("SwitchControlMode", PdmSwitchControlMode.OnIfHighOrLow.ToString()));

                var enabledVariableGuid = pdmOutput.Element("EnabledVariable").Value;

                // An empty or absent EnabledVariable value skips the rewiring, so the output keeps
                // only the conversions above.
                if (!string.IsNullOrEmpty(enabledVariableGuid))
                {
                    // The query is lazy, so each Where below runs it again over the current
                    // document.
                    var pluVariableNodes = document.Descendants("ConfigurationEventPLUVariable").Where(x => x.Element("PLUOutputObject").Value == enabledVariableGuid);

                    // Equation is trimmed before comparing: " 0" counts as disable and " 1" as
                    // enable. PLU events with any other equation are left as they are.
                    var disablePluNodes = pluVariableNodes.Where(x => x.Element("Equation").Value.Trim() == "0");

                    foreach (var pluNode in disablePluNodes)
                    {
                        var pluGuid = pluNode.Element("Guid").Value;

                        // Both state actions and event actions that fired this PLU event through
                        // CCM are redirected to call the output's action directly. The PLU event
                        // node itself stays in the document.
                        foreach (var pluStateAction in document.Descendants("StateAction").Where(x => x.Element("ActionApplication").Value == ccmAppGuid && x.Element("ActionName").Value == fireEventActionGuid && x.Element("ActionData").Value == pluGuid))
                        {
                            pluStateAction.Element("ActionApplication").Value = pdmAppGuid;
                            pluStateAction.Element("ActionName").Value = disableOutputActionGuid;
                            pluStateAction.Element("ActionData").Value = pdmOutput.Element("Guid").Value;
                        }

                        foreach (var eventAction in document.Descendants("ConfigurationEventAction").Where(x => x.Element("ActionApplication").Value == ccmAppGuid && x.Element("ActionName").Value == fireEventActionGuid && x.Element("ActionData").Value == pluGuid))
                        {
                            eventAction.Element("ActionApplication").Value = pdmAppGuid;
                            eventAction.Element("ActionName").Value = disableOutputActionGuid;
                            eventAction.Element("ActionData").Value = pdmOutput.Element("Guid").Value;
                        }
                    }

                    var enablePluNodes = pluVariableNodes.Where(x => x.Element("Equation").Value.Trim() == "1");

                    // Same redirection as above, but to EnableOutput for equations that equal "1".
                    foreach (var pluNode in enablePluNodes)
                    {
                        var pluGuid = pluNode.Element("Guid").Value;

                        foreach (var pluStateAction in document.Descendants("StateAction").Where(x => x.Element("ActionApplication").Value == ccmAppGuid && x.Element("ActionName").Value == fireEventActionGuid && x.Element("ActionData").Value == pluGuid))
                        {
                            pluStateAction.Element("ActionApplication").Value = pdmAppGuid;
                            pluStateAction.Element("ActionName").Value = enableOutputActionGuid;
                            pluStateAction.Element("ActionData").Value = pdmOutput.Element("Guid").Value;
                        }

                        foreach (var eventAction in document.Descendants("ConfigurationEventAction").Where(x => x.Element("ActionApplication").Value == ccmAppGuid && x.Element("ActionName").Value == fireEventActionGuid && x.Element("ActionData").Value == pluGuid))
                        {
                            eventAction.Element("ActionApplication").Value = pdmAppGuid;
                            eventAction.Element("ActionName").Value = enableOutputActionGuid;
                            eventAction.Element("ActionData").Value = pdmOutput.Element("Guid").Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames the four old rate values to their new spellings. Any other value, including one
        /// already converted, is left unchanged, so running it twice gives the same result.
        /// </summary>
        private static void UpgradeModuleFeedbackRate(XDocument document)
        {
            foreach (var node in document.Descendants("PowerDistributionModule"))
            {
                // Each module must have a FeedbackRate element, or reading Value throws.
                var feedbackRateNode = node.Element("FeedbackRate");

                if (feedbackRateNode.Value == "_500ms")
                {
                    feedbackRateNode.Value = "Milliseconds500";
                }
                else if (feedbackRateNode.Value == "_250ms")
                {
                    feedbackRateNode.Value = "Milliseconds250";
                }
                else if (feedbackRateNode.Value == "_50ms")
                {
                    feedbackRateNode.Value = "Milliseconds50";
                }
                else if (feedbackRateNode.Value == "_10ms")
                {
                    feedbackRateNode.Value = "Milliseconds10";
                }
            }
        }

        /// <summary>
        /// Only "20" and "100" are rewritten, to "10" and "50"; every other value is kept as it is.
        /// </summary>
        private static void UpgradeModuleRepetitionRate(XDocument document)
        {
            foreach (var node in document.Descendants("PowerDistributionModule"))
            {
                var repetitionRateNode = node.Element("RepetitionRate");

                if (repetitionRateNode.Value == "20")
                {
                    repetitionRateNode.Value = "10";
                }
                else if (repetitionRateNode.Value == "100")
                {
                    repetitionRateNode.Value = "50";
                }
            }
        }

        /// <summary>
        /// The new event gets a fresh Guid, a NameIdentifier made from its name by
        /// Script.CreateIdentifier, a fixed group, and an empty EventActions container that the
        /// caller fills.
        /// </summary>
        private static XElement AddEventNode(XContainer eventsNode, string eventName)
        {
            var event1 = new XElement("ConfigurationEvent", new[] {
                    new XElement("Guid", Guid.NewGuid().ToString()),
                    new XElement("Name",  eventName),
					new XElement("NameIdentifier", Script.CreateIdentifier(eventName)),
					new XElement("GroupName", "IX3212 (PDM) Manager"),
                    new XElement("EventActions")});

            eventsNode.Add(event1);

            return event1;
        }

        /// <summary>
        /// Equation and PLUOutputObject are the two fields UpgradeCommandSets matches on, so later
        /// commands for the same variable and level reuse this node.
        /// </summary>
        private static XElement AddVariablePluEventNode(XContainer eventsNode, string eventName, string variableGroupName, string equation, string variableGuid)
        {
            var event1 = new XElement("ConfigurationEventPLUVariable", new[] {
                    new XElement("Guid", Guid.NewGuid().ToString()),
                    new XElement("Name",  eventName),
					new XElement("NameIdentifier", Script.CreateIdentifier(eventName)),
					new XElement("GroupName", variableGroupName),
                    new XElement("Equation", equation),
                    new XElement("PLUOutputObject", variableGuid)});

            eventsNode.Add(event1);

            return event1;
        }

        /// <summary>
        /// Appends the action to the given application's AppActions and returns it, so the caller
        /// can read its Guid.
        /// </summary>
        private static XElement AddAppActionNode(XContainer appActionsNode, string actionName, string actionDataType)
        {
            var actionNode = new XElement("ApplicationAction", new[] {
                    new XElement("Guid", Guid.NewGuid().ToString()),
                    new XElement("ActionName", actionName),
                    new XElement("ActionData", actionDataType)});

            appActionsNode.Add(actionNode);

            return actionNode;
        }

        /// <summary>
        /// Order is stored as text; callers pass the counter's string form, starting at "1".
        /// </summary>
        private static XElement AddEventActionNode(XContainer eventActionsNode, string actionApplication, string actionName, string actionData, string order)
        {
            var eventActionNode = new XElement("ConfigurationEventAction", new[] {
                    new XElement("Guid", Guid.NewGuid().ToString()),
                    new XElement("ActionApplication", actionApplication),
                    new XElement("ActionName", actionName),
                    new XElement("ActionData", actionData),
                    new XElement("Order", order)});

            eventActionsNode.Add(eventActionNode);

            return eventActionNode;
        }
    }

    /// <summary>
    /// For every Variable, and every direct child of Events whose Name contains '#', it builds two
    /// identifiers: one from the name with '#' removed and one from the full name. Each occurrence
    /// of the first in every Script's ScriptText is then replaced with the second.
    /// </summary>
    public class UpdateScriptIdentifiers26 : UpgradeMethod
    {
        public UpdateScriptIdentifiers26()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2610000)
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);

            // Update the script object name idenifiers that had improper character support (that have '#' characters)
            foreach (var node in document.Descendants("Variable").Where(x => x.Element("Name").Value.Contains("#")).Concat(document.Element("ProgrammingConfiguration").Element("Events").Elements().Where(x => x.Element("Name").Value.Contains("#"))))
            {
                var name = node.Element("Name").Value;

                // This is the identifier that scripts contain for the name, since it is built with
                // the '#' characters stripped.
                var oldNameIdentifier = Script.CreateIdentifier(name.Replace("#", string.Empty));

                var newNameIdentifier = Script.CreateIdentifier(name);

                foreach (var scriptNode in document.Descendants("Script"))
                {
                    // A plain substring Replace over the whole script text. If both identifiers
                    // come out the same, the text does not change.
                    scriptNode.Element("ScriptText").Value = scriptNode.Element("ScriptText").Value.Replace(oldNameIdentifier, newNameIdentifier);
                }
            }
        }
    }

	/// <summary>
	/// Registered with a different number than the two steps above. Like the PDM step, it does
	/// nothing when no PdmApp application exists.
	/// </summary>
	public class ProgrammingPdmOutputCommModeUpgrade26 : UpgradeMethod
	{
		public ProgrammingPdmOutputCommModeUpgrade26()
			: base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2610155)
		{

		}

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			Arg.ValidateNotNull("document", document);

			if (document.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName").Value == "PdmApp") == null)
			{
				return;
			}

			foreach (var pdmOutput in document.Descendants("PdmOutput"))
			{
				var lossOfCommModeNode = pdmOutput.Element("LossOfCommunicationMode");

				// Outputs without the element are skipped; it is the element UpgradeOutputs adds.
				if (lossOfCommModeNode != null)
				{
					// Replace the value as follows:
					// Off -> Off
					// LastCommanded -> LastCommanded
					// On -> Plus100
					var mode = PdmLossOfCommunicationMode.Off;

					// Any value other than "LastCommanded" or "On", including an unrecognized one,
					// is written back as Off.
					if (lossOfCommModeNode.Value == "LastCommanded")
					{
						mode = PdmLossOfCommunicationMode.LastCommanded;
					}
					else if (lossOfCommModeNode.Value == "On")
					{
						mode = PdmLossOfCommunicationMode.Plus100;
					}

					pdmOutput.Element("LossOfCommunicationMode").Value = mode.ToString();
				}
			}
		}
	}
}
