/*
 * Describes one controller model for the wider hardware-definition framework. It fixes its name
 * and description, reads its application, OS and loader version strings from one shared multi-line
 * string resource, and lists the firmware and bootloader binaries to install. It also supplies a
 * pinout image and builds its input/output channel table. The constructor strips the screen, UI
 * and menu applications, the keys and the screen capabilities inherited from the base definition.
 * OnBuildInputOutputDefinition registers the selectable AnalogIn modes and adds 29 channels in a
 * fixed order: 6 digital inputs, 8 analog inputs, frequency, analog output, battery, 6 relays and
 * 6 driver outputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.DeviceInformation.IODefinition;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;

using IODefinition = IxtaTix.ObjectModel.DeviceInformation.IODefinition;

namespace IxtaTix.HardwareDefinitions
{
    /// <summary>
    /// Describes attributes of a CXM110
    /// </summary>
    public class CXM110Definition : PowerProBaselineHardwareDefinition
    {
        #region Attributes
        /// <summary>
        /// The name is a constant, and the constructor's "CXM" check reads it through this virtual
        /// property.
        /// </summary>
        public override string DefinitionName
        {
            get
            {
                return "CXM110";
            }
        }

        public override string DefinitionDescription
        {
            get
            {
                return "CXM110";
            }
        }

        public override string AppVersion
        {
            get
            {
                // TrimEnd('\r') drops the carriage return left when the resource uses CRLF
                // endings; "A\r\nB\r\nC" splits to "A\r", "B\r", "C" and this returns "A". If the
                // resource has no line break, index 0 still works but OSVersion and LoaderVersion
                // would throw IndexOutOfRangeException.
                return HardwareResourceManager.GetControllerStringResource("CXM110_versions").Split('\n')[0].TrimEnd('\r');
            }
        }

        public override string OSVersion
        {
            get
            {
                // Takes the second line of the resource, so the resource must hold at least two
                // lines or the indexer throws.
                string ver = HardwareResourceManager.GetControllerStringResource("CXM110_versions").Split('\n')[1].TrimEnd('\r');
                // When the line has words before the version, only the text from the last space
                // onward is returned. "OS build 7" gives " 7", keeping the leading space because
                // Substring starts at the space's own index. A line with no space is returned
                // unchanged.
                if (!string.IsNullOrEmpty(ver) && ver.Contains(' '))
                {
                    return ver.Substring(ver.LastIndexOf(' '));
                }
                return ver;
            }
        }

        public override string LoaderVersion
        {
            get
            {
                // Third line of the same resource; a resource with fewer than three lines makes
                // this throw IndexOutOfRangeException.
                return HardwareResourceManager.GetControllerStringResource("CXM110_versions").Split('\n')[2].TrimEnd('\r');
            }
        }

        #endregion

        /// <summary>
        /// Builds a fresh one-entry list on every call, pairing the target file name with the
        /// "CXM110" binary resource, so callers can modify the result without affecting later
        /// calls.
        /// </summary>
        public override IEnumerable<FileDefinition> FullInstallFiles(byte[] configFile)
        {
            List<FileDefinition> fileDefinitions = new List<FileDefinition>();
            fileDefinitions.Add(new FileDefinition()
            {
                FileName = "CXM110.bin",
                File = HardwareResourceManager.GetControllerBinaryResource("CXM110")
            });
            return fileDefinitions;
        }

        /// <summary>
        /// Same pattern as FullInstallFiles but for the bootloader image, again one entry in a new
        /// list per call.
        /// </summary>
        public override IEnumerable<FileDefinition> BootloaderFiles()
        {
            List<FileDefinition> fileDefinitions = new List<FileDefinition>();
            fileDefinitions.Add(new FileDefinition()
            {
                FileName = "CXM110_BootLoader.bin",
                File = HardwareResourceManager.GetControllerBinaryResource("CXM110_BootLoader")
            });
            return fileDefinitions;
        }

        #region Images and Picture Box Layout
        public override Image ConnectorPinoutImage
        {
            // Pinout picture comes from this project's embedded resources rather than
            // HardwareResourceManager.
            get { return Properties.Resources.PinoutCXM110; }
        }
        #endregion

        #region Construction/Initialization
        /// <summary>
        /// Runs after the base constructor, so the collections cleared or filtered here already
        /// hold whatever the base definition put in them.
        /// </summary>
        public CXM110Definition()
        {
            // Marks the device for the simplified UI and files it under the "Controllers and IO"
            // group shown to users.
            SimplifiedUI = true;
            Group = "Controllers and IO";
            // DefinitionName is virtual and here returns "CXM110", so this block always runs for
            // this class. A derived class that overrides the name without "CXM" would keep the
            // screen apps and keys.
            if (DefinitionName.Contains("CXM"))
            {
                // ToArray takes a snapshot so Applications can be modified inside the loop without
                // breaking the enumeration. Each of the three named applications is removed
                // wherever it appears, and a name that isn't present is simply skipped.
                foreach (var app in Applications.ToArray())
                    if (app.ApplicationName == "Screen"
                        || app.ApplicationName == "UIApp"
                        || app.ApplicationName == "Menu")
                        Applications.Remove(app);
                // With the screen-related apps gone, the key list and screen capabilities are
                // emptied too, leaving the definition with no display or keypad features.
                Keys.Clear();
                ScreenCapabilities = ScreenCapabilities.None;
            }
        }

        /// <summary>
        /// Configure Input/Output state for the CXM110
        /// </summary>
        protected override void OnBuildInputOutputDefinition()
        {
            // Six plain digital inputs, named "Digital Input 1" to "Digital Input 6", are added
            // first, so they occupy the first six positions of InputOutputChannels.
            IODefinition.FunctionDigitalInput input1 = new IODefinition.FunctionDigitalInput();
            input1.PortName = "Digital Input 1";
            input1.PortType = InputOutputPortType.DigitalIn;
            InputOutputDefinition.InputOutputChannels.Add(input1);

            IODefinition.FunctionDigitalInput input2 = new IODefinition.FunctionDigitalInput();
            input2.PortName = "Digital Input 2";
            input2.PortType = InputOutputPortType.DigitalIn;
            InputOutputDefinition.InputOutputChannels.Add(input2);
            
            IODefinition.FunctionDigitalInput input3 = new IODefinition.FunctionDigitalInput();
            input3.PortName = "Digital Input 3";
            input3.PortType = InputOutputPortType.DigitalIn;
            InputOutputDefinition.InputOutputChannels.Add(input3);
            
            IODefinition.FunctionDigitalInput input4 = new IODefinition.FunctionDigitalInput();
            input4.PortName = "Digital Input 4";
            input4.PortType = InputOutputPortType.DigitalIn;
            InputOutputDefinition.InputOutputChannels.Add(input4);
            
            IODefinition.FunctionDigitalInput input5 = new IODefinition.FunctionDigitalInput();
            input5.PortName = "Digital Input 5";
            input5.PortType = InputOutputPortType.DigitalIn;
            InputOutputDefinition.InputOutputChannels.Add(input5);
            
            IODefinition.FunctionDigitalInput input6 = new IODefinition.FunctionDigitalInput();
            input6.PortName = "Digital Input 6";
            input6.PortType = InputOutputPortType.DigitalIn;
            InputOutputDefinition.InputOutputChannels.Add(input6);

            // AnalogIn
            InputOutputModes.Add(InputOutputPortType.AnalogIn, new ConfigListItemCollection());
            // These mode codes are the values stored for the chosen mode.
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: 0-5V", (int)InputOutputModeType.AnalogInput);
            // Entries are added in display order: 0-5 V, 4-20 mA, resistive with a 400 ohm
            // pull-up, then digital use of the same pin, each paired with its InputOutputModeType
            // code.
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: 4-20mA", (int)InputOutputModeType.AnalogInput420mA);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: Resistive 400 ohms pull-up", (int)InputOutputModeType.AnalogInput400OhmPullUp);
            InputOutputModes[InputOutputPortType.AnalogIn].Add("Digital in: 0-5V", (int)InputOutputModeType.DigitalInput);
            //AnalogOut
            // none

            IODefinition.AnalogInputOutputMapping analogIn1 = new IODefinition.AnalogInputOutputMapping();
            // Eight identical analog inputs follow; only PortName differs from one to the next.
            analogIn1.PortName = "Analog Input 1";
            // The InputOutputMapping flag is combined with the port type, so these inputs take one of
            // the AnalogIn modes listed above.
            analogIn1.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
            // Added after the six digital inputs, so Analog Input 1 sits at position 7 of the
            // channel list.
            InputOutputDefinition.InputOutputChannels.Add(analogIn1);
            
            IODefinition.AnalogInputOutputMapping analogIn2 = new IODefinition.AnalogInputOutputMapping();
            analogIn2.PortName = "Analog Input 2";
            analogIn2.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
            InputOutputDefinition.InputOutputChannels.Add(analogIn2);
            
            IODefinition.AnalogInputOutputMapping analogIn3 = new IODefinition.AnalogInputOutputMapping();
            analogIn3.PortName = "Analog Input 3";
            analogIn3.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
            InputOutputDefinition.InputOutputChannels.Add(analogIn3);
            
            IODefinition.AnalogInputOutputMapping analogIn4 = new IODefinition.AnalogInputOutputMapping();
            analogIn4.PortName = "Analog Input 4";
            analogIn4.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
            InputOutputDefinition.InputOutputChannels.Add(analogIn4);
            
            IODefinition.AnalogInputOutputMapping analogIn5 = new IODefinition.AnalogInputOutputMapping();
            analogIn5.PortName = "Analog Input 5";
            analogIn5.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
            InputOutputDefinition.InputOutputChannels.Add(analogIn5);
            
            IODefinition.AnalogInputOutputMapping analogIn6 = new IODefinition.AnalogInputOutputMapping();
            analogIn6.PortName = "Analog Input 6";
            analogIn6.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
            InputOutputDefinition.InputOutputChannels.Add(analogIn6);
            
            IODefinition.AnalogInputOutputMapping analogIn7 = new IODefinition.AnalogInputOutputMapping();
            analogIn7.PortName = "Analog Input 7";
            analogIn7.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
            InputOutputDefinition.InputOutputChannels.Add(analogIn7);

            IODefinition.AnalogInputOutputMapping analogIn8 = new IODefinition.AnalogInputOutputMapping();
            analogIn8.PortName = "Analog Input 8";
            analogIn8.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
            InputOutputDefinition.InputOutputChannels.Add(analogIn8);

            // Single frequency input; NumberOfSamples is set to 4 rather than left at the
            // FrequencyInput default.
            IODefinition.FrequencyInput Frequency = new IODefinition.FrequencyInput();
            Frequency.PortName = "Frequency Input";
            Frequency.PortType = InputOutputPortType.FrequencyIn;
            Frequency.NumberOfSamples = 4;
            InputOutputDefinition.InputOutputChannels.Add(Frequency);

            // The analog output also carries the InputOutputMapping flag, but no AnalogOut entry
            // is put into InputOutputModes above, so this port has no modes of its own to pick
            // from.
            IODefinition.AnalogInputOutputMapping AnalogOut = new IODefinition.AnalogInputOutputMapping();
            AnalogOut.PortName = "Analog Output";
            AnalogOut.PortType = InputOutputPortType.AnalogOut | InputOutputPortType.InputOutputMapping;
            InputOutputDefinition.InputOutputChannels.Add(AnalogOut);

            // Battery voltage is exposed as a standard input channel with its own BatteryIn port
            // type.
            IODefinition.StandardInput Battery = new IODefinition.StandardInput();
            Battery.PortName = "Battery Voltage";
            Battery.PortType = InputOutputPortType.BatteryIn;
            InputOutputDefinition.InputOutputChannels.Add(Battery);

            // Relay Outputs
            IODefinition.RelayOutput relay1 = new IODefinition.RelayOutput();
            // Six relay outputs, "Relay 1" to "Relay 6", each a RelayOutput with the Relay port
            // type.
            relay1.PortName = "Relay 1";
            relay1.PortType = InputOutputPortType.Relay;
            InputOutputDefinition.InputOutputChannels.Add(relay1);
            
            IODefinition.RelayOutput relay2 = new IODefinition.RelayOutput();
            relay2.PortName = "Relay 2";
            relay2.PortType = InputOutputPortType.Relay;
            InputOutputDefinition.InputOutputChannels.Add(relay2);
            
            IODefinition.RelayOutput relay3 = new IODefinition.RelayOutput();
            relay3.PortName = "Relay 3";
            relay3.PortType = InputOutputPortType.Relay;
            InputOutputDefinition.InputOutputChannels.Add(relay3);
            
            IODefinition.RelayOutput relay4 = new IODefinition.RelayOutput();
            relay4.PortName = "Relay 4";
            relay4.PortType = InputOutputPortType.Relay;
            InputOutputDefinition.InputOutputChannels.Add(relay4);
            
            IODefinition.RelayOutput relay5 = new IODefinition.RelayOutput();
            relay5.PortName = "Relay 5";
            relay5.PortType = InputOutputPortType.Relay;
            InputOutputDefinition.InputOutputChannels.Add(relay5);
            
            IODefinition.RelayOutput relay6 = new IODefinition.RelayOutput();
            relay6.PortName = "Relay 6";
            relay6.PortType = InputOutputPortType.Relay;
            InputOutputDefinition.InputOutputChannels.Add(relay6);

            // FEMs
            IODefinition.RelayOutput HighSide2A1 = new IODefinition.RelayOutput();
            // The six driver outputs reuse the RelayOutput channel class but take the
            // HighSideOutput port type, so code that groups by port type sees them apart from the
            // six relays.
            HighSide2A1.PortName = "High Side 2A 1";
            HighSide2A1.PortType = InputOutputPortType.HighSideOutput;
            InputOutputDefinition.InputOutputChannels.Add(HighSide2A1);

            IODefinition.RelayOutput HighSide2A2 = new IODefinition.RelayOutput();
            HighSide2A2.PortName = "High Side 2A 2";
            HighSide2A2.PortType = InputOutputPortType.HighSideOutput;
            InputOutputDefinition.InputOutputChannels.Add(HighSide2A2);

            IODefinition.RelayOutput HighSide5V1 = new IODefinition.RelayOutput();
            HighSide5V1.PortName = "High Side 5V 1";
            HighSide5V1.PortType = InputOutputPortType.HighSideOutput;
            InputOutputDefinition.InputOutputChannels.Add(HighSide5V1);

            IODefinition.RelayOutput HighSide5V2 = new IODefinition.RelayOutput();
            HighSide5V2.PortName = "High Side 5V 2";
            HighSide5V2.PortType = InputOutputPortType.HighSideOutput;
            InputOutputDefinition.InputOutputChannels.Add(HighSide5V2);

            IODefinition.RelayOutput LowSide1A1 = new IODefinition.RelayOutput();
            // The two "Low Side" ports are given the same HighSideOutput port type as the four
            // high-side ones; only PortName tells them apart, and they are the last two channels
            // added.
            LowSide1A1.PortName = "Low Side 1A 1";
            LowSide1A1.PortType = InputOutputPortType.HighSideOutput;
            InputOutputDefinition.InputOutputChannels.Add(LowSide1A1);

            IODefinition.RelayOutput LowSide1A2 = new IODefinition.RelayOutput();
            LowSide1A2.PortName = "Low Side 1A 2";
            LowSide1A2.PortType = InputOutputPortType.HighSideOutput;
            InputOutputDefinition.InputOutputChannels.Add(LowSide1A2);
        }
        #endregion
    }
}
