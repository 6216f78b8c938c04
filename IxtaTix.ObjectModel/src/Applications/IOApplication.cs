/*
 * Defines the input/output hardware application: its constructor registers the scriptable actions,
 * the variables and the script programming objects, and GetActionList then supplies the choices
 * for each action. The data type string that each action carries is the key that routes a request
 * to the matching branch of GetActionList. Each branch reads
 * ConfigurationService.CurrentConfiguration when it is called, so results follow whatever
 * configuration is current at that moment. OnGenerateConfiguration only checks its arguments and
 * adds no files.
 */
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications;

public class IOApplication : HardwareApplication
{
    #region ScriptObject Data names

    /// <summary>
    /// These strings are the action data types passed to HardwareAction and matched in
    /// GetActionList; most of them also key ProgrammingObjects entries, so a changed value must
    /// stay consistent in all three places.
    /// </summary>
    public const string IOAnalogData = "IOAnalogOutputIDs";
    public const string IODigitalData = "IODigitalOutputIDs";
    public const string IORelayData = "IORelayIDs";
    public const string IOFrequencyData = "IOFrequencyOutputIDs";
    public const string IORelayFunctionData = "IORelayFunctionIDs";
    public const string IOPIDAnalogData = "IOPIDAnalogOutputIDs";

    #endregion ScriptObject Data names

    #region Construction

    // ReSharper disable once UnusedMember.Global
    public IOApplication() : base(ApplicationTypes.IO, "Input Output Port Manager")
    {
        //==============================================================
        // Define the available Actions
        //==============================================================
        Actions.Add(new HardwareAction("PID Configuration Update", IOPIDAnalogData, "") { ActionDataHelpText = "Updated PID Config on devices which support a PID Output" });
        // High and Low share IODigitalData, so both actions offer the same list of mapped digital
        // outputs and differ only in the action name.
        Actions.Add(new HardwareAction("Digital Output High", IODigitalData, "") { ActionDataHelpText = "Set the specified Digital Output to High value." });
        Actions.Add(new HardwareAction("Digital Output Low", IODigitalData, "") { ActionDataHelpText = "Set the specified Digital Output to Low value." });
        Actions.Add(new HardwareAction("Analog Update", IOAnalogData, "") { ActionDataHelpText = "Set the output to the variable value." });
        Actions.Add(new HardwareAction("Frequency Update", IOFrequencyData, "") { ActionDataHelpText = "Set the output to specified frequency." });
        Actions.Add(new HardwareAction("Relay On", IORelayData, ""));
        Actions.Add(new HardwareAction("Relay Off", IORelayData, ""));
        // IncludedHardware restricts the relay function actions to AllLCPHardwareList, the same
        // set that the OutputFunctions variable is tied to below.
        Actions.Add(new HardwareAction("Function On", IORelayFunctionData, "") { IncludedHardware = AllLCPHardwareList });
        Actions.Add(new HardwareAction("Function Off", IORelayFunctionData, "") { IncludedHardware = AllLCPHardwareList });

        //==============================================================
        // Define the available Variables
        //==============================================================
        Variables.Add("OutputFunctions", new HardwareVariable("OutputFunctions") { IncludedHardware = AllLCPHardwareList });
        // ExcludedHardware with the same AllLCPHardwareList that OutputFunctions includes means
        // the two variables apply to disjoint hardware sets.
        Variables.Add("PicFirmware", new HardwareVariable("PicFirmware") { ExcludedHardware = AllLCPHardwareList });

        //==============================================================
        // Define the available programming objects
        //==============================================================
        ProgrammingObjects.Add(IOAnalogData, new ScriptInfo
        {
            ScriptItemSignature = "<b>IOAnalogOutputIDs</b>",
            ScriptItemName = IOAnalogData,
            ScriptItemDescription = "<i>List of mapped analog outputs in this configuration</i>"
        });

        // Each ScriptInfo uses the data type constant as both its dictionary key and its
        // ScriptItemName, while the signature and description are HTML-styled display text.
        ProgrammingObjects.Add(IODigitalData, new ScriptInfo
        {
            ScriptItemSignature = "<b>IODigitalOutputIDs</b>",
            ScriptItemName = IODigitalData,
            ScriptItemDescription = "<i>List of mapped digital outputs in this configuration</i>"
        });

        ProgrammingObjects.Add(IORelayData, new ScriptInfo
        {
            ScriptItemSignature = "<b>IORelayIDs</b>",
            ScriptItemName = IORelayData,
            ScriptItemDescription = "<i>List of mapped relays in this configuration</i>"
        });
        ProgrammingObjects.Add(IOFrequencyData, new ScriptInfo
        {
            ScriptItemSignature = "<b>IOFrequencyOutputIDs</b>",
            ScriptItemName = IOFrequencyData,
            ScriptItemDescription = "<i>List of mapped frequency outputs in this configuration</i>"
        });
        ProgrammingObjects.Add(IORelayFunctionData, new ScriptInfo
        {
            ScriptItemSignature = "<b>IORelayFunctionIDs</b>",
            ScriptItemName = IORelayFunctionData,
            ScriptItemDescription = "<i>List of relay functions in this configuration</i>"
        });
    }

    #endregion Construction

    #region Public Functions

