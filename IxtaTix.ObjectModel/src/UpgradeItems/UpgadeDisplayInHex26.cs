/*
 * Replaces the boolean DisplayInHex setting with a TextFormat element of the same position,
 * holding a named format instead of a flag.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    public class UpgadeDisplayInHex26 : UpgradeMethod
    {
        public UpgadeDisplayInHex26()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2610122)
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);

            foreach (var gauge in document.Descendants("DisplayInHex"))
            {
                gauge.Name = "TextFormat";
                // Only the exact text "True" maps to ShowInHex. "False", an empty value or any
                // other spelling becomes ShowNumber.
                if (gauge.Value == "True")
                {
                    gauge.Value = "ShowInHex";
                }
                else
                {
                    gauge.Value = "ShowNumber";
                }
            }
        }
    }
}
