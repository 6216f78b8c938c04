/*
 * Strips the M2MapsApp navigation data from the programming configuration for version 8.7. It
 * first removes named lists, list definitions, variables, application variables, reserved strings
 * and events. It then removes every variable, configuration event and application action whose
 * name contains "NNG". Nothing is removed unless an ApplicationInformation named M2MapsApp exists,
 * yet apart from the app lists every lookup searches the whole document rather than only that app.
 * Each named entry removes at most the first element it matches, while the NNG sweeps remove all
 * matches.
 */
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version80
{
    /// <summary>
    /// Upgrade that removes all things from the maps app
    /// </summary>
    public class RemoveNNG : UpgradeMethod
    {
        public RemoveNNG()
        : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "8.7")
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // mapApp gates the whole upgrade; a document without M2MapsApp is returned unchanged.
            var mapApp = document.Descendants("ApplicationInformation").FirstOrDefault(x => x.GetAttributeOrElementValue("ApplicationName") == "M2MapsApp");
            // These are ListName values of ApplicationList elements inside the maps app.
            List<string> listsToRemove = new List<string>()
            {
                "NewRoute",
                "CurrentRoute",
                "PointOfInterestCategories",
                "SearchResults",
                "PreviousDestinations",
                "SearchData",
                "RouteSteps"
            };
            // These are ListManagerType values of ListDefinition elements, searched across the
            // whole document.
            List<string> deviceListToRemove = new List<string>()
            {
                "NewRoute",
                "CurrentRoute",
                "MapPointOfInterestCategories",
                "MapSearchResults",
                "MapPreviousDestinations",
                "MapSearchData",
                "MapRouteSteps"
            };
            // These are Name values of Variable elements.
            List<string> variablesToRemove = new List<string>()
            {
                 "Maps.RouteCalculationPercent"
                ,"Maps.RouteType"
                ,"Maps.MapUseRouteViewRetangle"
                ,"Maps.RouteInProgress"
                ,"Maps.VehicleOffsetX"
                ,"Maps.VehicleOffsetY"
                ,"Maps.TimeZoneOffset"
                ,"Maps.TouchGeoType"
                ,"Maps.FavoritesVisible"
                ,"Maps.TouchGeoFavoriteIndex"
                ,"Maps.StatesAvailable"
                ,"Maps.MapsNextDestinationTime"
                ,"Maps.MapsNextDestinationDistance"
                ,"Maps.MapsNextDestinationDistanceLabel"
                ,"Maps.MapsNextRouteItemDistance"
                ,"Maps.AvailableLanguages"
                ,"Maps.SearchByZip" 
                ,"Maps.MapsNextPercent" 
                ,"Maps.MapsMaxSearchResult"
                ,"Maps.MapsNextPercent"
             };
            //app device variables
            List<string> appVariablesToRemove = new List<string>()
            {
                "RouteCalculationPercent"
                ,"RouteType"
                ,"RouteInProgress"
                ,"MapUseRouteViewRectangle"
                ,"VehicleOffsetX"
                ,"VehicleOffsetY"
                ,"TimeZoneOffset"
                ,"TouchGeoType"
                ,"FavoritesVisible"
                ,"TouchGeoFavoriteIndex"
                ,"Maps.StatesAvailable"
                ,"MapsNextDestinationTime"
                ,"MapsNextDestinationDistance"
                ,"MapsNextDestinationDistanceLabel"
                ,"MapsNextRouteItemDistance"
                ,"AvailableLanguages"
                ,"SearchByZip"
                ,"MapsNextPercent"
                ,"MapsMaxSearchResult"
                ,"MapsNextPercent"
             };
            // These are ReservedStringDeviceName values of ApplicationReservedString elements.
            List<string> stringsToRemove = new List<string>()
            {
                "DatabaseVersion",
                "SoftwareVersion"

            };
            // These are Name values of ReservedString elements, which carry the Maps. prefix.
            List<string> appStringsToRemove = new List<string>()
            {
                "Maps.DatabaseVersion",
                "Maps.SoftwareVersion"

            };
            // Each name is removed both as an EventDeviceName element whose own EventDeviceName
            // value matches and as a ConfigurationEvent with that Name.
            List<string> eventsToRemove = new List<string>()
            {
                "Maps.BeginSearch",
                "Maps.EndSearch"
            };
            if (mapApp != null)
            {
                foreach (var listToRemove in listsToRemove)
                {
                    // FirstOrDefault with ?.Remove() deletes at most one element per name and
                    // skips absent names; for example, a second ApplicationList named "NewRoute"
                    // would stay.
                    mapApp.Descendants("ApplicationList").FirstOrDefault(x => x.GetAttributeOrElementValue("ListName") == listToRemove)?.Remove();
                }
                if (document.Descendants("ApplicationProfiles") != null)
                {
                    foreach (var deviceListName in deviceListToRemove)
                    {
                        // Each name removes only the first ListDefinition that matches, wherever
                        // it sits in the document.
                        var deviceList = document.Descendants("ListDefinition").FirstOrDefault(x => x.GetAttributeOrElementValue("ListManagerType") == deviceListName);
                        deviceList?.Remove();
                    }
                }
                foreach (var variableToRemove in variablesToRemove)
                {
                    document.Descendants("Variable").FirstOrDefault(x => x.GetAttributeOrElementValue("Name") == variableToRemove)?.Remove();
                }
                // Application variables are matched on VariableDeviceName, so most of these
                // entries lack the Maps. prefix used for Variable names.
                foreach (var appVariableToRemove in appVariablesToRemove)
                {
                    document.Descendants("ApplicationVariable").FirstOrDefault(x => x.GetAttributeOrElementValue("VariableDeviceName") == appVariableToRemove)?.Remove();
                }
                foreach (var appStringToRemove in stringsToRemove)
                {
                    document.Descendants("ApplicationReservedString").FirstOrDefault(x => x.GetAttributeOrElementValue("ReservedStringDeviceName") == appStringToRemove)?.Remove();
                }
                foreach (var stringToRemove in appStringsToRemove)
                {
                    document.Descendants("ReservedString").FirstOrDefault(x => x.GetAttributeOrElementValue("Name") == stringToRemove)?.Remove();
                }
                foreach (var appEventToRemove in eventsToRemove)
                {
                    document.Descendants("EventDeviceName").FirstOrDefault(x => x.GetAttributeOrElementValue("EventDeviceName") == appEventToRemove)?.Remove();
                    document.Descendants("ConfigurationEvent").FirstOrDefault(x => x.GetAttributeOrElementValue("Name") == appEventToRemove)?.Remove();
                }
                //remove all variables containing NNG
                XElement curVar = null;
                // Each pass restarts the Descendants query after a removal instead of removing
                // while iterating one sequence. The loop ends when no Variable Name contains
                // "NNG". Contains is case-sensitive, so a name with "nng" is kept.
                while ((curVar = document.Descendants("Variable").FirstOrDefault(x => x.GetAttributeOrElementValue("Name").Contains("NNG"))) != null)
                {
                    curVar.Remove();
                }
                //remove all configuration events containing NNG
                XElement curEvent = null;
                // The same repeat-until-absent pattern clears ConfigurationEvent elements whose
                // Name contains "NNG".
                while ((curEvent = document.Descendants("ConfigurationEvent").FirstOrDefault(x => x.GetAttributeOrElementValue("Name").Contains("NNG"))) != null)
                {
                    curEvent.Remove();
                }
                //remove all application actions containing NNG
                XElement action = null;
                // Application actions are matched on ActionName, and each match is removed until
                // none remain.
                while ((action = document.Descendants("ApplicationAction").FirstOrDefault(x => x.GetAttributeOrElementValue("ActionName").Contains("NNG"))) != null)
                {
                    action.Remove();
                }
            }
        }
    }
}
