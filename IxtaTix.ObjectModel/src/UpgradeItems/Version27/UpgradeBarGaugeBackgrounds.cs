/*
 * Turns the backplate on for each BarGauge under the page view layers that had it off, and at the
 * same time sets that gauge's Majors and Minors to zero.
 */
namespace IxtaTix.ObjectModel.UpgradeItems.Version27
{
    internal class UpgradeBarGaugeBackgrounds : UpgradeMethod
    {
        public UpgradeBarGaugeBackgrounds() : base("GaugeAppConfiguration/GaugeApp.xml", 2710237) { }

        public override void UpgradeData(System.Xml.Linq.XDocument document, System.Collections.Generic.Dictionary<string, object> context)
        {
            var barGauges = document.Element("GaugeAppConfiguration").Element("PageViewConfiguration").
                Element("Layers").Descendants("BarGauge");

            foreach (var element in barGauges)
            {
                // The text is compared with bool.FalseString, so only the exact value "False"
                // triggers the change, and any other text leaves the gauge untouched.
                if (element.Element("BackplateEnabled").Value == bool.FalseString)
                {
                    element.Element("BackplateEnabled").Value = bool.TrueString;
                    element.Element("Majors").Value = 0.ToString();
                    element.Element("Minors").Value = 0.ToString();
                }
            }
        }
    }
}
