using IxtaTix.Core.Framework;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
	/// <summary>
	/// All aspects of the PowerPro operator display hardware including bootloader file generation, screen file generation
	/// and configuration file generation is handled here.
	/// </summary>
	public abstract class PowerProBaselineHardwareDefinition : LowCostHardwareDefinitionBase
	{
		#region Properties
		/// <summary>
		/// Friendly name for this hardware definition
		/// </summary>
		public override string DefinitionName { get { return "PowerPro Proto"; } }

		/// <summary>
		/// Long description of this hardware definition
		/// </summary>
		public override string DefinitionDescription { get { return "PowerPro Prototype"; } }
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor that represents PPD101 display
		/// </summary>
		protected PowerProBaselineHardwareDefinition()
		{
			//If the group is OEM then this is a an OEM product so do not include it in protodesk
			Group = "OEM";

			Keys.Clear();

			// List of all applications that are supported by this hardware defeinition
			Applications.Add(new CCMApplication());
			Applications.Add(new NVMgrApplication());
			Applications.Add(new IOApplication());
			Applications.Add(new CANProMgrApplication());
			Applications.Add(new KeysApplication());
			Applications.Add(new J1939Application());
			Applications.Add(new MhrsApplication());
			Applications.Add(new UIApplication());
			Applications.Add(new LCPSystemApplication());
			Applications.Add(new LCPDMApplication());
			Applications.Add(new ScreenApplication());
			Applications.Add(new MenuApplication());
			Applications.Add(new ModbusApplication());

			this.ScreenCapabilities = new ScreenCapabilities();
			// Only layers 1 and 7 are offered to the screen editor.
			this.ScreenCapabilities.SupportedLayers = new List<int>(new int[] { 1, 7 });
			this.ScreenCapabilities.ColorDisplay = false;
			// The screen sits at (30, 13) on the bezel, so it spans x 30 to 350 and y 13 to 253.
			this.ScreenCapabilities.ScreenSize = new System.Drawing.Size(320, 240);
			this.ScreenCapabilities.BezelSize = new System.Drawing.Size(385, 360);
			this.ScreenCapabilities.ScreenLocationOnBezel = new System.Drawing.Point(30, 13);
			this.ScreenCapabilities.NumberOfCameras = 0; // The number of cameras that are supported.
			this.ScreenCapabilities.SupportedGauges = new List<Type>() 
            {
                typeof(IxtaTix.ObjectModel.GaugeInformation.TextGauge),
                typeof(IxtaTix.ObjectModel.GaugeInformation.TextWidget),
                typeof(IxtaTix.ObjectModel.GaugeInformation.ImageWidget),
                typeof(IxtaTix.ObjectModel.GaugeInformation.ContainerWidget),
                typeof(IxtaTix.ObjectModel.GaugeInformation.RectangleWidget),
                typeof(IxtaTix.ObjectModel.GaugeInformation.EllipseWidget),
                typeof(IxtaTix.ObjectModel.GaugeInformation.RotaryGauge),
                typeof(IxtaTix.ObjectModel.GaugeInformation.BarGauge),
                typeof(IxtaTix.ObjectModel.GaugeInformation.MenuWidget),
                typeof(IxtaTix.ObjectModel.GaugeInformation.SmartTextGauge),
                typeof(IxtaTix.ObjectModel.GaugeInformation.SmartTextWidget)
            };

			Keys.Clear();
			// Key positions use bezel coordinates. Every key has y 262 or more, which puts it
			// below the screen area, and it reacts to up, press and hold.
			Keys.Add(new KeyDefinition("1", 1, 15, 262, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("2", 2, 61, 262, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("3", 3, 15, 306, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("4", 4, 61, 306, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("5", 5, 130, 288, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("6", 6, 176, 262, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("7", 7, 176, 306, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("8", 8, 222, 288, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("9", 9, 277, 262, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("10", 10, 277, 306, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("11", 11, 323, 262, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));
			Keys.Add(new KeyDefinition("12", 12, 324, 306, KeyPressTypes.Up | KeyPressTypes.Press | KeyPressTypes.Hold));

			// Assign the can ports based on the hardware definition
			CanPorts.Clear();
			// All four port IDs are listed. Only the first two are supported, which matches
			// NumberOfCanPorts below.
			CanPorts.Add(new CANPortDefinition(CanPortId.CANPort1, "CAN Port 1", SupportMode.Supported));
			CanPorts.Add(new CANPortDefinition(CanPortId.CANPort2, "CAN Port 2", SupportMode.Supported));
			CanPorts.Add(new CANPortDefinition(CanPortId.CANPort3, "CAN Port 3", SupportMode.NotSupported));
			CanPorts.Add(new CANPortDefinition(CanPortId.CANPort4, "CAN Port 4", SupportMode.NotSupported));

			// Assign the communications ports based on the hardware definition
			CommunicationCapabilities.NumberOfCanPorts = 2;
			// With no RS232 ports, any inherited baud rate list is emptied. The null check covers
			// a list that was never created.
			CommunicationCapabilities.NumberOfRS232Ports = 0;
			if (CommunicationCapabilities.SupportedRS232BaudRates != null) CommunicationCapabilities.SupportedRS232BaudRates.Clear();
			// The single RS485 port carries Modbus at the baud rates listed below.
			CommunicationCapabilities.NumberOfRS485Ports = 1;
			CommunicationCapabilities.SupportsTcpIp = true;
			// Modbus
			CommunicationCapabilities.SupportedRS485BaudRates = new Framework.ConfigListItemCollection() 
			{
				{ "2400", 2400 }, { "4800", 4800 }, { "9600", 9600 }, { "19200", 19200 }, { "38400", 38400 }, { "57600", 57600 }, { "115200", 115200 }
			};

			//Assign misc capacities/limits based on the hardware definition
			CapacitiesLimitsAndFeatures.DataLoggerInstanceLimit = 6;
		}
		#endregion

		#region Configuration Methods
		/// <summary>
		/// Creates byte array of configuration file
		/// </summary>
		/// <returns></returns>
		protected override byte[] OnCreateConfigurationFile(bool buildFullInstall)
		{
			byte[] fileContents;

			// The returned layout is: for a full install, a 4-byte length and the trimmed
			// application image; then the configuration data; then a 4-byte CRC32. The CRC covers
			// only the configuration data, not the length or the application image.
			fileContents = base.OnCreateConfigurationFile(buildFullInstall);

			// Write the version information at the front of the file contents
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
			{

				// The MK3 hardware, for no apparent reason, requires the configuration file to be
				// the same size as the main application.  To meet that criteria, the linker control
				// file was modified to pad the Configuration Data section to 0x40000 (256K) bytes.
				// To accomplish that, the config data section is padded with 0xFF bytes.  The amount
				// should be more than we store in the configuration file (i.e., < 32K) so we can 
				// easily strip them off when reading the file back in.

				// KLUDGE: Remove all of the trailing 0xFF bytes in the original data.

				if (buildFullInstall == true)
				{
					byte[] appFile = null;

					var appFiles = FullInstallFiles(null);
					if (appFiles == null || appFiles.Count() < 1)
						appFiles = base.FullInstallFiles(null);

					// The first full install file is taken as the application image; with none, the
					// application part is empty.
					appFile = appFiles.FirstOrDefault().File ?? new byte[0];

					// appFileSize first counts the trailing 0xFF bytes, then is reused as the
					// number of bytes to keep.
					Int32 i, appFileSize = 0;
					// Count the number of trailing bytes whose value is 0xFF
					for (i = appFile.Length - 1; i > 0; --i)
					{
						// The scan runs backwards and stops at the first byte that is not 0xFF, so
						// 0xFF bytes inside the image are kept. Example: a 0x40000-byte image
						// whose last 0x3F000 bytes are 0xFF keeps 0x1000 bytes.
						if (appFile[i] == 0xFF)
							++appFileSize;
						else
							break;
					}
					// Subtract the 0xff byte count from the original length of application file
					appFileSize = appFile.Length - appFileSize;
					// The length prefix tells the reader where the application ends and the
					// configuration begins. BitConverter writes it in machine byte order, which is
					// little-endian on Windows PCs.
					ms.Write(BitConverter.GetBytes(appFileSize), 0, 4);

					// Only the kept prefix is written, so the padding never reaches the output.
					ms.Write(appFile, 0, appFileSize); // Write out the Application part of the File
				}

				// Write out the actual configuration data
				ms.Write(fileContents, 0, fileContents.Length); // Write the Config Descriptor to the file contents

				// Calculate and append the crc32 hash to the file
				ms.Write(BitConverter.GetBytes(Crc32.CalculateCrc32(fileContents, 0, fileContents.Length, 0x7FFFFFFF, -1)), 0, 4);

				// Reset the file contents for return
				fileContents = ms.ToArray();
			}

			return fileContents;
		}

		/// <summary>
		/// The application image is the first file of a full install.
		/// </summary>
		protected override byte[] OnCreateApplicationFile()
		{
			return FullInstallFiles(null)?.Select(f => f.File).FirstOrDefault();
		}

		/// <summary>
		/// Creates byte array of bootloader file
		/// </summary>
		/// <returns></returns>
		protected override byte[] OnCreateBootloaderFile()
		{
			// If BootloaderFiles yields nothing, null is returned. If it yields several files, the
			// last one wins.
			byte[] bootloaderFile = null;

			ConfigurationService.DisplayStatus(10, "Generating Bootloader File");

			// Get the bootloader file
			foreach (var file in BootloaderFiles())
				bootloaderFile = file.File;

			Thread.Sleep(2000); // for some reason the download process gets stuck if you return right away

			// This is called after the pause, so the status stays shown until the method returns.
			ConfigurationService.CompleteProcess();

			return bootloaderFile;
		}

		/// <summary>
		/// Returns true if this device supports full install
		/// </summary>
		/// <returns></returns>
		public override bool CanFullInstall()
		{
			// Full install is always available here, so OnCreateConfigurationFile may embed the
			// application image.
			return true;
		}

		/// <summary>
		/// Loads the configuration structures from a deserialzied config file
		/// </summary>
		public override void LoadConfigurationFile()
		{
			// The checks run before the base load, so anything they throw stops loading before the
			// configuration structures are filled.
			this.CheckDeviceCompatibility();
			this.CheckVersionCompatibility();

			base.LoadConfigurationFile();
		}

		/// <summary>
		/// Loads the configuration structures from full install file
		/// </summary>
		public override void LoadFullConfigurationFile()
		{
			this.CheckDeviceCompatibility();
			// A full install file is checked against the application instead of the configuration
			// version.
			this.CheckLoadApplicationCompatibility();

			base.LoadFullConfigurationFile();
		}

		/// <summary>
		/// Loads values from bootloader file
		/// </summary>
		public override void LoadBootloaderFile()
		{
			// A bootloader file is checked only for the device.
			this.CheckDeviceCompatibility();

			base.LoadBootloaderFile();
		}
		#endregion

		#region Connector Pinouts
		/// <summary>
		/// Returns image of pinout
		/// </summary>
		public override System.Drawing.Image ConnectorPinoutImage
		{
			get
			{
				// This hardware has no pinout image of its own, so the generic resource is shown.
				return Properties.Resources.MissingPinout;
			}
		}

		#endregion
	}

	#region SimplifiedUI-specific classes
	/// <summary>
	/// Represents the definition of the Simplified UI screen pages.
	/// Parsed from a data format into members in the HardwareDefinitions.
	/// </summary>
	public class SimplifiedUIPageEditorInfo
	{
		/// <summary>
		/// Part of the ScreenElementId that uniquely identifies the Screen page.  This is what will be replaced by the Application.
		/// For example, the GenStatusViews replaces the token for the MainMenu page.
		/// </summary>
		public string EditablePage { get; set; }
		/// <summary>
		/// Localized description of the Page, shown in the UI.  For example, "General Status and Monitoring"
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// Contains the list of content areas in the page definition that are editable through the application.
		/// </summary>
		public List<SimplifiedUIContainerEditorInfo> EditableContainers { get; private set; }

		/// <summary>
		/// Creates a new instance of SimplifiedUIPageEditorInfo
		/// </summary>
		public SimplifiedUIPageEditorInfo()
		{
			// The setter is private and the list is created here, so EditableContainers is never
			// null and callers only add to it.
			this.EditableContainers = new List<SimplifiedUIContainerEditorInfo>();
		}
	}

	/// <summary>
	/// Represents a collection of gauges/containers that may be edited by the Application in the SimplifiedUI designer.
	/// </summary>
	public class SimplifiedUIContainerEditorInfo
	{
		/// <summary>
		/// Prefix of the ScreenElements that belong to the Container.  For example, GenStatus_window_thing* is the prefix for the Thing row in the General Status screen.
		/// </summary>
		public string EditableContainerPrefix { get; set; }
		/// <summary>
		/// Collection of TOKEN: DESC pairs for what gets set into the screen.  Allows Application to do TOKEN: StatusDescription to set a description on the "Status 1" gauge.
		/// </summary>
		public Dictionary<string, string> GaugeDefinition { get; private set; }

		/// <summary>
		/// Creates a new instance of SimplifiedUIContainerEditorInfo.
		/// </summary>
		public SimplifiedUIContainerEditorInfo()
		{
			// The setter is private and the dictionary is created here, so GaugeDefinition is
			// never null. Duplicate tokens follow Dictionary rules.
			this.GaugeDefinition = new Dictionary<string, string>();
		}
	}
	#endregion
}
