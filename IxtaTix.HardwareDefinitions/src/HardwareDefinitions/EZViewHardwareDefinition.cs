using System.Collections.Generic;
using System.Drawing;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.DeviceInformation.IODefinition;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using System.Linq;
using IxtaTix.ObjectModel;

namespace IxtaTix.HardwareDefinitions.HardwareDefinitions
{
    /// <summary>
    /// Definition of the PowerPro EZ View IxtaTix industial product.
    /// </summary>
    internal class EZViewHardwareDefinition : PowerProBaselineHardwareDefinition
    {
		#region Definition Settings

		/// <summary>
		/// Gets the definition name.
		/// </summary>
		/// <value>The definition name.</value>
		public override string DefinitionName
		{
			get
			{
				// Fixed identifier for this definition, which differs from the spaced display text
				// returned by DefinitionDescription.
				return "EZView";
			}
		}
	
		/// <summary>
		/// Gets the definition description.
		/// </summary>
		/// <value>The definition description.</value>
		public override string DefinitionDescription
		{
			get
			{
				return "EZ View";
			}
		}
		
		/// <summary>
		/// Gets the app version.
		/// </summary>
		/// <value>The app version.</value>
		public override string AppVersion
		{
            get { return HardwareResourceManager.GetColorInternalStringResource("EZView_versions").Split('\n')[0].TrimEnd('\r'); }
		}
		
		/// <summary>
		/// Gets the os version.
		/// </summary>
		/// <value>The os version.</value>
		public override string OSVersion
		{
            get {
                string ostype = HardwareResourceManager.GetColorInternalStringResource("EZView_versions").Split('\n')[1].TrimEnd('\r');
                // When the text contains a space, only the part from the last space onward is
                // returned, and that space is kept: "name 3.1" gives " 3.1". Text without a space,
                // or an empty line, is returned unchanged.
                if (!string.IsNullOrEmpty(ostype) && ostype.Contains(' '))
                    return ostype.Substring(ostype.LastIndexOf(' '));
                else
                    return ostype;
            }
		}
		
		/// <summary>
		/// Gets the loader version.
		/// </summary>
		/// <value>The loader version.</value>
		public override string LoaderVersion
		{
            get { return HardwareResourceManager.GetColorInternalStringResource("EZView_versions").Split('\n')[2].TrimEnd('\r'); }
		}
		
		/// <summary>
		/// Gets the full file install list for this hardware definition.
		/// </summary>
		/// <returns>Always null; no install files are defined for this hardware.</returns>
        public override IEnumerable<FileDefinition> FullInstallFiles(byte[] configFile)
		{
			// Returns null, not an empty sequence, so callers that enumerate the result must check
			// for null first, since foreach over null throws.
			return null;
		}

        /// <summary>
		/// Only the bootloader files
		/// </summary>
        public override IEnumerable<FileDefinition> BootloaderFiles()
        {
            // Each call builds a new single-entry list and reads the binary resource again.
            List<FileDefinition> bootloaders = new List<FileDefinition>();
            // The file name given to the device is "EZView_BootLoader.bin", while the bytes come
            // from the resource named "EZView_BootLoader".
            bootloaders.Add(new FileDefinition { FileName = "EZView_BootLoader.bin", File = HardwareResourceManager.GetColorInternalBinaryResource("EZView_BootLoader") });
            return bootloaders;
        }
		
		#endregion

