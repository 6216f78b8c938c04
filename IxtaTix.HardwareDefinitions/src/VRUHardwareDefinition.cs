/*
 * Describes the VRU unit by specializing MPC20HardwareDefinition. Its name and description switch
 * on SimplifiedUI, its three version strings are read line by line from one internal text
 * resource, and its install and bootloader images come from internal binary resources. The
 * constructor moves it to the Internal group, swaps the engine control application, redefines the
 * four CAN ports and sets the user memory limit. OnBuildInputOutputDefinition registers one analog
 * input mode and then appends 29 I/O channels in a fixed order: analog, battery, digital, low
 * side, frequency and thermocouple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.DeviceInformation.IODefinition;
using IxtaTix.HardwareDefinitions.Properties;

namespace IxtaTix.HardwareDefinitions
{
    public class VRUHardwareDefinition : MPC20HardwareDefinition
    {
        public override string DefinitionName
        {
            // Evaluated on every access, so if SimplifiedUI changes after construction the name
            // changes with it. False gives VRU-Advanced, true gives VRU, and DefinitionDescription
            // follows the same switch.
            get { return SimplifiedUI ? "VRU" : "VRU-Advanced"; }
        }

        public override string DefinitionDescription
        {
            get { return SimplifiedUI ? "VRU" : "VRU (Advanced)"; }
        }

        public override string AppVersion
        {
            get { return HardwareResourceManager.GetColorInternalStringResource("VRUr2_versions").Split('\n')[0].TrimEnd('\r'); }
        }

        public override string OSVersion
        {
            get
            {
                var res = HardwareResourceManager.GetColorInternalStringResource("VRUr2_versions").Split('\n')[1].TrimEnd('\r');
                // When the line contains a space, only the part from the last space onward is
                // returned, and that part keeps the space itself: "OS 2.1" gives " 2.1". An empty
                // line or one without a space is returned unchanged.
                if(!String.IsNullOrEmpty(res) && res.Contains(' '))
                    return res.Substring(res.LastIndexOf(' '));
                return res;
            }
        }

        public override string LoaderVersion
        {
            // Third line of the same resource, trimmed the same way as AppVersion.
            get { return HardwareResourceManager.GetColorInternalStringResource("VRUr2_versions").Split('\n')[2].TrimEnd('\r'); }
        }

        public override IEnumerable<FileDefinition> FullInstallFiles(byte[] configFile)
        {
            var res = new List<FileDefinition>();

            // The full install set is a single image named VRUr2.bin, built from the VRUr2 binary
            // resource. A new list is returned on each call.
            res.Add(new FileDefinition() { FileName = "VRUr2.bin", File = HardwareResourceManager.GetColorInternalBinaryResource("VRUr2") });
            return res;
        }

        public override IEnumerable<FileDefinition> BootloaderFiles()
        {
            var res = new List<FileDefinition>();

            // As with FullInstallFiles, this is one file whose name differs from the resource key
            // it is loaded from.
            res.Add(new FileDefinition() { FileName = "VRU_r2_BootLoader.bin", File = HardwareResourceManager.GetColorInternalBinaryResource("VRU_r2_BootLoader") });
            return res;
        }

        public override Image ConnectorPinoutImage
        {
            get { return Resources.PinoutVRU; }
        }

        public VRUHardwareDefinition()
        {
            // The base constructor has already run, so Group and the collections below are
            // inherited state. Each change here edits or replaces what the base set up.
            Group = "Internal";

            Applications.Add(new EngineControlApplication());
            // Runs after the add above and removes only the first entry named EngineControlApp in
            // list order. When more than one entry carries that name, the earlier one is dropped
            // and the rest stay.
            Applications.Remove(Applications.FirstOrDefault(x => x.ApplicationName == "EngineControlApp"));

            // The base ports are dropped and all four are redefined. Port 1 is still listed but
            // set to SupportMode.NotSupported.
            CanPorts.Clear();
            CanPorts.Add(new CANPortDefinition(CanPortId.CANPort1, "CAN Port 1", SupportMode.NotSupported));
            CanPorts.Add(new CANPortDefinition(CanPortId.CANPort2, "CAN Port 2", SupportMode.Supported));
            CanPorts.Add(new CANPortDefinition(CanPortId.CANPort3, "CAN Port 3", SupportMode.Supported));
            CanPorts.Add(new CANPortDefinition(CanPortId.CANPort4, "CAN Port 4", SupportMode.Supported));

            //Communication
            CommunicationCapabilities.NumberOfCanPorts = 1;

            //Limits
            CapacitiesLimitsAndFeatures.UserMemoryLimit = ComputeUserMemoryLimit(136314880);
        }

        protected override void OnBuildInputOutputDefinition()
        {
            // A collection holding a single item: the label shown for the mode, paired with the
            // InputOutputModeType value cast to int.
            var analogRange = new ConfigListItemCollection();
            analogRange.Add("Analog in: 4-20mA", (int)InputOutputModeType.AnalogInput420mA);
            // Registered under AnalogIn. The five analog inputs below carry this flag
            // together with InputOutputMapping.
            InputOutputModes.Add(InputOutputPortType.AnalogIn, analogRange);

            //Add all of the inputs / outputs used for the system
            InputOutputDefinition.InputOutputChannels.Add(new AnalogInputOutputMapping() { PortName = "Analog Input 1", PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping });
            InputOutputDefinition.InputOutputChannels.Add(new AnalogInputOutputMapping() { PortName = "Analog Input 2", PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping });
            InputOutputDefinition.InputOutputChannels.Add(new AnalogInputOutputMapping() { PortName = "Analog Input 3", PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping });
            InputOutputDefinition.InputOutputChannels.Add(new AnalogInputOutputMapping() { PortName = "Analog Input 4", PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping });
            InputOutputDefinition.InputOutputChannels.Add(new AnalogInputOutputMapping() { PortName = "Analog Input 5", PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping });
            // The two analog outputs carry the InputOutputMapping flag too, but this method
            // registers no mode list under AnalogOut.
            InputOutputDefinition.InputOutputChannels.Add(new AnalogInputOutputMapping() { PortName = "Analog Output 1", PortType = InputOutputPortType.AnalogOut | InputOutputPortType.InputOutputMapping });
            InputOutputDefinition.InputOutputChannels.Add(new AnalogInputOutputMapping() { PortName = "Analog Output 2", PortType = InputOutputPortType.AnalogOut | InputOutputPortType.InputOutputMapping });

            // Channels are appended, so their position in InputOutputChannels follows the order of
            // these calls. A port inserted in the middle shifts every later one.
            InputOutputDefinition.InputOutputChannels.Add(new StandardInput() { PortName = "Battery Voltage", PortType = InputOutputPortType.BatteryIn });
            InputOutputDefinition.InputOutputChannels.Add(new FunctionDigitalInput() { PortName = "Digital Input 1", PortType = InputOutputPortType.DigitalIn });
            InputOutputDefinition.InputOutputChannels.Add(new FunctionDigitalInput() { PortName = "Digital Input 2", PortType = InputOutputPortType.DigitalIn });
            InputOutputDefinition.InputOutputChannels.Add(new FunctionDigitalInput() { PortName = "Digital Input 3", PortType = InputOutputPortType.DigitalIn });
            InputOutputDefinition.InputOutputChannels.Add(new FunctionDigitalInput() { PortName = "Digital Input 4", PortType = InputOutputPortType.DigitalIn });
            InputOutputDefinition.InputOutputChannels.Add(new FunctionDigitalInput() { PortName = "Digital Input 5", PortType = InputOutputPortType.DigitalIn });
            InputOutputDefinition.InputOutputChannels.Add(new FunctionDigitalInput() { PortName = "Digital Input 6", PortType = InputOutputPortType.DigitalIn });
            InputOutputDefinition.InputOutputChannels.Add(new FunctionDigitalInput() { PortName = "Digital Input 7", PortType = InputOutputPortType.DigitalIn });
            InputOutputDefinition.InputOutputChannels.Add(new FunctionDigitalInput() { PortName = "Digital Input 8", PortType = InputOutputPortType.DigitalIn });
            // Seven RelayOutput channels, labelled Low Side 1A 1 to 7, each with PortType
            // HighSideOutput.
            InputOutputDefinition.InputOutputChannels.Add(new RelayOutput() { PortName = "Low Side 1A 1", PortType = InputOutputPortType.HighSideOutput });
            InputOutputDefinition.InputOutputChannels.Add(new RelayOutput() { PortName = "Low Side 1A 2", PortType = InputOutputPortType.HighSideOutput });
            InputOutputDefinition.InputOutputChannels.Add(new RelayOutput() { PortName = "Low Side 1A 3", PortType = InputOutputPortType.HighSideOutput });
            InputOutputDefinition.InputOutputChannels.Add(new RelayOutput() { PortName = "Low Side 1A 4", PortType = InputOutputPortType.HighSideOutput });
            InputOutputDefinition.InputOutputChannels.Add(new RelayOutput() { PortName = "Low Side 1A 5", PortType = InputOutputPortType.HighSideOutput });
            InputOutputDefinition.InputOutputChannels.Add(new RelayOutput() { PortName = "Low Side 1A 6", PortType = InputOutputPortType.HighSideOutput });
            InputOutputDefinition.InputOutputChannels.Add(new RelayOutput() { PortName = "Low Side 1A 7", PortType = InputOutputPortType.HighSideOutput });
            // The only channel here that sets NumberOfSamples; every other channel keeps whatever
            // its class defaults to.
            InputOutputDefinition.InputOutputChannels.Add(new FrequencyInput() { PortName = "Frequency Input", PortType = InputOutputPortType.FrequencyIn, NumberOfSamples = 4 });
            // Five thermocouple inputs close the list, bringing the total added in this method to
            // 29 channels.
            InputOutputDefinition.InputOutputChannels.Add(new ThermocoupleInput() { PortName = "Thermocouple Input 1", PortType = InputOutputPortType.ThermocoupleIn });
            InputOutputDefinition.InputOutputChannels.Add(new ThermocoupleInput() { PortName = "Thermocouple Input 2", PortType = InputOutputPortType.ThermocoupleIn });
            InputOutputDefinition.InputOutputChannels.Add(new ThermocoupleInput() { PortName = "Thermocouple Input 3", PortType = InputOutputPortType.ThermocoupleIn });
            InputOutputDefinition.InputOutputChannels.Add(new ThermocoupleInput() { PortName = "Thermocouple Input 4", PortType = InputOutputPortType.ThermocoupleIn });
            InputOutputDefinition.InputOutputChannels.Add(new ThermocoupleInput() { PortName = "Thermocouple Input 5", PortType = InputOutputPortType.ThermocoupleIn});

        }
    }
}
