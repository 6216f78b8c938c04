/*
 * Deletes every ProjectionWidget element from the gauge app document when upgrading it to 8.9.
 */
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Xml.Linq;


namespace IxtaTix.ObjectModel.UpgradeItems.Version80
{
    /// <summary>
    /// Remove 'widgets' which were for the original projection app.
    /// </summary>
    public class DeletedProjectionGaugeItems : UpgradeMethod
    {
        public DeletedProjectionGaugeItems()
            : base("GaugeAppConfiguration/GaugeApp.xml", "8.9")
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Matches are removed at any depth; a document without them is left unchanged.
            document.Descendants("ProjectionWidget").Remove();
        }
    }
}
