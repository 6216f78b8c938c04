/*
 * Removes the GaugeView entries of gauges that sit inside a ContainerWidget. It first collects the
 * Guid of each child of every container under the page view layers. It then deletes every
 * GaugeView whose GaugeId is in that list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version27
{
    internal class UpgradeContainerItemGaugeViews : UpgradeMethod
    {
        public UpgradeContainerItemGaugeViews() : base("GaugeAppConfiguration/GaugeApp.xml", 2710102) { }

        public override void UpgradeData(System.Xml.Linq.XDocument document, System.Collections.Generic.Dictionary<string, object> context)
        {
            var containerGauges = document.Element("GaugeAppConfiguration").Element("PageViewConfiguration").Element("Layers").Descendants("ContainerWidget");
            var containerChildrenGuids = new List<string>();

            foreach (var containerGauge in containerGauges)
                foreach (var containerChild in containerGauge.Element("Children").Elements())
                    containerChildrenGuids.Add(containerChild.Element("Guid").Value);

            // The list is complete before this query runs, so each GaugeView is tested against the
            // children of all containers. A Guid that appears twice does no harm.
            document.Descendants("GaugeView").Where(x => containerChildrenGuids.Contains(x.Element("GaugeId").Value)).Remove();
        }
    }
}
