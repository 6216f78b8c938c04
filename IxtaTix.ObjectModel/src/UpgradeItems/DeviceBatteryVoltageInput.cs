using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    /// <remarks> 
    /// v7.43.44.0 - Renamed
    /// v7.41.11.0
    /// </remarks>
    public class DeviceBatteryVoltageInput : UpgradeMethod
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBatteryVoltageInput"/> class.
        /// </summary>
        /// <remarks> 
        /// v7.43.44.0 - Renamed
        /// v7.41.11.0
        /// </remarks>
        public DeviceBatteryVoltageInput() : base(DeviceConfiguration.DeviceConfigurationPath, 2710105) { }

        /// <summary>
        /// This upgrade adds the device battery voltage input to devices that may be missing it.
        /// </summary>
        /// <param name="document">The device configuration document.</param>
        /// <param name="context">The upgrade execution context.</param>
        /// <remarks> 
        /// v7.43.44.0 - Renamed
        /// v7.41.11.0
        /// </remarks>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            //Check if this is a PV300P...
            // NOTE: Hard coded because all other devices will have this input defined...  PV300P ships without it...
            if (ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName == "PV300P")
            {
                //Get the input/output definitions...
                XElement inputOutputDefinition = document.Element(@"DeviceConfiguration")
                    .Element(@"DevicePortInformation")
                    .Element(@"InputOutputDefinition")
                    .Element(@"InputOutputChannels");

                //Check if the battery voltage exists...
                Int32 count = inputOutputDefinition.Descendants("StandardInput")
                    .Where(x => x.Element(@"PortName").Value == "Battery Voltage").Count();
                // The input is added only when no StandardInput named exactly "Battery Voltage"
                // exists, so running this upgrade again doesn't duplicate it.
                if (count == 0)
                {
                    //Get the GUID of the default variable...
                    String variableGuid = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables
                        .FirstOrDefault(x => x.NameIdentifier == @"Measured_Battery_Voltage").Guid.ToString();

                    //We need to create a new analog input element for the device...
                    XElement batteryVoltage = new XElement("StandardInput",
                        new XElement("Guid", Guid.NewGuid().ToString()),
                        new XElement("IgnoreInBinaryFormats", false.ToString()),
                        new XElement("ExternalKey"),
                        new XElement("PortName", @"Battery Voltage"),
                        new XElement("MappedVariable", variableGuid),
                        new XElement("OwnsVariable", true.ToString()),
                        new XElement("PortId", 0),
                        new XElement("PortType", InputOutputPortType.BatteryIn.ToString()),
                        new XElement("SampleRate", 100));
                    // The new input is mapped to the Measured_Battery_Voltage variable and owns
                    // it, with PortId 0 and SampleRate 100. If that variable is missing,
                    // FirstOrDefault returns null and the Guid access above throws before anything
                    // is added.
                    inputOutputDefinition.Add(batteryVoltage);
                }
            }
        }
    }
}
