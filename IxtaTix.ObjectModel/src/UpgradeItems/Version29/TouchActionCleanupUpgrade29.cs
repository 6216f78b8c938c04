namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using IxtaTix.ObjectModel.Framework;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Cleans up touch actions that map to page views which no longer exist
    /// </summary>
    public class TouchActionCleanupUpgrade29 : UpgradeMethod
    {
        public TouchActionCleanupUpgrade29() : base("GaugeAppConfiguration/GaugeApp.xml", 2920014)
        {
        }

        /// <summary>
        /// Cleans up touch actions that map to page views which no longer exist
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Assumes each PageView has a Guid child; the query runs again for every touch action
            // tested.
            var pageViewGuids = document.Descendants("PageView").Select(x => x.Element("Guid").Value);

            // The results are materialised with ToList so actions can be removed while looping.
            foreach (var touchAction in document.Descendants("TouchAction")
                .Union(document.Descendants("TouchActionStart"))
                .Union(document.Descendants("TouchActionContinue"))
                .Union(document.Descendants("TouchActionRelease"))
                .Where(x => x.Element("MappedView") != null
                            && string.IsNullOrEmpty(x.Element("MappedView").Value) == false
                            && pageViewGuids.Contains(x.Element("MappedView").Value) == false)
                .ToList())
            {
                var mappedEvent = touchAction.Element("MappedEvent");
                // An action with no event left is removed; one with an event keeps it and only
                // loses the missing view link.
                if (mappedEvent == null || string.IsNullOrEmpty(mappedEvent.Value))
                {
                    touchAction.Remove();
                }
                else
                {
                    touchAction.Element("MappedView").Value = string.Empty;
                }
            }
        }
    }
}
