/*
 * Rewrites programmed IO actions in the current configuration. Old output-high and output-low
 * actions become the IO application's Digital Output High and Low actions on the first DigitalOut
 * port. Channel names in IO action data become channel Guids. The document only supplies that port
 * and a map from PortName to Guid; the edits are made to
 * ConfigurationService.CurrentConfiguration's events and state machines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    public class DeviceUpgrades25 : UpgradeMethod
    {
        public DeviceUpgrades25()
            : base(DeviceConfiguration.DeviceConfigurationPath, 2510058)
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            DeviceUpgrades25.UpgradeIoActions(document, context);
        }

        /// <summary>
        /// Updates the actions from BasicIo- to just Digital Out actions
        /// </summary>
        /// <param name="document">The configuration document being upgraded.</param>
        /// <param name="context">Run-time context.</param>
        private static void UpgradeIoActions(XDocument document, Dictionary<string, object> context)
        {
            // Without an application named "IO", the method returns after building the map and
            // changes nothing.
            var application = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications
                .Where(n => n.ApplicationName == "IO").FirstOrDefault();
            // PortId is compared as a string, so "10" sorts before "2"; every BasicInputOutput
            // needs a PortType element.
            XElement outputChannel = document.Descendants("BasicInputOutput").Where(n =>
                    n.Element("PortType").Value == "DigitalOut")
                    .OrderBy(n => n.Element("PortId").Value)
                    .FirstOrDefault();

            var channelGuids = new Dictionary<string, string>();
            var channels = document.Descendants("InputOutputChannels").FirstOrDefault();
            foreach (var channel in channels == null ? Enumerable.Empty<XElement>() : channels.Descendants())
            {
                // Descendants also yields nested elements, and this parent test keeps only direct
                // children of the first InputOutputChannels.
                if (channel.Parent.Equals(channels))
                {
                    // Each such child needs PortName and Guid elements, and a repeated PortName
                    // makes Add throw.
                    channelGuids.Add(channel.Element("PortName").Value, channel.Element("Guid").Value);
                }
            }

            if (application == null || outputChannel == null)
                return;

            // These are read only after the early return, so a configuration without the IO
            // application or a DigitalOut port does not need the context entries
            // OutputHighActionGuid and OutputLowActionGuid.
            var outputHighGuid = (string)context["OutputHighActionGuid"];
            var outputLowGuid = (string)context["OutputLowActionGuid"];

            // The IO application must contain actions with exactly these names; otherwise
            // FirstOrDefault yields null and the property access throws.
            var newOutputHighAction = application.AppActions.Where(x => x.ActionName == "Digital Output High").FirstOrDefault().GuidAsString;
            var newOutputLowAction = application.AppActions.Where(x => x.ActionName == "Digital Output Low").FirstOrDefault().GuidAsString;

            //fixing up IO actions to point to correct Digital out port and action
            var newOutHighGuid = outputChannel.Element("Guid").Value;

            foreach (var eventRow in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
            {
                foreach (var eventAction in eventRow.EventActions)
                {
                    // An action named by the old high or low Guid gets the new action's Guid, and
                    // both kinds get the first DigitalOut port's Guid as data.
                    if (eventAction.ActionName == outputHighGuid)
                    {
                        eventAction.ActionName = newOutputHighAction;
                        eventAction.ActionData = newOutHighGuid;
                    }
                    else if (eventAction.ActionName == outputLowGuid)
                    {
                        eventAction.ActionName = newOutputLowAction;
                        eventAction.ActionData = newOutHighGuid;
                    }
                    else if (eventAction.ActionApplication == application.GuidAsString && channelGuids.ContainsKey(eventAction.ActionData))
                    {
                        // Other IO actions whose data equals a known PortName get the Guid from
                        // that same channel element instead.
                        eventAction.ActionData = channelGuids[eventAction.ActionData];
                    }
                }
            }

            // State actions are rewritten by the same three rules as event actions.
            foreach (var machine in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines)
            {
                foreach (var state in machine.States)
                {
                    foreach (var stateAction in state.StateActions)
                    {
                        if (stateAction.ActionName == outputHighGuid)
                        {
                            stateAction.ActionName = newOutputHighAction;
                            stateAction.ActionData = newOutHighGuid;
                        }
                        else if (stateAction.ActionName == outputLowGuid)
                        {
                            stateAction.ActionName = newOutputLowAction;
                            stateAction.ActionData = newOutHighGuid;
                        }
                        else if (stateAction.ActionApplication == application.GuidAsString && channelGuids.ContainsKey(stateAction.ActionData))
                        {
                            stateAction.ActionData = channelGuids[stateAction.ActionData];
                        }
                    }
                }
            }
        }
    }
}
