using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.DeviceInformation.IODefinition;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.HardwareDefinitions.Properties;

namespace IxtaTix.HardwareDefinitions
{
    /// <summary>
    /// Builds on MPC20HardwareDefinition, whose constructor runs first and sets SimplifiedUI, the
    /// group, the applications, the keys and the screen. This constructor then replaces the screen
    /// size and position, the keys and the CAN ports.
    /// </summary>
    public class MPC10HardwareDefinition : MPC20HardwareDefinition
    {
        #region  < Class 'MPC10HardwareDefinition': Properties ... >  {public virtual}

        /// <summary>
        /// Display name of the hardware device
        /// </summary>
        public override string DefinitionName { get { return SimplifiedUI ? "MPC10" : "MPC10-Advanced"; } }

        /// <summary>
        /// Code name of the hardware device
        /// </summary>
        public override string DefinitionDescription { get { return SimplifiedUI ? "MPC10" : "MPC10 (Advanced)"; } }

        /// <summary>
        /// Version of the microcontroller's software
        /// </summary>
        public override string AppVersion { get { return HardwareResourceManager.GetControllerStringResource("MPC10_versions").Split('\n')[0].TrimEnd('\r'); } }

        /// <summary>
        /// Version of the microcontroller's operating system
        /// </summary>
        public override string OSVersion { get {
                // The versions resource holds one value per line, in this order: application,
                // operating system, boot loader. Splitting on '\n' and trimming '\r' accepts both
                // LF and CRLF endings. A resource with fewer than three lines makes the index
                // throw.
                var version = HardwareResourceManager.GetControllerStringResource("MPC10_versions").Split('\n')[1].TrimEnd('\r');
                // Only the text from the last space onward is kept, and the space itself stays, so
                // a line "OS 3.1" gives " 3.1". A line with no space is returned whole.
                if (!string.IsNullOrEmpty(version) && version.Contains(' '))
                    return version.Substring(version.LastIndexOf(' '));
                return version;
            } }

        /// <summary>
        /// Version of the microcontroller's boot loader
        /// </summary>
        public override string LoaderVersion { get { return HardwareResourceManager.GetControllerStringResource("MPC10_versions").Split('\n')[2].TrimEnd('\r'); } }

        /// <summary>
        /// Collection of files used for a full install
        /// </summary>
        public override IEnumerable<IxtaTix.ObjectModel.HardwareDefinitions.FileDefinition> FullInstallFiles(byte[] configFile)
        {
            // A new list is built on each call, so a caller may change it without affecting later
            // calls.
            var output = new List<FileDefinition>();

            // Release FW
            output.Add(new FileDefinition() { FileName = "MPC10_Release.bin", File = HardwareResourceManager.GetControllerBinaryResource("MPC10_Release") });

            return output;
        }

        /// <summary>
        /// Collection of boot loader files
        /// </summary>
        public override IEnumerable<IxtaTix.ObjectModel.HardwareDefinitions.FileDefinition> BootloaderFiles()
        {
            var output = new List<FileDefinition>();

            // Bootloader
            output.Add(new FileDefinition() { FileName = "MPC10_BootLoader.bin", File = HardwareResourceManager.GetControllerBinaryResource("MPC10_BootLoader") });

            return output;
        }

        /// <summary>
        /// Image of the connector pinout
        /// </summary>
        public override Image ConnectorPinoutImage { get { return Resources.MPC10_Main; } }

        #endregion

