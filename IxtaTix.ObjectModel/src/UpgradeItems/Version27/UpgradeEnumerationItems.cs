/*
 * Rewrites script references of the form "variable.enumeration" to "VariableEnumerations." plus
 * the enumeration's identifier. It then swaps J1939 free form transmit actions so each action
 * matches the standard or extended type of its CAN message. It works on the loaded configuration
 * objects and leaves the XML document untouched. The replacement map is built from every
 * variable's RealEnumerationList before any script is rewritten.
 */
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxtaTix.ObjectModel.UpgradeItems.Version27
{
    internal class UpgradeEnumerationItems : UpgradeMethod
    {
        public UpgradeEnumerationItems() : base("GaugeAppConfiguration/GaugeApp.xml", 2710232) { }

        public override void UpgradeData(System.Xml.Linq.XDocument document, Dictionary<string, object> context)
        {
            Dictionary<string, string> variableEnumerations = new Dictionary<string, string>();

            foreach (Variable variable in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
            {
                foreach (VariableEnumeration enumeration in variable.RealEnumerationList)
                {
                    // For example, a variable with NameIdentifier Speed and an enumeration named
                    // Fast give the key "Speed.Fast". If a key repeats, the value written last is
                    // kept.
                    variableEnumerations[variable.NameIdentifier + '.' + enumeration.Name] = "VariableEnumerations." + enumeration.NameIdentifier;
                }
            }

            foreach (Script script in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts)
            {
                foreach (var keyValue in variableEnumerations)
                {
                    // Only whole references are replaced, so a key that is a prefix or suffix of a
                    // longer name does not rewrite part of it. The replacements are applied in
                    // dictionary order.
                    script.ScriptText = Regex.Replace(script.ScriptText, @"(?<!\w)" + Regex.Escape(keyValue.Key) + @"(?!\w)", m => keyValue.Value);
                }
            }

            // The J1939 application is found by its lower-cased name. The GUID strings of its two
            // free form transmit actions are the values that StateAction.ActionName holds.
            var j1939App = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name.ToLower() == "j1939");
            var standardPair = j1939App.AppActions.FirstOrDefault(y => y.ActionName == "Tx Std Free Form").GuidAsString;
            var extendedPair = j1939App.AppActions.FirstOrDefault(y => y.ActionName == "Tx Ext Free Form").GuidAsString;


            // A standard action whose message type contains "Extended" becomes the extended
            // action, and the reverse. Actions whose ActionData resolves to no FreeFormCanMessage
            // keep their action.
            foreach (StateAction action in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities<StateAction>(false, false))
            {
                if (action.ActionName == standardPair)
                {
                    var canMessage = ConfigurationService.CurrentConfiguration.DeviceConfiguration.FindChildEntity(action.ActionData) as FreeFormCanMessage;
                    if (canMessage != null && canMessage.CanMessageType.Contains("Extended"))
                        action.ActionName = extendedPair;                  
                }
                else if (action.ActionName == extendedPair)
                {
                    var canMessage = ConfigurationService.CurrentConfiguration.DeviceConfiguration.FindChildEntity(action.ActionData) as FreeFormCanMessage;
                    if (canMessage != null && canMessage.CanMessageType.Contains("Standard"))
                        action.ActionName = standardPair;
                }
            }
        }
    }
}
