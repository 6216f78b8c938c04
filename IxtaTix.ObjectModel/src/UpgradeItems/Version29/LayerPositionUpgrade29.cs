/*
 * Sets LayerPosition values in the gauge app file to "Background" in three scopes: pages,
 * container widget definitions and toolbox groups. Pages are all-or-nothing: a page holding any
 * video, map or map drawing widget keeps every layer position, including those of its other
 * widgets. In containers and toolbox groups the test is per element instead, and only a
 * LayerPosition whose direct parent is one of those three widget kinds is skipped.
 */
namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IxtaTix.ObjectModel.Framework;
    using System.Xml.Linq;

    /// <summary>
    /// Set the iLayerPosition correctly based off of engineering guidelines
    /// </summary>
    public class LayerPositionUpgrade29 : UpgradeMethod
    {
        public LayerPositionUpgrade29() : base("GaugeAppConfiguration/GaugeApp.xml", 2910430)
        {
        }

        /// <summary>
        /// Set the iLayerPosition correctly based off of engineering guidelines
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Pages
            foreach (var pageElement in document.Descendants("Page"))
            {
                // Descendants searches at any depth, so one video, map or map drawing widget
                // anywhere under the page exempts the whole page.
                if (pageElement.Descendants("VideoWidget").Count() == 0 && pageElement.Descendants("MapWidget").Count() == 0 && pageElement.Descendants("MapDrawingWidget").Count() == 0)
                {
                    foreach (var layerPosition in pageElement.Descendants("LayerPosition"))
                    {
                        layerPosition.Value = "Background";
                    }
                }
            }

            // Containers
            foreach (var containers in document.Descendants("ContainerWidgetDefinitions"))
            {
                foreach (var layerPosition in containers.Descendants("LayerPosition"))
                {
                    // Only the immediate parent is checked, so a LayerPosition nested deeper
                    // inside a video or map widget is still set to Background.
                    if (layerPosition.Parent != null &&
                        layerPosition.Parent.Name != "VideoWidget" &&
                        layerPosition.Parent.Name != "MapWidget" &&
                        layerPosition.Parent.Name != "MapDrawingWidget")
                    {
                        layerPosition.Value = "Background";
                    }
                }
            }

            // Toolbox
            foreach (var toolboxImage in document.Descendants("ToolboxGroups"))
            {
                foreach (var layerPosition in toolboxImage.Descendants("LayerPosition"))
                {
                    // Same direct-parent rule as the container pass.
                    if (layerPosition.Parent != null &&
                        layerPosition.Parent.Name != "VideoWidget" &&
                        layerPosition.Parent.Name != "MapWidget" &&
                        layerPosition.Parent.Name != "MapDrawingWidget")
                    {
                        layerPosition.Value = "Background";
                    }
                }
            }
        }
    }
}
