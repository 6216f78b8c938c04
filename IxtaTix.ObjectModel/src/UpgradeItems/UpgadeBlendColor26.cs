/*
 * Gives bar, text and rotary gauges in the gauge app configuration an error colour taken from
 * their inactive colours. GetGaugeInactiveColor handles each gauge on its own and changes only
 * that gauge's element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
    public class UpgadeBlendColor26 : UpgradeMethod
    {
        public UpgadeBlendColor26()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2510000)
		{
		}

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);

            foreach (var gauge in document.Descendants("BarGauge"))
            {
                GetGaugeInactiveColor(gauge);
            }

            foreach (var gauge in document.Descendants("TextGauge"))
            {
                GetGaugeInactiveColor(gauge);
            }

            foreach (var gauge in document.Descendants("RotaryGauge"))
            {
                GetGaugeInactiveColor(gauge);
            }
        }

        /// <summary>
        /// Collects the distinct texts of direct children whose local name ends in InActiveDay, and
        /// separately of those ending in InActiveNight. An error colour is added only when all such
        /// children agree. For example, two day children holding the same text give one distinct
        /// value, which becomes ErrorDayColor. Two different texts, or no such child, add nothing.
        /// Day and night are decided independently.
        /// </summary>
        private void GetGaugeInactiveColor(XElement gauge)
        {
            var inActiveDayValues = new List<string>();
            var inActiveNightValues = new List<string>();
            foreach (var item in gauge.Elements())
            {
                if (item.Name.LocalName.EndsWith("InActiveDay") && !inActiveDayValues.Contains(item.Value))
                {
                    inActiveDayValues.Add(item.Value);
                }

                if (item.Name.LocalName.EndsWith("InActiveNight") && !inActiveNightValues.Contains(item.Value))
                {
                    inActiveNightValues.Add(item.Value);
                }

            }

            if (inActiveDayValues.Count == 1)
            {
                var el = new XElement("ErrorDayColor") { Value = inActiveDayValues[0] };
                gauge.Add(el);
            }

            if (inActiveNightValues.Count == 1)
            {
                var el = new XElement("ErrorNightColor") { Value = inActiveNightValues[0] };
                gauge.Add(el);
            }
        }
    }
}
