namespace IxtaTix.ObjectModel.UpgradeItems
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.DeviceInformation;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming;

    /// <summary>
    ///     Upgrade all devices to use new Baud Rate support for engine.
    /// </summary>
    public class DeviceUpgradeBaudRate : UpgradeMethod
    {
        /// <summary>
        ///     Baud rate names in the order of their engine values
        /// </summary>
        public string[] baudRateStrings = new string[] { "100KBPS", "125KBPS", "250KBPS", "500KBPS", "800KBPS", "1MBPS", "10KBPS", "20KBPS", "50KBPS" };

        /// <summary>
        ///     Initializes a new instance of the DeviceUpgradeBaudRate class
        /// </summary>
        public DeviceUpgradeBaudRate()
            : base(DeviceConfiguration.DeviceConfigurationPath, 2810144L)
        {
        }

        /// <summary>
        ///     Make the change
        /// </summary>
        /// <param name="document">XDocument that contains the data</param>
        /// <param name="context">Collection of information pertaining to the processing</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            foreach (var xPlug in document.Element("DeviceConfiguration")
                                           .Element("DevicePortInformation")
                                           .Element("CANPorts")
                                          .Descendants("Plug"))
            {
                var plugName = xPlug.Element("PlugID").Value;
                var currentBaudRateString = xPlug.Element("BaudRate").Value;
                var variableName = plugName + ".BaudRate";
                // A baud rate that is not in the list gives -1, and that is stored as the initial
                // value.
                double baudRateValue = System.Array.IndexOf(baudRateStrings, currentBaudRateString);

                // The variable name is the plug ID followed by ".BaudRate". An existing variable
                // only has its initial value overwritten, so no duplicate is added.
                var existingVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name.Equals(variableName));
                if (existingVariable != null)
                {
                    existingVariable.InitialValue = baudRateValue;
                }
                else
                {
                    var baudRateVariable = new Variable
                    {
                        Name = variableName,
                        InitialValue = baudRateValue,
                    };

                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(baudRateVariable);
                }
            }
        }
    }
}