        #region . GetDefaultConfigurationFiles .
        /// <summary>
        /// Returns a collection of default configuration files for this <see cref="HardwareDefinitionBase"/>.
        /// </summary>
        /// <param name="configFiles">Collection of default configuration files</param>
        protected override void GetDefaultConfigurationFiles(Dictionary<String, HardwareBaseline> configFiles)
        {
            Arg.ValidateNotNull("configFiles", configFiles);

            HardwareBaseline tec10 = new HardwareBaseline
            {
                DefinitionName = "MPC10_TEC10 Controller.zaldarenConfig",
                FileData = HardwareResourceManager.GetControllerBinaryResource("MPC10")
            };
            // Indexer assignment replaces an entry of the same name instead of throwing as Add
            // would. Base is not called, so the MPC20 baseline is not added for this model.
            configFiles[tec10.DefinitionName] = tec10;
        }
        #endregion . GetDefaultConfigurationFiles .

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MPC10HardwareDefinition()
        {
            this.Group = "Controllers and IO";

            // The screen is centred across the bezel width: (519 - 400) / 2 is about 60.
            this.ScreenCapabilities.ScreenSize = new Size(400, 240);
            this.ScreenCapabilities.BezelSize = new Size(519, 430);
            this.ScreenCapabilities.ScreenLocationOnBezel = new Point(60, 30);

            // Drops the keys set by the MPC20 constructor before this model's eleven are added.
            this.Keys.Clear();
            // The second argument doubles for each key (1, 2, 4 ... 1024), so each key has its own
            // bit.
            this.Keys.Add(new KeyDefinition("1", 1, 42, 302, KeyPressTypes.Power)); // _corners + left of bezel
            this.Keys.Add(new KeyDefinition("2", 2, 42, 354, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("3", 4, 137, 298, KeyPressTypes.Power));    // _corners + bottom of bezel
            this.Keys.Add(new KeyDefinition("4", 8, 137, 358, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("5", 16, 233, 292, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("6", 32, 233, 366, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("7", 64, 358, 290, KeyPressTypes.Power));   // corners + right of bezel
            this.Keys.Add(new KeyDefinition("8", 128, 358, 370, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("9", 256, 398, 330, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("10", 512, 438, 290, KeyPressTypes.Power));
            this.Keys.Add(new KeyDefinition("11", 1024, 438, 370, KeyPressTypes.Power));


            // Four ports are listed, but only CAN1 is marked Supported; the other three are
            // Possible.
            this.CanPorts.Clear();
            this.CanPorts.Add(new CANPortDefinition(CanPortId.CANPort1, "CAN Port 1", SupportMode.Supported));
            this.CanPorts.Add(new CANPortDefinition(CanPortId.CANPort2, "CAN Port 2", SupportMode.Possible));
            this.CanPorts.Add(new CANPortDefinition(CanPortId.CANPort3, "CAN Port 3", SupportMode.Possible));
            this.CanPorts.Add(new CANPortDefinition(CanPortId.CANPort4, "CAN Port 4", SupportMode.Possible));

            // Counts only the one Supported port, not the four entries in CanPorts.
            this.CommunicationCapabilities.NumberOfCanPorts = 1;

            // 136314880 is 130 × 1048576 (130 × 2^20).
            this.CapacitiesLimitsAndFeatures.UserMemoryLimit = this.ComputeUserMemoryLimit(136314880);
        }

        /// <summary>
        /// Base is not called, unlike in MPC20, so none of the channels built by the base
        /// definition are added. Only the channels below are added, in this order.
        /// </summary>
        protected override void OnBuildInputOutputDefinition()
        {
            FunctionDigitalInput digitalInput1 = new FunctionDigitalInput {PortName = "Digital Input 1", PortType =InputOutputPortType.DigitalIn};    // valid on pins 1, 2; bottom of bezel
            this.InputOutputDefinition.InputOutputChannels.Add(digitalInput1);
            FunctionDigitalInput digitalInput2 = new FunctionDigitalInput { PortName = "Digital Input 2", PortType = InputOutputPortType.DigitalIn };    // valid on pins 1, 2; bottom of bezel
            this.InputOutputDefinition.InputOutputChannels.Add(digitalInput2);
            FunctionDigitalInput digitalInput3 = new FunctionDigitalInput { PortName = "Digital Input 3", PortType = InputOutputPortType.DigitalIn };    // valid on pins 1, 2; trailing edge
            this.InputOutputDefinition.InputOutputChannels.Add(digitalInput3);
            FunctionDigitalInput digitalInput4 = new FunctionDigitalInput { PortName = "Digital Input 4", PortType = InputOutputPortType.DigitalIn };    // valid on pins 1, 2; trailing edge
            this.InputOutputDefinition.InputOutputChannels.Add(digitalInput4);
            FunctionDigitalInput digitalInput5 = new FunctionDigitalInput { PortName = "Digital Input 5", PortType = InputOutputPortType.DigitalIn };    // valid on pins 1, 2; trailing edge
            this.InputOutputDefinition.InputOutputChannels.Add(digitalInput5);
            // Prepopulate input/output modes for each IO port
            InputOutputModes.Add(InputOutputPortType.AnalogIn, new ConfigListItemCollection());
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: 0-5V", (int)InputOutputModeType.AnalogInput);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: 4-20mA", (int)InputOutputModeType.AnalogInput420mA);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: Resistive 400 ohms pull-up", (int)InputOutputModeType.AnalogInput400OhmPullUp);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Digital in: 0-5V", (int)InputOutputModeType.DigitalInput);

            AnalogInputOutputMapping analogInput1 = new AnalogInputOutputMapping { PortName = "Analog Input 1", PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping };    // valid on pins 1, 2; bottom of bezel; backup smart input
            this.InputOutputDefinition.InputOutputChannels.Add(analogInput1);
            AnalogInputOutputMapping analogInput2 = new AnalogInputOutputMapping { PortName = "Analog Input 2", PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping };    // valid on pins 1, 2; trailing edge; backup smart input
            this.InputOutputDefinition.InputOutputChannels.Add(analogInput2);
            AnalogInputOutputMapping analogInput3 = new AnalogInputOutputMapping { PortName = "Analog Input 3", PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping };    // valid on pins 2, 1; leading edge; backup smart input (duplicate Smart Input AIN3)
            this.InputOutputDefinition.InputOutputChannels.Add(analogInput3);
            FrequencyInput frequencyInput = new FrequencyInput { PortName = "Frequency Input", PortType = InputOutputPortType.FrequencyIn, NumberOfSamples = 4 };    // valid on pins 1, 2; bottom of bezel; at 5V
            this.InputOutputDefinition.InputOutputChannels.Add(frequencyInput);
            StandardInput batteryVoltage = new StandardInput { PortName = "Battery Voltage", PortType = InputOutputPortType.BatteryIn };    // valid on any input
            this.InputOutputDefinition.InputOutputChannels.Add(batteryVoltage);

            // One variable is reused for all three relays. Each Add stores the object before the
            // variable is reassigned, so three distinct channels are kept.
            RelayOutput relay = new RelayOutput { PortName = "Relay 1", PortType = InputOutputPortType.Relay };    // valid on pins 3, 4; bottom of bezel
            this.InputOutputDefinition.InputOutputChannels.Add(relay);
            relay = new RelayOutput { PortName = "Relay 2", PortType = InputOutputPortType.Relay };    // valid on pins 3, 4; bottom of bezel
            this.InputOutputDefinition.InputOutputChannels.Add(relay);
            relay = new RelayOutput { PortName = "Relay 3", PortType = InputOutputPortType.Relay };    // valid on pins 3, 4; bottom + left of bezel
            this.InputOutputDefinition.InputOutputChannels.Add(relay);

            // The same reuse applies to the four 1A outputs. Each one is a separate RelayOutput
            // instance.
            RelayOutput oneAmpOutput = new RelayOutput { PortName = "High Side 1A 1", PortType = InputOutputPortType.HighSideOutput };    // valid on any output
            this.InputOutputDefinition.InputOutputChannels.Add(oneAmpOutput);
            oneAmpOutput = new RelayOutput { PortName = "High Side 1A 2", PortType = InputOutputPortType.HighSideOutput };    // valid on any output
            this.InputOutputDefinition.InputOutputChannels.Add(oneAmpOutput);
            oneAmpOutput = new RelayOutput { PortName = "Low Side 1A 1", PortType = InputOutputPortType.HighSideOutput };    // valid on any output
            this.InputOutputDefinition.InputOutputChannels.Add(oneAmpOutput);
            oneAmpOutput = new RelayOutput { PortName = "Low Side 1A 2", PortType = InputOutputPortType.HighSideOutput };    // valid on any output
            this.InputOutputDefinition.InputOutputChannels.Add(oneAmpOutput);
        }
    }
}
