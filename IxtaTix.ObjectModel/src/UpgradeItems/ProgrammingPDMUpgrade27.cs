namespace IxtaTix.ObjectModel.UpgradeItems
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.Framework.Utility;

    /// <summary>
    ///     Added the module type to power distribution modules and soft start and motor/bulb settings to their outputs
    /// </summary>
    public class ProgrammingPDMUpgrade27 : UpgradeMethod
    {
        /// <summary>
        ///     Initializes a new instance of the ProgrammingPDMUpgrade27 class
        /// </summary>
        public ProgrammingPDMUpgrade27()
            : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2710292L)
        {
        }

        /// <summary>
        ///     Make the change
        /// </summary>
        /// <param name="document">XDocument that contains the data</param>
        /// <param name="context">Collection of information pertaining to the processing</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);
            Arg.ValidateNotNull("context", context);

            // ModuleType is added without checking for an existing one, so running this twice
            // would add duplicate elements.
            foreach (var xmlModuel in document.Descendants("PowerDistributionModule"))
            {
                xmlModuel.Add(new XElement("ModuleType", "PDM12V"));
            }

            foreach (var xmlOutput in document.Descendants("PdmOutput"))
            {
                // Existing outputs default to a soft start step of 100 and to motor mode.
                xmlOutput.Add(new XElement("SoftStartStepSize", "100"));
                xmlOutput.Add(new XElement("MotorBulbMode", "MotorMode"));
            }
        }
    }
}
