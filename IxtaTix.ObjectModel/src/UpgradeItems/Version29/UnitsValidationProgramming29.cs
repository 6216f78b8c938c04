using System;
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.Core;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Validation of system units in Programming configuration
    /// </summary>
    public class UnitsValidationProgramming29 : UpgradeMethod
    {
        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public UnitsValidationProgramming29()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2999999)
        {
        }

        /// <summary>
        /// Perform the data upgrade step to the provided xml document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            // The unit list comes from UnitsValidationCulture28. When it is missing, no DataType
            // is changed.
            if (context.TryGetValue("UnitsArray", out Object unitsArray))
            {
                // Every DataType element in the file is checked, wherever it sits.
                foreach (XElement element in document.Descendants("DataType"))
                {
                    if (!string.IsNullOrEmpty(element.Value))
                    {
                        // The comparison is exact and case-sensitive. Any name not in the
                        // culture's UnitAbbr list becomes "raw".
                        if (Array.IndexOf(unitsArray as string[], element.Value) < 0)
                        {
                            // The report uses the Name sibling of the DataType element.
                            string message = $"PROGRAMMING UNITS VALIDATION \"{element.Parent.Element("Name").Value}\" units: \"{element.Value}\" changed to: \"raw\"";
                            ConfigurationService.DisplayStatus(0, message);
                            element.Value = "raw";
                        }
                    }
                }
            }
        }
    }
}
