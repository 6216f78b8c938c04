using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Converts MediaApp Discovered and Favorites stations from 0-based index to 1-based index
    /// </summary>
    public class MediaAppFixBandProgrammingUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public MediaAppFixBandProgrammingUpgrade29()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2910113)
        {
        }

        /// <summary>
        /// Perform the data upgrade step to the provided xml document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            //  check to see if we have MediaApp data
            XElement mediaApp = document.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName").Value == "MediaApp");
            // Without MediaApp data, no station action data is changed.
            if (mediaApp is null)
                return;

            // FIRST - handle case of CleardDsicoveredStations Action
            //  find ClearDiscoveredStations action - GID
            XElement clearDiscoverStationAction = mediaApp.Descendants("ApplicationAction").FirstOrDefault(x => x.Element("ActionName").Value == "ClearDiscoveredStations");
            // The ApplicationAction's Guid is what StateAction and ConfigurationEventAction
            // entries refer to in their ActionName.
            if (clearDiscoverStationAction != null)
            {
                //  find all the State Actions that have MediaApp for Action Application and 
                //  ClearDiscoveredStations for their Action Name and update their ActionData elements
                IEnumerable<XElement> clearDiscoversStateActions = document.Descendants("StateAction").Where(x =>
                    x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value &&
                    x.Element("ActionName").Value == clearDiscoverStationAction.Element("Guid").Value);

                //  update State Actions with host channel one indexed value
                if (clearDiscoversStateActions != null)
                {
                    // Actions are matched by both the MediaApp Guid and the action Guid, so
                    // same-named actions of other applications are not touched.
                    foreach (XElement action in clearDiscoversStateActions)
                    {
                        // do we have the actionDataElement?
                        if (action != null)
                        {
                            // Only 0 and 1 are shifted, to 1 and 2. Because of the else-if, each
                            // value moves once, and other values are kept.
                            if (action.Element("ActionData").Value == "0")
                            {
                                action.Element("ActionData").Value = 1.ToString();
                            }
                            else if (action.Element("ActionData").Value == "1")
                            {
                                action.Element("ActionData").Value = 2.ToString();
                            }
                        }
                    }
                }
            }

            // find all the Configuration Event Actions
            IEnumerable<XElement> ClearDiscoveredStationConfigActions = document.Descendants("ConfigurationEventAction").Where(x =>
                x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value &&
                clearDiscoverStationAction != null &&
                x.Element("ActionName").Value == clearDiscoverStationAction.Element("Guid").Value);
            // update Configuration Event Actions with host channel one indexed value
            foreach (XElement action in ClearDiscoveredStationConfigActions)
            {
                // do we have actionDataElement?
                if (action != null && !action.IsEmpty)
                {
                    // If ClearDiscoveredStations was not found, the predicate above rejects every
                    // entry and this loop does not run.
                    if (action.Element("ActionData").Value == "0")
                    {
                        // The mapping is the same as for state actions: 0 becomes 1 and 1 becomes
                        // 2.
                        action.Element("ActionData").Value = 1.ToString();
                    }
                    else if (action.Element("ActionData").Value == "1")
                    {
                        action.Element("ActionData").Value = 2.ToString();
                    }
                }
            }

            // SECOND - handle case of ClearFavoriteStations Action
            XElement clearFavoriteStationAction = mediaApp.Descendants("ApplicationAction").FirstOrDefault(x => x.Element("ActionName").Value == "ClearFavoriteStations");
            // The favorites handling mirrors the discovered stations handling, using the
            // ClearFavoriteStations action Guid.
            if (clearFavoriteStationAction != null)
            {
                //  find all the State Actions that have MediaApp for Action Application and 
                //  ClearFavoriteStations for their Action Name and update their ActionData elements
                IEnumerable<XElement> clearFavoritesStationStateActions = document.Descendants("StateAction").Where(x =>
                    x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value &&
                    x.Element("ActionName").Value == clearFavoriteStationAction.Element("Guid").Value);
                // update State Actions with host channel one indexed value
                if (clearFavoritesStationStateActions != null)
                {
                    // Each matching state action is shifted once.
                    foreach (XElement action in clearFavoritesStationStateActions)
                    {
                        // do we have the actionDataElement?
                        if (action != null)
                        {
                            // Only 0 and 1 are remapped. Other values stay as they are.
                            if (action.Element("ActionData").Value == "0")
                            {
                                action.Element("ActionData").Value = 1.ToString();
                            }
                            else if (action.Element("ActionData").Value == "1")
                            {
                                action.Element("ActionData").Value = 2.ToString();
                            }
                        }
                    }
                }
            }

            // find all the Configuration Event Actions
            IEnumerable<XElement> ClearFavoritesStationConfigActions = document.Descendants("ConfigurationEventAction").Where(x =>
                x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value &&
                clearFavoriteStationAction != null &&
                x.Element("ActionName").Value == clearFavoriteStationAction.Element("Guid").Value);
            // update Configuration Event Actions with host channel one indexed value
            foreach (XElement action in ClearFavoritesStationConfigActions)
            {
                // do we have actionDataElement?
                if (action != null && !action.IsEmpty)
                {
                    // This uses the same 0 to 1 and 1 to 2 shift as the other action lists.
                    if (action.Element("ActionData").Value == "0")
                    {
                        action.Element("ActionData").Value = 1.ToString();
                    }
                    else if (action.Element("ActionData").Value == "1")
                    {
                        action.Element("ActionData").Value = 2.ToString();
                    }
                }
            }
        }
    }
}