		/// <summary>
        /// Initializes a new instance of the <see cref="EZViewHardwareDefinition"/> class.
		/// </summary>
		public EZViewHardwareDefinition()
		{		
			// Generic Screen details
			Group                       = "OEM";
            // Bezel area is 558 by 558, and every key coordinate set below lies inside it; the
            // screen is placed at offset (118, 105) within this area.
            base.ScreenCapabilities.BezelSize = new Size(558, 558);
            base.ScreenCapabilities.ScreenLocationOnBezel = new Point(118, 105);

			// Communication IO.
            base.Conduits.Add(new USBHidCommunicationConduit());

			// Count - 1 picks the USB HID conduit added on the line above, regardless of any
			// conduits the base class had already put in the list.
			SelectedCommuncationConduit = Conduits[Conduits.Count - 1];

			// Generic key mappings
            Keys.Clear();
            // Clear above drops any inherited key map before this set is added. Keys 1 to 8 form
            // two rows of four at y 392 and 465, with columns at x 126, 214, 305 and 392. Every
            // key accepts press, hold and up events.
            Keys.Add(new KeyDefinition("1", (int)PPKeyBits.KEY_1, 126, 392, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            Keys.Add(new KeyDefinition("2", (int)PPKeyBits.KEY_2, 214, 392, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            Keys.Add(new KeyDefinition("3", (int)PPKeyBits.KEY_3, 305, 392, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            Keys.Add(new KeyDefinition("4", (int)PPKeyBits.KEY_4, 392, 392, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            Keys.Add(new KeyDefinition("5", (int)PPKeyBits.KEY_5, 126, 465, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            Keys.Add(new KeyDefinition("6", (int)PPKeyBits.KEY_6, 214, 465, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            Keys.Add(new KeyDefinition("7", (int)PPKeyBits.KEY_7, 305, 465, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            Keys.Add(new KeyDefinition("8", (int)PPKeyBits.KEY_8, 392, 465, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            // Keys 9 to 12 map to the side key bits: 9 and 10 sit at x 35, 11 and 12 at x 484,
            // each pair at y 358 and 430.
            Keys.Add(new KeyDefinition("9", (int)PPKeyBits.KEY_SIDE_9, 35, 358, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            Keys.Add(new KeyDefinition("10", (int)PPKeyBits.KEY_SIDE_10, 35, 430, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            Keys.Add(new KeyDefinition("11", (int)PPKeyBits.KEY_SIDE_11, 484, 358, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));
            Keys.Add(new KeyDefinition("12", (int)PPKeyBits.KEY_SIDE_12, 484, 430, KeyPressTypes.Press | KeyPressTypes.Hold | KeyPressTypes.Up));

			// PowerPro specific communication configuration.
			CommunicationCapabilities.NumberOfRS232Ports             = 1;
			// One RS232 port and two RS485 ports are declared; only RS232 baud rates are set in
			// this constructor.
			CommunicationCapabilities.NumberOfRS485Ports             = 2;
			// Each entry pairs display text with its numeric rate. The list runs from 2400 to
			// 115200, doubling each step except 38400 to 57600, which is a factor of 1.5.
			CommunicationCapabilities.SupportedRS232BaudRates        = new ConfigListItemCollection
			{
				{ "2400", 2400 },
				{ "4800", 4800 },
				{ "9600", 9600 },
				{ "19200", 19200 },
				{ "38400", 38400 },
				{ "57600", 57600 },
				{ "115200", 115200 }
			};
		}

        /// <summary>
        /// Appends to InputOutputDefinition.InputOutputChannels without clearing it first, so any
        /// channels already present stay ahead of these. Only digital outputs are added; no input
        /// ports are defined here.
        /// </summary>
        protected override void OnBuildInputOutputDefinition()
        {
            // Channel order follows the order of these calls, and the names run from "Digital
            // Output 1" to "Digital Output 30", numbered from one.
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 1", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 2", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 3", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 4", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 5", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 6", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 7", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 8", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 9", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 10", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 11", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 12", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 13", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 14", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 15", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 16", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 17", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 18", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 19", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 20", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 21", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 22", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 23", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 24", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 25", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 26", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 27", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 28", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 29", PortType = InputOutputPortType.DigitalOut });
            InputOutputDefinition.InputOutputChannels.Add(new BasicInputOutput { PortName = "Digital Output 30", PortType = InputOutputPortType.DigitalOut });

        }
    }
}
