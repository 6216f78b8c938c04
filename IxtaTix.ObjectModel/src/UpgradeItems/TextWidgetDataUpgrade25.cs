/*
 * Splits the text widgets of the gauge app XML into two kinds. Widgets with Indirect set to True
 * are renamed IndirectTextWidget, the form that UpgradeIndirectTextWidgets turns back into
 * TextWidget. For the rest, DataGuid is wrapped in a new WidgetTextSelector as MappedVariable.
 */
using System.Xml.Linq;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class TextWidgetDataUpgrade25 : UpgradeMethod
	{
		public TextWidgetDataUpgrade25() : base(@"GaugeAppConfiguration/GaugeApp.xml", 2510018L)
		{
		}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			foreach (var element in document.Descendants("TextWidget"))
			{
				var indirect = element.Element("Indirect");
				if (indirect != null && indirect.Value == "True")
				{
					element.Name = "IndirectTextWidget";
				}
				else
				{
					var dataGuid = element.Element("DataGuid");
					if (dataGuid != null)
					{
						dataGuid.Remove();
						// DataGuid is detached first so that the same element can be renamed and
						// reattached under the selector, which goes at the end of the widget.
						var reservedSelector = new XElement("WidgetTextSelector");
						dataGuid.Name = "MappedVariable";
						reservedSelector.Add(dataGuid);
						element.Add(reservedSelector);
					}
				}
			}
		}
	}
}
