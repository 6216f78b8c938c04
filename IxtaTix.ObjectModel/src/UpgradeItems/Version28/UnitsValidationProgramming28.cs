/*
 * Resets unknown units in the programming configuration to "raw". This happens when the context
 * carries a "UnitsArray" entry. Every non-empty DataType whose text is not in that array is reset,
 * and the change is reported through ConfigurationService.DisplayStatus with the sibling Name.
 * Without the context entry nothing changes.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    public class UnitsValidationProgramming28 : UpgradeMethod
    {
        public UnitsValidationProgramming28() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2899999)
        {

        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            if(context.TryGetValue("UnitsArray", out object value))
            {
                foreach (var x in document.Descendants("DataType"))
                {
                    // Array.IndexOf uses exact, case-sensitive matching, so "Km" does not match
                    // "km". Empty DataType values are never reset.
                    if (!string.IsNullOrEmpty(x.Value) && Array.IndexOf(value as string[], x.Value) < 0)
                    {
                        var contextString = string.Format("PROGRAMMING UNITS VALIDATION \"{0}\" units: \"{1}\" changed to: \"raw\"", (x.Parent.Element("Name").Value), x.Value);
                        ConfigurationService.DisplayStatus(0, contextString);
                        x.Value = "raw";
                    }    
                }
            }
        }
    }
}
