namespace IxtaTix.ObjectModel.UpgradeItems
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.DeviceInformation;
    using IxtaTix.ObjectModel.Framework;

    /// <summary>
    ///     For version 2.8.1.090 MPC need to have a Function Digital Input configuration
    /// </summary>
    public class UpgradeMPCIO : UpgradeMethod
    {
        /// <summary>
        ///     Initializes a new instance of the UpgradeMPCIO class
        /// </summary>
        public UpgradeMPCIO()
            : base(DeviceConfiguration.DeviceConfigurationPath, 2810090L)
        {
        }

        /// <summary>
        ///     Make the change
        /// </summary>
        /// <param name="document">XDocument that contains the data</param>
        /// <param name="context">Collection of information pertaining to the processing</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Only device names starting with MPC or CXM are changed.
            if (ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.StartsWith("MPC") || ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName.StartsWith("CXM"))
            {
                // Assigning Name renames the element in place and keeps its children, so each
                // StandardInput becomes a FunctionDigitalInput with the same content.
                foreach (var xStandardFunction in document.Descendants("StandardInput"))
                {
                    xStandardFunction.Name = "FunctionDigitalInput";
                }
            }
        }
    }
}
