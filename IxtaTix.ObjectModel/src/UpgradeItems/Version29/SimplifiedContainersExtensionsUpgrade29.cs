namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.CultureInformation;
    using IxtaTix.ObjectModel.Framework;

    /// <summary>
    /// Move CustomerExtensions for Simplified containers from CultureConfiguration, to GaugeAppConfiguration
    /// </summary>
    public class SimplifiedContainersExtensionsUpgrade29 : UpgradeMethod
    {
        public SimplifiedContainersExtensionsUpgrade29() : base("CultureConfiguration/CultureConfiguration.xml", 2910335)
        {
        }

        /// <summary>
        /// Move CustomerExtensions for Simplified containers from CultureConfiguration, to GaugeAppConfiguration
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Simplified gauge containers are moved out of the culture file and handed to a later
            // step through the context.
            var simpleContainers = new List<XElement>();
            IEnumerable<XElement> extentions = document.Descendants("CustomerExtensions");

            if (extentions != null && extentions.Count() > 0)
            {
                // Only the first CustomerExtensions element is processed; its children are copied
                // to an array so they can be removed while looping.
                XNode[] extensionItems = extentions.First().Nodes().ToArray();

                for (int i = 0; i < extensionItems.Length; i++)
                {
                    XNode node = extensionItems[i];
                    // The cast assumes every child node is an element; comments or text nodes
                    // would throw here.
                    XElement element = (XElement)node;

                    if (element.Element("ResourceType").Value == "SimplifiedUIGauge")
                    {
                        string pageName = element.Element("Name").Value;
                        // The container data holds escaped markup; "&lt;" and "&gt;" are undone so
                        // it can be parsed as XML.
                        string data = element.Element("ContainerData").Value.Replace("&lt;", "<").Replace("&gt;", ">");

                        // Parsing starts at "<Export" so text before it is skipped, and the first
                        // descendant of PrimaryItems is kept.
                        XElement doc = XDocument.Parse(data.Substring(data.IndexOf("<Export")), LoadOptions.PreserveWhitespace).Descendants("PrimaryItems").First().Descendants().First();
                        // The display name keeps the page name but swaps the "Container:" prefix
                        // for "Simplified:".
                        doc.Element("DisplayName").Value = pageName.Replace("Container:", "Simplified:");

                        simpleContainers.Add(doc);

                        element.Remove();
                    }
                }

                // The list is stored even when empty, as long as a CustomerExtensions element
                // exists.
                context["SimplifiedContainerUpgradeData"] = simpleContainers;
            }
        }
    }
}
