/*
 * Replaces one legacy device name in the configuration info XML with its successor. Every
 * DeviceName element that holds exactly the old text is rewritten, and all others are left as they
 * are.
 */
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class UpgradeIOPUToPV30025 : UpgradeMethod
	{
		public UpgradeIOPUToPV30025() : base(@"ConfigurationInfo/ConfigurationInfo.xml", 2510046L)
		{
		}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			foreach (var element in document.Descendants("DeviceName"))
			{
				if (element.Value == "CAT-Bribevo IC Proto")
				{
					element.Value = "PV300P";
				}
			}
		}
	}
}
