/*
 * Renames two device names in the configuration info XML by exact match, so the base name and its
 * Advanced variant each map to their own new name. Other DeviceName values are left unchanged.
 */
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class UpgradePowerProToPowerCore25 : UpgradeMethod
	{
		public UpgradePowerProToPowerCore25() : base(@"ConfigurationInfo/ConfigurationInfo.xml", 2510095L)
		{
		}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			foreach (var element in document.Descendants("DeviceName"))
			{
				if(element.Value == "PP-Drariria")
				{
					element.Value = "PowerCore";
				}
				else if (element.Value == "PP-Drariria-Advanced")
				{
					element.Value = "PowerCore-Advanced";
				}
			}
		}
	}
}