    /// <summary>
    /// Chooses the data source by comparing actionDataType against the constants in sequence, and
    /// builds a fresh collection on every call. A type that matches no branch is handed to the base
    /// class.
    /// </summary>
    public override ConfigListItemCollection GetActionList(string actionDataType)
    {
        if (actionDataType == IOAnalogData)
        {
            var list = new ConfigListItemCollection();

            // Only channels whose MappedVariable is non-empty are listed. The type test uses
            // ClearMappingBit on PortType before comparing, whereas the frequency, digital and
            // relay branches compare PortType directly.
            var ioAnalogPorts = ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.InputOutputDefinition.InputOutputChannels.Where(
                ioPort => ioPort.PortType.ClearMappingBit() == InputOutputPortType.AnalogOut && !string.IsNullOrEmpty(ioPort.MappedVariable)).ToList();

            foreach (var ioAnalogPort in ioAnalogPorts)
            {
                // The port's ToString text is used both as the display text and, through
                // Script.CreateIdentifier, as the script identifier, followed by the port's GUID
                // string and ObjectId.
                list.Add(ioAnalogPort.ToString(), Script.CreateIdentifier(ioAnalogPort.ToString()), ioAnalogPort.GuidAsString, ioAnalogPort.ObjectId);
            }

            return list;
        }

        if (actionDataType == IOPIDAnalogData)
        {
            var list = new ConfigListItemCollection();

            // PIDAnalogOut ports are filtered with the same ClearMappingBit comparison and
            // mapped-variable requirement as the analog branch.
            var ioPIDPorts = ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.InputOutputDefinition.InputOutputChannels.Where(
                ioPort => ioPort.PortType.ClearMappingBit() == InputOutputPortType.PIDAnalogOut && !string.IsNullOrEmpty(ioPort.MappedVariable)).ToList();

            foreach (var ioPidPort in ioPIDPorts)
            {
                list.Add(ioPidPort.ToString(), Script.CreateIdentifier(ioPidPort.ToString()), ioPidPort.GuidAsString, ioPidPort.ObjectId);
            }

            return list;
        }

        if (actionDataType == IOFrequencyData)
        {
            var list = new ConfigListItemCollection();

            // For example, given a FrequencyOut channel mapped to a variable, a FrequencyOut
            // channel with an empty MappedVariable and a mapped Relay channel, only the first
            // channel is listed.
            var ioFreqPorts = ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.InputOutputDefinition.InputOutputChannels.Where(
                ioPort => ioPort.PortType == InputOutputPortType.FrequencyOut && !string.IsNullOrEmpty(ioPort.MappedVariable)).ToList();

            foreach (var ioFreqPort in ioFreqPorts)
            {
                list.Add(ioFreqPort.ToString(), Script.CreateIdentifier(ioFreqPort.ToString()), ioFreqPort.GuidAsString, ioFreqPort.ObjectId);
            }

            return list;
        }

        if (actionDataType == IODigitalData)
        {
            var list = new ConfigListItemCollection();

            // This uses an exact PortType match, so a channel is listed only when its type equals
            // DigitalOut.
            var ioDigitalPorts = ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.InputOutputDefinition.InputOutputChannels.Where(
                ioPort => ioPort.PortType == InputOutputPortType.DigitalOut && !string.IsNullOrEmpty(ioPort.MappedVariable)).ToList();

            foreach (var ioDigitalPort in ioDigitalPorts)
            {
                list.Add(ioDigitalPort.ToString(), Script.CreateIdentifier(ioDigitalPort.ToString()), ioDigitalPort.GuidAsString, ioDigitalPort.ObjectId);
            }

            return list;
        }

        if (actionDataType == IORelayData)
        {
            var list = new ConfigListItemCollection();

            // Relay channels need an exact PortType match and a mapped variable, the same rule as
            // the digital branch.
            var ioRelayPorts = ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.InputOutputDefinition.InputOutputChannels.Where(
                ioPort => ioPort.PortType == InputOutputPortType.Relay && !string.IsNullOrEmpty(ioPort.MappedVariable)).ToList();

            foreach (var ioRelayPort in ioRelayPorts)
            {
                list.Add(ioRelayPort.ToString(), Script.CreateIdentifier(ioRelayPort.ToString()), ioRelayPort.GuidAsString, ioRelayPort.ObjectId);
            }

            return list;
        }

        if (actionDataType == IORelayFunctionData)
        {
            var list = new ConfigListItemCollection();

            // Relay functions come from the enumerations of the first programming variable named
            // OutputFunctions, which is the name registered in the constructor, not from IO
            // channels.
            var relayFunctionEnumerations = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "OutputFunctions");

            // If no such variable exists, the branch returns an empty list rather than failing.
            if (relayFunctionEnumerations != null)
            {
                foreach (var relayFunctionEnumeration in relayFunctionEnumerations.Enumerations)
                {
                    // The enumeration's Value fills the position where the port branches pass
                    // ObjectId.
                    list.Add(relayFunctionEnumeration.Name, Script.CreateIdentifier(relayFunctionEnumeration.Name), relayFunctionEnumeration.GuidAsString, relayFunctionEnumeration.Value);
                }
            }

            return list;
        }

        // Action data types defined elsewhere get whatever list the base class provides.
        return base.GetActionList(actionDataType);
    }

    /// <summary>
    /// Throws ArgumentNullException when configuration or newList is null. serializer and tarPath
    /// are not checked, and newList is left unchanged.
    /// </summary>
    protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath,
        List<FileDefinition> newList)
    {
        if (configuration == null)
        {
            throw new ArgumentNullException(nameof(configuration));
        }
        if (newList == null)
        {
            throw new ArgumentNullException(nameof(newList));
        }
    }
    #endregion Public Functions
}
