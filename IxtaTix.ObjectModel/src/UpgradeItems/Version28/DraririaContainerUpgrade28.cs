using System;
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using System.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Renames customer extensions named "PowerCore : 2x2 : " or "PowerCore : 3x3 : " to "Container:2x2 " or "Container:3x3 "
    /// </summary>
    public class DraririaContainerUpgrade28 : UpgradeMethod
    {
        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public DraririaContainerUpgrade28()
            : base("CultureConfiguration/CultureConfiguration.xml", 2810522)
        {

        }

        /// <summary>
        /// Perform the data upgrade step to the provided xml document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            var gidDescendants = document.Descendants("CustomerExtension");
            if (gidDescendants == null) return;

            foreach (var descendant in gidDescendants)
            {
                string newName = string.Empty;
                // Only the first matching prefix is handled. Contains is case-sensitive, so other
                // spellings are left unchanged.
                if (descendant.Element("Name").Value.Contains("PowerCore : 2x2 : "))
                {
                    // Replace rewrites every occurrence of the pattern. For example, "PowerCore :
                    // 2x2 : Pump" becomes "Container:2x2 Pump".
                    newName = descendant.Element("Name").Value.Replace("PowerCore : 2x2 : ", "Container:2x2 ");
                    descendant.Element("Name").Value = newName;
                }
                else if(descendant.Element("Name").Value.Contains("PowerCore : 3x3 : "))
                {
                    // This is the same rename for 3x3 names. For example, "PowerCore : 3x3 : Fan"
                    // becomes "Container:3x3 Fan".
                    newName = descendant.Element("Name").Value.Replace("PowerCore : 3x3 : ", "Container:3x3 ");
                    descendant.Element("Name").Value = newName;
                }
            }
        }
    }
}
