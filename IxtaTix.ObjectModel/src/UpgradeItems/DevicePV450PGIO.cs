/*
 * Puts a two-digit sequence prefix on the port names of input/output channels, for one device name
 * only. Every direct child of InputOutputChannels is read, and a PortName that exactly equals one
 * of fourteen known names is replaced by "NN: name". Names that are not in the list are left as
 * they are, and that includes names that already carry a prefix. Running it a second time on the
 * same file therefore changes nothing more. Only the XML changes; ConfigurationService is read
 * just for the device name.
 */
namespace IxtaTix.ObjectModel.UpgradeItems
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.DeviceInformation;
    using IxtaTix.ObjectModel.Framework;

    /// <summary>
    ///     For version 2.7.1.520 engine IO messages did not have correct numbers.
    /// </summary>
    public class DevicePV450PGIO : UpgradeMethod
    {
        /// <summary>
        ///     Initializes a new instance of the DevicePV450PGIO class
        /// </summary>
        public DevicePV450PGIO()
            : base(DeviceConfiguration.DeviceConfigurationPath, 2710520L)
        {
        }

        /// <summary>
        ///     Make the change
        /// </summary>
        /// <param name="document">XDocument that contains the data</param>
        /// <param name="context">Collection of information pertaining to the processing</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // For any other device name the method returns without touching the document.
            if (ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName == "PV450PG-Class1")
            {
                // Elements() returns the direct children whatever their element name, so channels
                // of every class are renamed.
                foreach (var xmlIO in document.Element("DeviceConfiguration").Element("DevicePortInformation").Element("InputOutputDefinition").Element("InputOutputChannels").Elements())
                {
                    // The match is exact and case-sensitive: "battery voltage input" or a name
                    // with extra spaces is left unrenamed.
                    var portName = xmlIO.Element("PortName").Value;

                    // Each name gets a fixed number in this chain, from 01 through 14. Only the
                    // first equal branch runs for a channel.
                    if (portName == "Battery Voltage Input")
                    {
                        xmlIO.Element("PortName").Value = "01: Battery Voltage Input";
                    }
                    else if (portName == "Intake Transducer Input")
                    {
                        xmlIO.Element("PortName").Value = "02: Intake Transducer Input";
                    }
                    else if (portName == "Discharge Transducer Input")
                    {
                        xmlIO.Element("PortName").Value = "03: Discharge Transducer Input";
                    }
                    else if (portName == "ECM 5V Measure")
                    {
                        xmlIO.Element("PortName").Value = "04: ECM 5V Measure";
                    }
                    else if (portName == "ECM 5V Sense")
                    {
                        xmlIO.Element("PortName").Value = "05: ECM 5V Sense";
                    }
                    else if (portName == "ECM Ground Sense")
                    {
                        xmlIO.Element("PortName").Value = "06: ECM Ground Sense";
                    }
                    else if (portName == "Throttle Ready Interlock")
                    {
                        xmlIO.Element("PortName").Value = "07: Throttle Ready Interlock";
                    }
                    else if (portName == "High Idle Enable")
                    {
                        xmlIO.Element("PortName").Value = "08: High Idle Enable";
                    }
                    else if (portName == "Ok To Pump Interlock")
                    {
                        xmlIO.Element("PortName").Value = "09: Ok To Pump Interlock";
                    }
                    else if (portName == "Pump Engaged Interlock")
                    {
                        xmlIO.Element("PortName").Value = "10: Pump Engaged Interlock";
                    }
                    else if (portName == "Open Drain Output")
                    {
                        // Outputs share the same numbering as the inputs above, continuing at 11.
                        xmlIO.Element("PortName").Value = "11: Open Drain Output";
                    }
                    else if (portName == "ECM Ground Override")
                    {
                        xmlIO.Element("PortName").Value = "12: ECM Ground Override";
                    }
                    else if (portName == "Remote Throttle Enable")
                    {
                        xmlIO.Element("PortName").Value = "13: Remote Throttle Enable";
                    }
                    else if (portName == "PID-Throttle Control")
                    {
                        // "14: PID-Throttle Control" is the exact string DevicePIDLoopAnalogOutput
                        // searches for. Changing this text here breaks that lookup.
                        xmlIO.Element("PortName").Value = "14: PID-Throttle Control";
                    }
                }
            }
        }
    }
}
