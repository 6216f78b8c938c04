/*
 * Builds an IconList for each MapDrawingWidget in the gauge application file from its separate
 * waypoint icon image elements.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using System;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
	public class MapIconUpgrade : UpgradeMethod
	{
		public MapIconUpgrade()
			: base("GaugeAppConfiguration/GaugeApp.xml", 2810311) { }

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			foreach (XElement mapDrawingWidget in document.Descendants("MapDrawingWidget"))
			{
				var fileNames = new List<string>();

				// The four WaypointIcon images are collected in order from 0 to 3, absent ones are
				// skipped, and the old elements stay in place.
				if (mapDrawingWidget.Element("WaypointIcon0Image") != null)
				{
					fileNames.Add(mapDrawingWidget.Element("WaypointIcon0Image").Value);
				}
				if (mapDrawingWidget.Element("WaypointIcon1Image") != null)
				{
					fileNames.Add(mapDrawingWidget.Element("WaypointIcon1Image").Value);
				}
				if (mapDrawingWidget.Element("WaypointIcon2Image") != null)
				{
					fileNames.Add(mapDrawingWidget.Element("WaypointIcon2Image").Value);
				}
				if (mapDrawingWidget.Element("WaypointIcon3Image") != null)
				{
					fileNames.Add(mapDrawingWidget.Element("WaypointIcon3Image").Value);
				}
				// A widget that already has an IconList is left unchanged, so a second run adds
				// nothing. Otherwise the new list gets one MapIconData per collected image, each
				// with a fresh Guid and type WayPointIcon. The list stays empty if no image was
				// found.
				if (mapDrawingWidget.Element("IconList") == null)
				{
					XElement parent = new XElement("IconList");
					mapDrawingWidget.Add(parent);
					foreach (string fileName in fileNames)
					{
						var element = new XElement("MapIconData");
						parent.Add(element);
						element.Add(new XElement("Guid", Guid.NewGuid().ToString()));
						element.Add(new XElement("IconType", "WayPointIcon"));
						element.Add(new XElement("Image", fileName));
					}
				}
			}
		}
	}
}
