/*
 * Sorts the Page elements under each Layer's Pages element by their DisplayName text. ReplaceNodes
 * drops every other node under Pages, and a page without a DisplayName sorts first because its key
 * is null.
 */
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class PageSortUpgrade25 : UpgradeMethod
	{
		public PageSortUpgrade25() : base(@"GaugeAppConfiguration/GaugeApp.xml", 2510115L)
		{}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			foreach (var element in document.Descendants("Layer"))
			{
				var pagesElement = element.Element("Pages");
				pagesElement.ReplaceNodes(pagesElement.Elements("Page").OrderBy(x => (string)x.Element("DisplayName")));
			}
		}
	}
}
