/*
 * Reorders the children of each Page in the gauge app XML so that some widgets are drawn later.
 * Dynamic text and image widgets, text gauges, and touch, keyboard and map widgets are moved to
 * the end of the page's Children list in their original relative order. Text and image widgets
 * also have Visible changed from True to False. The whole upgrade is skipped for the one device
 * family that the current configuration is checked against.
 */
using System.Linq;
using System.Xml.Linq;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class GaugeZOrderUpgrade25 : UpgradeMethod
	{
		public GaugeZOrderUpgrade25() : base(@"GaugeAppConfiguration/GaugeApp.xml", 2510104L)
		{
		}
		
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			if (ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceFamily == "LCP")
			{
				return;
			}
			foreach (var page in document.Descendants("Page"))
			{
				var pageChildren = page.Element("Children");
				if (pageChildren != null)
				{
					// The children are copied to an array first because moving an element to the
					// end would otherwise change the sequence being walked. With the snapshot,
					// each widget is visited exactly once.
					foreach (var widget in pageChildren.Elements().ToArray())
					{
						if (widget.Name == "TextWidget" || widget.Name == "ImageWidget")
						{
							if (widget.Element("Visible").Value == "True")
							{
								widget.Element("Visible").Value = "False";
							}
							if (widget.Element("Dynamic").Value == "True")
							{
								//Moves the child to the end so that it will be displayed over the top of non-dynamic children
								widget.Remove();
								pageChildren.Add(widget);
							}
						}
						if (widget.Name == "TextGauge")
						{
							widget.Remove();
							pageChildren.Add(widget);
						}
						var touchWidget = widget;
						if (touchWidget.Name == "TouchWidget")
						{
							touchWidget.Remove();
							pageChildren.Add(touchWidget);
						}
						var keyboardWidget = widget;
						if (keyboardWidget.Name == "KeyboardWidget")
						{
							keyboardWidget.Remove();
							pageChildren.Add(keyboardWidget);
						}
						var mapWidget = widget;
						if (mapWidget.Name == "MapWidget")
						{
							mapWidget.Remove();
							pageChildren.Add(mapWidget);
						}
					}
				}
			}
		}
	}
}
