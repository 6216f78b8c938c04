/*
 * Adds a TimeOut child to each Variable that has CombinedValues, deriving the timeout from bits 8
 * to 14 of that integer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;


namespace IxtaTix.ObjectModel.UpgradeItems.Version40
{
    public class UpgradeVariables : UpgradeMethod
    {
        public UpgradeVariables() : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", "4.512") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            foreach (var item in document.Descendants("Variable"))
            {
                // do not proceed if already upgraded.
                if (item.Element("TimeOut") != null)
                    break;

                var combinedElement = item.Element("CombinedValues");
                if (combinedElement != null)
                {
                    var combinedValue = System.Convert.ToInt32(combinedElement.Value);
                    // The mask 32512 keeps bits 8 to 14, and the product is shifted right by 8:
                    // CombinedValues 768 gives 1000 * 768 >> 8 = 3000.
                    var timeoutValue = ((1000 * (combinedValue & 32512))) >> 8;
                    item.Add(new XElement("TimeOut", timeoutValue.ToString()));
                }
            }
        }
    }
}
