/*
 * Builds the channel list and mode tables of a device's input/output port definition from two enum
 * selectors. The configuration constructor first runs the parameterless one, which sets an empty
 * InputOutputChannels collection. It then picks one Build…Config method for the configuration type
 * and one Build…Modes method for the mode set. The config builders append ports in a fixed order
 * through small Add helpers, each of which numbers its ports from 1. Some builders reuse another
 * builder and then edit its result. Mode builders fill InputOutputModes, keyed here only by
 * AnalogIn.
 */
using IxtaTix.ObjectModel.DeviceInformation.IODefinition;
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public class InputOutputPortDefinitionBase : EntityBase
    {
        public static readonly EntityClass InputOutputPortDefinitionClass = new EntityClass("InputOutputPortDefinitionBase");

        /// <summary>
        /// Property key under which the channel collection is stored in and read from the entity's
        /// value store.
        /// </summary>
        public static readonly EntityProperty InputOutputChannelsProperty = new EntityProperty(201, "InputOutputChannels");

        /// <summary>
        /// Hides an inherited member of the same name with a typed accessor. Reads and writes go
        /// through GetValue and SetValue with InputOutputChannelsProperty, so the collection lives
        /// in the entity's property store rather than in a field.
        /// </summary>
        public new EntityCollection<InputOutputPortBase> InputOutputChannels { get => GetValue<EntityCollection<InputOutputPortBase>>(InputOutputChannelsProperty); set => SetValue(InputOutputChannelsProperty, value); }

        /// <summary>
        /// Selectable modes per port type. The dictionary is get-only and created empty, so only
        /// Add fills it, here through the mode builders. Dictionary.Add throws on a repeated key,
        /// so only one builder that adds AnalogIn may run per instance; the single mode switch
        /// ensures this.
        /// </summary>
        public Dictionary<InputOutputPortType, ConfigListItemCollection> InputOutputModes { get; } = [];


        /// <summary>
        /// Every Add helper needs this collection to be non-null, which is why the configuration
        /// constructor chains here with this().
        /// </summary>
        public InputOutputPortDefinitionBase()
        {
            InputOutputChannels = [];
        }

        /// <summary>
        /// Hides the base Copy so callers get the result typed as InputOutputPortDefinitionBase
        /// through the generic Copy&lt;T&gt;.
        /// </summary>
        public new InputOutputPortDefinitionBase Copy()
        {
            return Copy<InputOutputPortDefinitionBase>();
        }

        /// <summary>
        /// An unmatched configuration leaves no channels, and an unmatched mode set leaves
        /// InputOutputModes empty. The two switches are independent, so any configuration can be
        /// paired with any mode set.
        /// </summary>
        public InputOutputPortDefinitionBase(IxtaTix.Core.HardwareDefinitionProto.IOConfigurationType configuration, IOModeSets modes) : this()
        {
            switch (configuration)
            {
                case IxtaTix.Core.HardwareDefinitionProto.IOConfigurationType.PV780Configuration:
                    BuildIndustrialConfig();
                    break;
                case IxtaTix.Core.HardwareDefinitionProto.IOConfigurationType.HV700Configuration:
                    BuildMarineConfig();
                    break;
                case IxtaTix.Core.HardwareDefinitionProto.IOConfigurationType.G1EConfiguration:
                    BuildG1EConfig();
                    break;
                case IxtaTix.Core.HardwareDefinitionProto.IOConfigurationType.FuriousConfiguration:
                    BuildFuriousConfig();
                    break;
                case IxtaTix.Core.HardwareDefinitionProto.IOConfigurationType.ScallyORVConfiguration:
                    BuildScallyORVConfig();
                    break;
                case IxtaTix.Core.HardwareDefinitionProto.IOConfigurationType.TeeTohsConfiguration:
                    BuildTeeToesConfig();
                    break;
                case IxtaTix.Core.HardwareDefinitionProto.IOConfigurationType.SuntoryConfiguration:
                    BuildSuntoryConfig();
                    break;
                case IxtaTix.Core.HardwareDefinitionProto.IOConfigurationType.HakuConfiguration:
                    BuildHakuConfig();
                    break;
                case IxtaTix.Core.HardwareDefinitionProto.IOConfigurationType.CosmoConfiguration:
                    BuildCosmoConfig();
                    break;
            }
            switch (modes)
            {
                case IOModeSets.PV780Modes:
                    BuildIndustrialModes();
                    break;
                case IOModeSets.ScallyModes:
                    BuildScallyModes();
                    break;
                case IOModeSets.FuriousModes:
                    BuildFuriousModes();
                    break;
            }
        }

        /// <summary>
        /// Yields 16 channels in this order: Analog Input 1 to 3 (mapped analog ports), Analog
        /// Keypad 1 to 4, Battery Voltage 1, Digital Input 1, then Remote Input 1 to 7. The keypad
        /// and remote ports are plain StandardInputs without the mapping flag, so they are named
        /// here and not by the numbered helpers.
        /// </summary>
        private void BuildFuriousConfig()
        {
            AddAnalogInputs(3);
            for (int i = 0; i < 4; i++)
            {
                StandardInput channel = new()
                {
                    PortName = "Analog Keypad " + (i + 1),
                    PortType = InputOutputPortType.AnalogIn
                };
                InputOutputChannels.Add(channel);
            }
            AddBatteryInput();
            AddDigitalInputs(1);
            for (int i = 0; i < 7; i++)
            {
                StandardInput channel = new()
                {
                    PortName = "Remote Input " + (i + 1),
                    PortType = InputOutputPortType.DigitalIn
                };
                InputOutputChannels.Add(channel);
            }
        }

        private void BuildMarineConfig()
        {
            AddAnalogInputs(3);
            AddBatteryInput();
            AddDigitalOuts(1);
            AddDigitalInputs(5);
            AddFrequencyOutput(2);
        }

        /// <summary>
        /// Gives 12 channels: Analog Input 1 to 3, Battery Voltage 1, Digital Output 1, Digital
        /// Input 1 to 5, Frequency Output 1 and Frequency Input 1. It differs from
        /// BuildMarineConfig only by having one fewer frequency output and an added frequency
        /// input.
        /// </summary>
        private void BuildIndustrialConfig()
        {
            AddAnalogInputs(3);
            AddBatteryInput();
            AddDigitalOuts(1);
            AddDigitalInputs(5);
            AddFrequencyOutput(1);
            AddFrequencyInput();
        }

        private void BuildTeeToesConfig()
        {
            BuildIndustrialConfig();
            // Relies on BuildIndustrialConfig having added exactly one FrequencyOut port, which is
            // taken out here.
            var freqOut = InputOutputChannels.FirstOrDefault(x => x.PortType == InputOutputPortType.FrequencyOut);
            InputOutputChannels.Remove(freqOut);
            // The replacement is appended at the end, after Frequency Input 1. It is named 2 to
            // follow the Digital Output 1 made by AddDigitalOuts(1).
            BasicInputOutput outPort = new()
            {
                PortName = "Digital Output 2",
                PortType = InputOutputPortType.DigitalOut
            };
            InputOutputChannels.Add(outPort);
        }
        private void BuildScallyORVConfig()
        {
            AddAnalogInputs(3);
            AddBatteryInput();
            AddDigitalOuts(3);
            // With 17 ports the names are zero-padded: Digital Input 01 to Digital Input 17.
            AddDigitalInputs(17);
            AddFrequencyInput();
        }

        private void BuildG1EConfig()
        {
            AddAnalogInputs(1);
            AddDigitalOuts(2);
            AddDigitalInputs(1);
            AddBatteryInput();
        }

        private void BuildSuntoryConfig()
        {
            AddDigitalOuts(6);
            AddDigitalInputs(3);
            AddBatteryInput();
        }

        private void BuildHakuConfig()
        {
            AddBatteryInput();
            AddDigitalOuts(2);
        }

        private void BuildCosmoConfig()
        {
            AddAnalogInputs(4);
            AddBatteryInput();
            AddDigitalOuts(5);
            AddDigitalInputs(4);
            AddAnalogOutputs(1);
        }

        /// <summary>
        /// Each numbered helper appends count ports numbered from 1, padded to two digits when
        /// count exceeds 9. For example, count 3 gives Analog Input 1 to 3, and count 12 gives
        /// Analog Input 01 to 12. A count of 0 or less adds nothing. Numbering restarts at 1 on
        /// every call, so each builder calls a given helper once.
        /// </summary>
        private void AddAnalogInputs(int count)
        {
            for (int i = 0; i < count; i++)
            {
                AnalogInputOutputMapping analogIO = new()
                {
                    PortName = (count > 9) ? $"Analog Input {i + 1:00}" : ($"Analog Input {i + 1}")
                };
                // Only analog inputs carry the InputOutputMapping flag alongside AnalogIn. This
                // lets ToFriendlyString label them as mappings, and ClearMappingBit turns them
                // back into plain AnalogIn.
                analogIO.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
                InputOutputChannels.Add(analogIO);
            }
        }

        private void AddAnalogOutputs(int count)
        {
            for (int i = 0; i < count; i++)
            {
                AnalogOutput nInput = new()
                {
                    PortName = (count > 9) ? $"Analog Output {i + 1:00}" : ($"Analog Output {i + 1}"),
                    PortType = InputOutputPortType.AnalogOut
                };
                InputOutputChannels.Add(nInput);
            }
        }

        private void AddDigitalOuts(int count)
        {
            for (int i = 0; i < count; i++)
            {
                BasicInputOutput nInput = new()
                {
                    PortName = (count > 9) ? $"Digital Output {i + 1:00}" : ($"Digital Output {i + 1}"),
                    PortType = InputOutputPortType.DigitalOut
                };
                InputOutputChannels.Add(nInput);
            }
        }

        private void AddDigitalInputs(int count)
        {
            for (int i = 0; i < count; i++)
            {
                StandardInput nInput = new()
                {
                    PortName = (count > 9) ? $"Digital Input {i + 1:00}" : ($"Digital Input {i + 1}"),
                    PortType = InputOutputPortType.DigitalIn
                };
                InputOutputChannels.Add(nInput);
            }
        }

        /// <summary>
        /// Adds a single port always named Battery Voltage 1. AddFrequencyInput likewise adds one
        /// port with a fixed name.
        /// </summary>
        private void AddBatteryInput()
        {
            StandardInput nInput = new()
            {
                PortName = "Battery Voltage 1",
                PortType = InputOutputPortType.BatteryIn
            };
            InputOutputChannels.Add(nInput);
        }

        private void AddFrequencyInput()
        {
            FrequencyInput nInput = new()
            {
                PortName = "Frequency Input 1",
                PortType = InputOutputPortType.FrequencyIn
            };
            InputOutputChannels.Add(nInput);
        }

        private void AddFrequencyOutput(int count)
        {
            for (int i = 0; i < count; i++)
            {
                BasicInputOutput nInput = new()
                {
                    PortName = (count > 9) ? $"Frequency Output {i + 1:00}" : ($"Frequency Output {i + 1}"),
                    PortType = InputOutputPortType.FrequencyOut
                };
                InputOutputChannels.Add(nInput);
            }
        }

        /// <summary>
        /// Each label is stored with the number passed beside it. All three mode builders register
        /// entries only under AnalogIn.
        /// </summary>
        private void BuildFuriousModes()
        {
            InputOutputModes.Add(InputOutputPortType.AnalogIn, []);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: Resistive pull-up", 81);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Digital in: Resistive pull-up", 97);
        }

        private void BuildIndustrialModes()
        {
            InputOutputModes.Add(InputOutputPortType.AnalogIn, []);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: 0-5V", 80);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: 4-20mA", 210);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: Resistive pull-up", 81);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Digital in: 0-5V", 96);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Digital in: Resistive pull-up", 97);
        }

        private void BuildScallyModes()
        {
            // Must run first: it creates the AnalogIn entry that the next line indexes, and
            // without it that lookup would throw KeyNotFoundException. The Scally set therefore
            // holds the five industrial modes plus one battery mode.
            BuildIndustrialModes();
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Battery in: 0-36V", 1104);
        }
    }
}
