/*
 * Renames the SysApp actions "Digital On" and "Digital Off" to green LED names whenever SysApp has
 * them. For PV300, PV350 and PV380 devices it then moves the state and event actions that
 * reference them onto the IO application's "Digital Output High" and "Digital Output Low" actions.
 * It works on two models at once. In the XML document passed in, it finds or adds the Digital
 * Output port and its MappedVariable. In the live ConfigurationService.CurrentConfiguration object
 * model, it adds a variable and rewrites StateAction and ConfigurationEventAction entries. Rewired
 * actions point at the IO app, the new action and the port through Guid strings, and if nothing is
 * rewired a mapping written by this run is cleared again.
 */
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    public class UpgradeLCPDigitalOut : UpgradeMethod
    {
        /// <summary>
        /// Applies to the document at DeviceConfiguration.DeviceConfigurationPath; the base gets
        /// the second argument as a number rather than a version string like the ones the Version80
        /// upgrades pass.
        /// </summary>
        public UpgradeLCPDigitalOut()
        : base(DeviceConfiguration.DeviceConfigurationPath,281010262)
        {

        }
        /// <summary>
        /// Besides the XML document, this reads and changes
        /// ConfigurationService.CurrentConfiguration, so its effects land in both; context is not
        /// used.
        /// </summary>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var app = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == "SysApp");
            // Without SysApp there are no actions to rename or move, so the upgrade does nothing,
            // even for PV devices.
            if (app == null)
            {
                return;
            }
            // First cannot throw here because SysApp was found above; the rename applies to every
            // device, before the device-name check.
            var green_led_on = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.First(x => x.ApplicationName == "SysApp").AppActions.FirstOrDefault(x => x.ActionName == "Digital On");
            if (green_led_on != null)
            {
                // Name and description both become the new text; later matching uses GuidAsString,
                // so the rename does not stop the old action from being found below.
                green_led_on.ActionDescription = green_led_on.ActionName = "Green Led On";
            }
            var green_led_off = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.First(x => x.ApplicationName == "SysApp").AppActions.FirstOrDefault(x => x.ActionName == "Digital Off");
            if (green_led_off != null)
            {
                green_led_off.ActionDescription = green_led_off.ActionName = "Green Led Off";
            }
            // Only names with these prefixes go on, e.g. "PV350-GF-T" matches while "PV700-GF-IO"
            // skips the rest of the method.
            if (ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.StartsWith("PV380")
               || ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.StartsWith("PV350")
               || ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.StartsWith("PV300"))
            {
                // Rewiring needs both old actions; if either was missing, the port, variables and
                // actions stay as they are.
                if (green_led_on != null && green_led_off != null)
                {
                    // Takes the first PortName element anywhere in the document whose text is
                    // exactly "Digital Output"; its parent is treated as the port.
                    var digital_output_port_name = document.Descendants("PortName").FirstOrDefault(x => x.Value == "Digital Output");
                    
                    if (digital_output_port_name == null)
                    {
                        // When no such port exists, one is built with a fresh Guid, PortId 0, type
                        // DigitalOut and an empty MappedVariable. It is appended to the first
                        // InputOutputChannels element, and First throws if there is none. The port
                        // is then found again by the same query, so the code below sees the new
                        // element.
                        string guidstr = Guid.NewGuid().ToString();
                        var eledata = XElement.Parse(
                            $"<BasicInputOutput> <Guid>{guidstr}</Guid> <IgnoreInBinaryFormats>False</IgnoreInBinaryFormats> <ExternalKey /> <PortName>Digital Output</PortName> <MappedVariable> </MappedVariable> <OwnsVariable>True</OwnsVariable> <PortId>0</PortId> <PortType>DigitalOut</PortType> </BasicInputOutput>");
                        document.Descendants().Where(x => x.Name == "InputOutputChannels").First()?.Add(eledata);
                        digital_output_port_name = document.Descendants("PortName").FirstOrDefault(x => x.Value == "Digital Output");
                    }
                    // The port's MappedVariable holds the Guid string of the variable bound to it;
                    // First throws if the port has no MappedVariable.
                    var digital_output_portname_mappedvariablename = digital_output_port_name.Parent.Descendants().Where(x => x.Name == "MappedVariable").First();
                    var new_var = new Variable();
                    // A variable is created only when the port has no mapping yet; an existing
                    // mapping is kept as is.
                    if (string.IsNullOrEmpty(digital_output_portname_mappedvariablename.Value))
                    {
                        new_var.Guid = Guid.NewGuid();
                        new_var.IgnoreInBinaryFormats = false;
                        new_var.OwnsEvent = false;
                        new_var.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName("IO.Digital Output");
                        // Owner is the port's Guid text, which ties the variable to the port
                        // element.
                        new_var.Owner = digital_output_port_name.Parent.Descendants().FirstOrDefault(x => x.Name == "Guid").Value.ToString();
                        new_var.GroupName = "Input Output Port Manager";
                        new_var.NameIdentifier = Script.CreateIdentifier("IO.Digital Output");
                        ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(new_var);
                        // Writing the variable's Guid into MappedVariable links the XML port to
                        // the variable just added to the object model.
                        digital_output_portname_mappedvariablename.Value = new_var.GuidAsString;
                    }
                    // The port's own Guid becomes the ActionData of each rewired action.
                    var digital_output_portname_mapped_guidname = digital_output_port_name.Parent.Element("Guid").Value;

                    // Throws when there is no IO application; either action found here may be
                    // null, and then the actions it would replace are left unchanged.
                    var new_green_led_on = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.First(x => x.ApplicationName == "IO").AppActions.FirstOrDefault(x => x.ActionName == "Digital Output High");
                    var new_green_led_off = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.First(x => x.ApplicationName == "IO").AppActions.FirstOrDefault(x => x.ActionName == "Digital Output Low");
                    // ok records whether any action was rewired in either loop below.
                    bool ok = false;
                    // A state action names its action by Guid string in ActionName. A match on the
                    // old action's GuidAsString is switched to the new action's Parent Guid, the
                    // new action's Guid and the port Guid.
                    foreach (var item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities(typeof(StateAction)))
                    {
                        if (new_green_led_on != null && ((IxtaTix.ObjectModel.Programming.StateAction)item).ActionName == green_led_on.GuidAsString)
                        {
                            ((IxtaTix.ObjectModel.Programming.StateAction)item).ActionApplication = new_green_led_on.Parent.GuidAsString;
                            ((IxtaTix.ObjectModel.Programming.StateAction)item).ActionName = new_green_led_on.GuidAsString;
                            ((IxtaTix.ObjectModel.Programming.StateAction)item).ActionData = digital_output_portname_mapped_guidname;
                            ok = true;
                        }
                        else if (new_green_led_off != null && ((IxtaTix.ObjectModel.Programming.StateAction)item).ActionName == green_led_off.GuidAsString)
                        {
                            ((IxtaTix.ObjectModel.Programming.StateAction)item).ActionApplication = new_green_led_off.Parent.GuidAsString;
                            ((IxtaTix.ObjectModel.Programming.StateAction)item).ActionName = new_green_led_off.GuidAsString;
                            ((IxtaTix.ObjectModel.Programming.StateAction)item).ActionData = digital_output_portname_mapped_guidname;
                            ok = true;
                        }
                    }
                    // Configuration event actions are matched and rewritten the same way; an item
                    // matching the "on" Guid is never also tested against the "off" Guid.
                    foreach (var item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.GatherEntities(typeof(ConfigurationEventAction)))
                    {
                        if (new_green_led_on != null && ((IxtaTix.ObjectModel.Programming.ConfigurationEventAction)item).ActionName == green_led_on.GuidAsString)
                        {
                            ((IxtaTix.ObjectModel.Programming.ConfigurationEventAction)item).ActionApplication = new_green_led_on.Parent.GuidAsString;
                            ((IxtaTix.ObjectModel.Programming.ConfigurationEventAction)item).ActionName = new_green_led_on.GuidAsString;
                            ((IxtaTix.ObjectModel.Programming.ConfigurationEventAction)item).ActionData = digital_output_portname_mapped_guidname;
                            ok = true;
                        }
                        else if (new_green_led_off != null && ((IxtaTix.ObjectModel.Programming.ConfigurationEventAction)item).ActionName == green_led_off.GuidAsString)
                        {
                            ((IxtaTix.ObjectModel.Programming.ConfigurationEventAction)item).ActionApplication = new_green_led_off.Parent.GuidAsString;
                            ((IxtaTix.ObjectModel.Programming.ConfigurationEventAction)item).ActionName = new_green_led_off.GuidAsString;
                            ((IxtaTix.ObjectModel.Programming.ConfigurationEventAction)item).ActionData = digital_output_portname_mapped_guidname;
                            ok = true;
                        }
                    }
                    // With no action rewired, the mapping written above is undone by emptying
                    // MappedVariable; the Name check ties this to the branch where a variable was
                    // created and named.
                    if (!ok && new_var.Name != null)
                    {
                        digital_output_portname_mappedvariablename.Value = string.Empty;
                    }
                }
            }
        }

    }
}
