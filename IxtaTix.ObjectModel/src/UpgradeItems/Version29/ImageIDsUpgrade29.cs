namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using System.Collections.Generic;
    using IxtaTix.ObjectModel.CultureInformation;
    using IxtaTix.ObjectModel.Framework;
    using System.Xml.Linq;

    /// <summary>
    /// Set ImageIDs so that index is in sequence with item inst id
    /// </summary>
    public class ImageIDsUpgrade29 : UpgradeMethod
    {
        public ImageIDsUpgrade29() : base("CultureConfiguration/CultureConfiguration.xml", 2920005)
        {
        }

        /// <summary>
        /// Set ImageIDs so that index is in sequence with item inst id
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Ordinals are numbered 1, 2, 3... in document order, so three images get "1", "2" and
            // "3" and any old values are overwritten.
            int index = 0;
            IEnumerable<XElement> imageInstances = document.Descendants("ImageInstance");

            // Descendants never returns null; a file with no ImageInstance simply skips the loop.
            if (imageInstances == null)
            {
                return;
            }

            foreach (var node in imageInstances)
            {
                if (node.Element("Ordinal") == null)
                {
                    // A missing Ordinal is appended as the last child, while an existing one is
                    // updated where it is.
                    node.Add(new XElement("Ordinal", (++index).ToString()));
                }
                else
                {
                    node.Element("Ordinal").Value = (++index).ToString();
                }
            }
        }
    }
}
