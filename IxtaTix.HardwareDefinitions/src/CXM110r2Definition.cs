/*
 * Describes the CXM110.r2 controller to the hardware-definition framework by overriding members of
 * PowerProBaselineHardwareDefinition. The three version properties read separate lines of one text
 * resource, and the install and bootloader properties each wrap a binary resource in a
 * single-entry list. The constructor runs after the base constructor and strips the screen-related
 * applications, the keys and the screen support from what the base set up.
 * OnBuildInputOutputDefinition then appends this controller's fixed set of port channels and
 * registers the modes offered for analog-input ports.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.DeviceInformation.IODefinition;
using IxtaTix.HardwareDefinitions.Properties;

namespace IxtaTix.HardwareDefinitions
{
	public class CXM110r2Definition : PowerProBaselineHardwareDefinition
	{
		/// <summary>
		/// Returns a constant containing "CXM", which is what the constructor's branch tests for.
		/// </summary>
		public override string DefinitionName
		{
			get { return "CXM110.r2"; }
		}

		public override string DefinitionDescription
		{
			get { return "CXM110.r2"; }
		}

		public override string AppVersion
		{
			get { return HardwareResourceManager.GetControllerStringResource("CXM110r2_versions").Split('\n')[0].TrimEnd('\r'); }
		}

		public override string OSVersion
		{
			get
			{
				var versions = HardwareResourceManager.GetControllerStringResource("CXM110r2_versions").Split('\n')[1].TrimEnd('\r');
				// Keeps only the text from the last space onward, and Substring starts at the
				// space itself, so "Build 4.1" becomes " 4.1" with its leading space. A line with
				// no space, or an empty line, is returned unchanged.
				if (!string.IsNullOrEmpty(versions) && versions.Contains(' '))
					versions = versions.Substring(versions.LastIndexOf(' '));
				return versions;
			}
		}

		public override string LoaderVersion
		{
			get { return HardwareResourceManager.GetControllerStringResource("CXM110r2_versions").Split('\n')[2].TrimEnd('\r'); }
		}

		public override IEnumerable<FileDefinition> FullInstallFiles(byte[] configFile)
		{
			var files = new List<FileDefinition>();
			// The full install is a single application image named CXM110r2.bin, taken from the
			// controller binary resources.
			files.Add(new FileDefinition { FileName = "CXM110r2.bin", File = HardwareResourceManager.GetControllerBinaryResource("CXM110r2") });
			return files;
		}

		public override IEnumerable<FileDefinition> BootloaderFiles()
		{
			var files = new List<FileDefinition>();
			// The bootloader install is likewise one image, CXM110r2_BootLoader.bin, from its own
			// binary resource.
			files.Add(new FileDefinition { FileName = "CXM110r2_BootLoader.bin", File = HardwareResourceManager.GetControllerBinaryResource("CXM110r2_BootLoader") });
			return files;
		}

		public override Image ConnectorPinoutImage
		{
			get { return Resources.PinoutCXM110; }
		}

		public CXM110r2Definition()
		{
			// These two settings are applied before and outside the CXM check, so they hold even
			// if a subclass changes DefinitionName.
			SimplifiedUI = true;
			Group = "Controllers and IO";
			// DefinitionName is virtual, and here it returns "CXM110.r2", so this branch always
			// runs for this class. The removal loop walks a ToArray copy so that removing items
			// does not change the collection being enumerated.
			if (DefinitionName.Contains("CXM"))
			{
				// remove apps that are not supposed to be in CXM
				foreach (HardwareApplication app in Applications.ToArray())
					if (app.ApplicationName == "Screen" || app.ApplicationName == "UIApp" || app.ApplicationName == "Menu")
					Applications.Remove(app);
				// remove keys defined during base class construction
				Keys.Clear();

				// With screen capabilities set to None, this controller is configured without any
				// display.
				ScreenCapabilities = ScreenCapabilities.None;
				// The raw figure goes through the base class's ComputeUserMemoryLimit, and only
				// the computed result is stored in the limits.
				CapacitiesLimitsAndFeatures.UserMemoryLimit = ComputeUserMemoryLimit(136314880);
				OnlyInAllRelease = false;
			}
		}

		protected override void OnBuildInputOutputDefinition()
		{
			// Channels are appended to InputOutputChannels in the order of these Add calls. The
			// result is six digital inputs, eight analog inputs, a frequency input, an analog
			// output, a battery input, six relays and six further outputs, for 29 in all.
			FunctionDigitalInput digitalInput1 = new FunctionDigitalInput();
			digitalInput1.PortName = "Digital Input 1";
			digitalInput1.PortType = InputOutputPortType.DigitalIn;
			InputOutputDefinition.InputOutputChannels.Add(digitalInput1);

			FunctionDigitalInput digitalInput2 = new FunctionDigitalInput();
			digitalInput2.PortName = "Digital Input 2";
			digitalInput2.PortType = InputOutputPortType.DigitalIn;
			InputOutputDefinition.InputOutputChannels.Add(digitalInput2);

			FunctionDigitalInput digitalInput3 = new FunctionDigitalInput();
			digitalInput3.PortName = "Digital Input 3";
			digitalInput3.PortType = InputOutputPortType.DigitalIn;
			InputOutputDefinition.InputOutputChannels.Add(digitalInput3);

			FunctionDigitalInput digitalInput4 = new FunctionDigitalInput();
			digitalInput4.PortName = "Digital Input 4";
			digitalInput4.PortType = InputOutputPortType.DigitalIn;
			InputOutputDefinition.InputOutputChannels.Add(digitalInput4);

			FunctionDigitalInput digitalInput5 = new FunctionDigitalInput();
			digitalInput5.PortName = "Digital Input 5";
			digitalInput5.PortType = InputOutputPortType.DigitalIn;
			InputOutputDefinition.InputOutputChannels.Add(digitalInput5);

			FunctionDigitalInput digitalInput6 = new FunctionDigitalInput();
			digitalInput6.PortName = "Digital Input 6";
			digitalInput6.PortType = InputOutputPortType.DigitalIn;
			InputOutputDefinition.InputOutputChannels.Add(digitalInput6);


			// Registers the choices offered for ports of type AnalogIn. There are four entries,
			// each pairing a display label with an InputOutputModeType value cast to int.
			this.InputOutputModes.Add(InputOutputPortType.AnalogIn,
				new ConfigListItemCollection());
			this.InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: 0-5V", (int)InputOutputModeType.AnalogInput);
			this.InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: 4-20mA", (int)InputOutputModeType.AnalogInput420mA);
			this.InputOutputModes[InputOutputPortType.AnalogIn].Add("Analog in: Resistive 400 ohms pull-up", (int)InputOutputModeType.AnalogInput400OhmPullUp);
			// The last mode lets an analog-input port be used as a 0-5V digital input.
			this.InputOutputModes[InputOutputPortType.AnalogIn].Add("Digital in: 0-5V", (int)InputOutputModeType.DigitalInput);


			// Each analog input ORs the AnalogIn and InputOutputMapping port-type flags together,
			// unlike the digital inputs, which carry DigitalIn alone.
			AnalogInputOutputMapping analogInput1 = new AnalogInputOutputMapping();
			analogInput1.PortName = "Analog Input 1";
			analogInput1.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
			InputOutputDefinition.InputOutputChannels.Add(analogInput1);

			AnalogInputOutputMapping analogInput2 = new AnalogInputOutputMapping();
			analogInput2.PortName = "Analog Input 2";
			analogInput2.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
			InputOutputDefinition.InputOutputChannels.Add(analogInput2);

			AnalogInputOutputMapping analogInput3 = new AnalogInputOutputMapping();
			analogInput3.PortName = "Analog Input 3";
			analogInput3.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
			InputOutputDefinition.InputOutputChannels.Add(analogInput3);

			AnalogInputOutputMapping analogInput4 = new AnalogInputOutputMapping();
			analogInput4.PortName = "Analog Input 4";
			analogInput4.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
			InputOutputDefinition.InputOutputChannels.Add(analogInput4);

			AnalogInputOutputMapping analogInput5 = new AnalogInputOutputMapping();
			analogInput5.PortName = "Analog Input 5";
			analogInput5.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
			InputOutputDefinition.InputOutputChannels.Add(analogInput5);

			AnalogInputOutputMapping analogInput6 = new AnalogInputOutputMapping();
			analogInput6.PortName = "Analog Input 6";
			analogInput6.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
			InputOutputDefinition.InputOutputChannels.Add(analogInput6);

			AnalogInputOutputMapping analogInput7 = new AnalogInputOutputMapping();
			analogInput7.PortName = "Analog Input 7";
			analogInput7.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
			InputOutputDefinition.InputOutputChannels.Add(analogInput7);

			AnalogInputOutputMapping analogInput8 = new AnalogInputOutputMapping();
			analogInput8.PortName = "Analog Input 8";
			analogInput8.PortType = InputOutputPortType.AnalogIn | InputOutputPortType.InputOutputMapping;
			InputOutputDefinition.InputOutputChannels.Add(analogInput8);

			// This is the only frequency channel, and the only channel here with a sample count.
			FrequencyInput frequencyInput = new FrequencyInput();
			frequencyInput.PortName = "Frequency Input";
			frequencyInput.PortType = InputOutputPortType.FrequencyIn;
			// NumberOfSamples is fixed at 4 for this input.
			frequencyInput.NumberOfSamples = 4;
			InputOutputDefinition.InputOutputChannels.Add(frequencyInput);

			// The analog output uses the same mapping class and mapping flag as the analog inputs,
			// combined with AnalogOut instead of AnalogIn.
			AnalogInputOutputMapping analogOutput = new AnalogInputOutputMapping();
			analogOutput.PortName = "Analog Output";
			analogOutput.PortType = InputOutputPortType.AnalogOut | InputOutputPortType.InputOutputMapping;
			InputOutputDefinition.InputOutputChannels.Add(analogOutput);

			// Battery voltage is exposed as an ordinary input channel of type BatteryIn.
			StandardInput batteryVoltageInput = new StandardInput();
			batteryVoltageInput.PortName = "Battery Voltage";
			batteryVoltageInput.PortType = InputOutputPortType.BatteryIn;
			InputOutputDefinition.InputOutputChannels.Add(batteryVoltageInput);

			// All six relays share the Relay port type and differ only in name.
			RelayOutput relay1 = new RelayOutput();
			relay1.PortName = "Relay 1";
			relay1.PortType = InputOutputPortType.Relay;
			InputOutputDefinition.InputOutputChannels.Add(relay1);
			// The variable is reassigned to a new RelayOutput before each Add. Each channel
			// therefore is its own object, and renaming it does not alter the relay already added
			// to the list.
			relay1 = new RelayOutput();
			relay1.PortName = "Relay 2";
			relay1.PortType = InputOutputPortType.Relay;
			InputOutputDefinition.InputOutputChannels.Add(relay1);
			relay1 = new RelayOutput();
			relay1.PortName = "Relay 3";
			relay1.PortType = InputOutputPortType.Relay;
			InputOutputDefinition.InputOutputChannels.Add(relay1);
			relay1 = new RelayOutput();
			relay1.PortName = "Relay 4";
			relay1.PortType = InputOutputPortType.Relay;
			InputOutputDefinition.InputOutputChannels.Add(relay1);
			relay1 = new RelayOutput();
			relay1.PortName = "Relay 5";
			relay1.PortType = InputOutputPortType.Relay;
			InputOutputDefinition.InputOutputChannels.Add(relay1);
			relay1 = new RelayOutput();
			relay1.PortName = "Relay 6";
			relay1.PortType = InputOutputPortType.Relay;
			InputOutputDefinition.InputOutputChannels.Add(relay1);

			// The same reuse applies here. All six channels in this group have the HighSideOutput
			// type, whatever their names say.
			RelayOutput highSide1 = new RelayOutput();
			// These names say 2A, 5V or 1A, but no current or voltage property is set on any of
			// these channels here.
			highSide1.PortName = "High Side 2A 1";
			highSide1.PortType = InputOutputPortType.HighSideOutput;
			InputOutputDefinition.InputOutputChannels.Add(highSide1);
			highSide1 = new RelayOutput();
			highSide1.PortName = "High Side 2A 2";
			highSide1.PortType = InputOutputPortType.HighSideOutput;
			InputOutputDefinition.InputOutputChannels.Add(highSide1);
			highSide1 = new RelayOutput();
			highSide1.PortName = "High Side 5V 1";
			highSide1.PortType = InputOutputPortType.HighSideOutput;
			InputOutputDefinition.InputOutputChannels.Add(highSide1);
			highSide1 = new RelayOutput();
			highSide1.PortName = "High Side 5V 2";
			highSide1.PortType = InputOutputPortType.HighSideOutput;
			InputOutputDefinition.InputOutputChannels.Add(highSide1);
			highSide1 = new RelayOutput();
			highSide1.PortName = "Low Side 1A 1";
			highSide1.PortType = InputOutputPortType.HighSideOutput;
			InputOutputDefinition.InputOutputChannels.Add(highSide1);
			highSide1 = new RelayOutput();
			highSide1.PortName = "Low Side 1A 2";
			highSide1.PortType = InputOutputPortType.HighSideOutput;
			InputOutputDefinition.InputOutputChannels.Add(highSide1);
		}
	}
}
