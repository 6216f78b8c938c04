/*
 * Rewrites every FontGroup and UnitLabelFontGroup element in the gauge app XML so that it holds a
 * font group GUID string. A value that matches a configured group's name or GUID string becomes
 * that group's GUID. Any other value falls back to the default group's GUID. The font groups are
 * read from ConfigurationService.CurrentConfiguration, so its culture configuration must be loaded
 * before this upgrade runs.
 */
using System.Xml.Linq;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class FontGroupUpgrade25 : UpgradeMethod
	{
		public FontGroupUpgrade25() : base(@"GaugeAppConfiguration/GaugeApp.xml", 2510012L)
		{
		}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			foreach (var element in document.Descendants("FontGroup"))
			{
				var found = false;
				// The loop does not stop at a match, so once a value has been rewritten, the
				// remaining groups are compared against the new GUID string.
				foreach (var item in ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups)
				{
					if (element.Value == item.Name || element.Value == item.GuidAsString)
					{
						element.Value = item.GuidAsString;
						found = true;
					}
				}
				if (!found)
				{
					element.Value = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;
				}
			}
			foreach (var element in document.Descendants("UnitLabelFontGroup"))
			{
				var found = false;
				foreach (var item in ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups)
				{
					if (element.Value == item.Name || element.Value == item.GuidAsString)
					{
						element.Value = item.GuidAsString;
						found = true;
					}
				}
				if (!found)
				{
					element.Value = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;
				}
			}
		}
	}
}
