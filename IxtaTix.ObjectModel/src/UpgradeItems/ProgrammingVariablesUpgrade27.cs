namespace IxtaTix.ObjectModel.UpgradeItems
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.Framework.Utility;

    /// <summary>
    ///     Fixed the bug where variables could not be used because of a misunderstanding on the engines requirements
    /// </summary>
    public class ProgrammingVariablesUpgrade27 : UpgradeMethod
    {
        /// <summary>
        ///     Initializes a new instance of the ProgrammingVariablesUpgrade27 class
        /// </summary>
        public ProgrammingVariablesUpgrade27()
            : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2710098L)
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

            // Variables that already have CombinedValues keep their low 16 bits and only get the
            // upper bits set.
            foreach (var xmlVariable in document.Descendants("Variable"))
            {
                var combinedValues = xmlVariable.Element("CombinedValues");
                if (combinedValues == null)
                {
                    combinedValues = new XElement("CombinedValues");
                    // Built from flags. For example, persisted with no timeout gives 4 + 1 +
                    // 0x8500 = 0x8505 in the low word.
                    var serviceValue = 4;
                    if (xmlVariable.Element("Persisted").Value == Boolean.TrueString)
                    {
                        serviceValue += 1;
                    }

                    if (xmlVariable.Element("TimesOut").Value == Boolean.TrueString)
                    {
                        serviceValue += 0x0500;
                    }
                    else
                    {
                        serviceValue += 0x8500;
                    }

                    // The cast sets the upper 16 bits, so the stored value is negative. For
                    // example, 0x8505 becomes 0xFFFF8505, which is stored as -31483.
                    serviceValue = serviceValue | unchecked((int)0xFFFF0000);
                    combinedValues.Value = serviceValue.ToString();
                    xmlVariable.Add(combinedValues);
                }
                else if ((Convert.ToInt32(combinedValues.Value) & 0xFFFF0000L) == 0)
                {
                    var combinedValue = Convert.ToInt32(combinedValues.Value) | unchecked((int)0xFFFF0000);
                    combinedValues.Value = combinedValue.ToString();
                }
            }
        }
    }
}
