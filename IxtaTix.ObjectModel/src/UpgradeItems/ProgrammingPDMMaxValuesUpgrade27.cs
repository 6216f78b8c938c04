namespace IxtaTix.ObjectModel.UpgradeItems
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.Applications;
    using IxtaTix.ObjectModel.Framework.Utility;

    /// <summary>
    ///     Limited PDM Max values to the new lower values.
    /// </summary>
    public class ProgrammingPDMMaxValuesUpgrade27 : UpgradeMethod
    {
        /// <summary>
        ///     Initializes a new instance of the ProgrammingPDMMaxValuesUpgrade27 class
        /// </summary>
        public ProgrammingPDMMaxValuesUpgrade27()
            : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2710448L)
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

            // Existing outputs above the new limits are clamped down to them, while values below
            // the limits are left as they are.
            var maxStalledResistance = Applications.ApplicationData.PdmOutput.StalledResistanceMaximum;
            var maxGain = Applications.ApplicationData.PdmOutput.GainMaximum;
            foreach (var xmlOutput in document.Descendants("PdmOutput"))
            {
                // Values are read and written with the invariant culture, so the decimal separator
                // in the file does not depend on the machine's culture.
                if (double.Parse(xmlOutput.Element("MotorModelStalledResistance").Value, CultureInfo.InvariantCulture) > maxStalledResistance)
                {
                    xmlOutput.Element("MotorModelStalledResistance").Value = maxStalledResistance.ToString(CultureInfo.InvariantCulture);
                }

                if (double.Parse(xmlOutput.Element("MotorModelGain").Value, CultureInfo.InvariantCulture) > maxGain)
                {
                    xmlOutput.Element("MotorModelGain").Value = maxGain.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
