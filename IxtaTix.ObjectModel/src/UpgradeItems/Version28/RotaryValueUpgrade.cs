/*
 * Replaces a zero tick start or end value on RotaryGauge and RotaryGaugeData elements with the
 * gauge's minimum or maximum value; both element kinds go through the same steps.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
	/// <summary>
	/// Move tick start/end values to match min/max where necessary.
	/// </summary>
	public class RotaryValueUpgrade : UpgradeMethod
	{
		public RotaryValueUpgrade() : base("GaugeAppConfiguration/GaugeApp.xml", 2810097) { }

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			foreach (XElement rotaryGauge in document.Descendants("RotaryGauge"))
			{
				// The test compares text, so only exactly 0 qualifies and 0.0 does not. A gauge
				// with a range of -40 to 120 and both tick values 0 ends with ticks of -40 and
				// 120. All four children must exist.
				if (rotaryGauge.Element("TickStartValue").Value == "0")
				{
					rotaryGauge.Element("TickStartValue").Value = rotaryGauge.Element("MinimumGaugeValue").Value;
				}
				if (rotaryGauge.Element("TickEndValue").Value == "0")
				{
					rotaryGauge.Element("TickEndValue").Value = rotaryGauge.Element("MaximumGaugeValue").Value;
				}
			}
			foreach (XElement rotaryGauge in document.Descendants("RotaryGaugeData"))
			{
				if (rotaryGauge.Element("TickStartValue").Value == "0")
				{
					rotaryGauge.Element("TickStartValue").Value = rotaryGauge.Element("MinimumGaugeValue").Value;
				}
				if (rotaryGauge.Element("TickEndValue").Value == "0")
				{
					rotaryGauge.Element("TickEndValue").Value = rotaryGauge.Element("MaximumGaugeValue").Value;
				}
			}
		}
	}
}
