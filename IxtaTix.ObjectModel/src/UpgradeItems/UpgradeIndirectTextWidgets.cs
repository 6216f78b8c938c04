/*
 * Turns each IndirectTextWidget in the gauge app XML back into a TextWidget and copies its
 * DataGuid text into its ReservedString child. Both of those children must exist.
 */
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class UpgradeIndirectTextWidgets : UpgradeMethod
	{
		public UpgradeIndirectTextWidgets() : base(@"GaugeAppConfiguration/GaugeApp.xml", 2510063L)
		{}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			foreach (var element in document.Descendants("IndirectTextWidget"))
			{
				element.Name = "TextWidget";
				element.Element("ReservedString").Value = element.Element("DataGuid").Value;
			}
		}
	}
}
