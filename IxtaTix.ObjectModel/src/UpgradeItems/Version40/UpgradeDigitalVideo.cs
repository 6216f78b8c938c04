/*
 * Copies the DigitalVideoApp's Play, Pause and GoToSongPosition actions, four playback variables
 * and the MediaPlayEnded event into the MediaApp application entry, creating that entry when it is
 * absent. Event and state actions that pointed at those three digital video actions are then
 * repointed to the MediaApp Guid. The MediaApp lookup must come first, since its Guid and its
 * AppActions, Variables and Events containers are the targets of every later step. Items are found
 * by their ActionName, VariableDeviceName or EventDeviceName text, while references are matched by
 * Guid.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version40
{
    public class UpgradeDigitalVideo : UpgradeMethod
    {
        public UpgradeDigitalVideo() : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", "4.0") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // FirstOrDefault with a predicate returns null when no ApplicationInformation has
            // ApplicationName MediaApp, which selects the creation branch below.
            XElement mediaAppInfoElement = document.Descendants("ApplicationInformation")?.FirstOrDefault(x => x.Element("ApplicationName")?.Value == "MediaApp");
            string mediaAppGuid;
            XElement appActionsElement, variablesElement, eventsElement;
            if (mediaAppInfoElement == null)
            {
                // A fresh Guid string becomes the new MediaApp identifier and is the value written
                // into the repointed references at the end.
                mediaAppGuid = System.Guid.NewGuid().ToString();

                appActionsElement = new XElement("AppActions");
                variablesElement = new XElement("Variables");
                eventsElement = new XElement("Events");
                mediaAppInfoElement = new XElement("ApplicationInformation",
                                                   new XElement("Guid", mediaAppGuid),
                                                   new XElement("ApplicationName", "MediaApp"),
                                                   appActionsElement,
                                                   variablesElement,
                                                   eventsElement);

                // The new entry is appended to the first Applications element; if there is none,
                // the entry stays detached, though the copies below are still added to it.
                document.Descendants("Applications")?.FirstOrDefault()?.Add(mediaAppInfoElement);
            }
            else
            {
                // An existing MediaApp entry needs Guid, AppActions, Variables and Events
                // children; a missing one makes a dereference here or at the Add calls below
                // throw.
                mediaAppGuid = mediaAppInfoElement.Element("Guid").Value;

                appActionsElement = mediaAppInfoElement.Element("AppActions");
                variablesElement = mediaAppInfoElement.Element("Variables");
                eventsElement = mediaAppInfoElement.Element("Events");
            }

            XElement digitalVideoAppInfoElement = document.Descendants("ApplicationInformation")?.FirstOrDefault(x => x.Element("ApplicationName")?.Value == "DigitalVideoApp");

            // When DigitalVideoApp is absent these are null, and Add ignores null content, so the
            // MediaApp containers are left unchanged.
            XElement digitalVideoPlayActionElement = digitalVideoAppInfoElement?.Descendants("ApplicationAction")?.FirstOrDefault(x => x.Element("ActionName")?.Value == "Play");
            XElement digitalVideoPauseActionElement = digitalVideoAppInfoElement?.Descendants("ApplicationAction")?.FirstOrDefault(x => x.Element("ActionName")?.Value == "Pause");
            XElement digitalVideoPositionActionElement = digitalVideoAppInfoElement?.Descendants("ApplicationAction")?.FirstOrDefault(x => x.Element("ActionName")?.Value == "GoToSongPosition");

            // Add clones an element that already has a parent, so the DigitalVideoApp originals
            // stay in place and MediaApp receives copies with the same Guid children.
            appActionsElement.Add(digitalVideoPlayActionElement);
            appActionsElement.Add(digitalVideoPauseActionElement);
            appActionsElement.Add(digitalVideoPositionActionElement);

            variablesElement.Add(digitalVideoAppInfoElement?.Descendants("ApplicationVariable")?.FirstOrDefault(x => x.Element("VariableDeviceName")?.Value == "currentSongElapsed"));
            variablesElement.Add(digitalVideoAppInfoElement?.Descendants("ApplicationVariable")?.FirstOrDefault(x => x.Element("VariableDeviceName")?.Value == "currentSongDuration"));
            variablesElement.Add(digitalVideoAppInfoElement?.Descendants("ApplicationVariable")?.FirstOrDefault(x => x.Element("VariableDeviceName")?.Value == "currentSongPercent"));
            variablesElement.Add(digitalVideoAppInfoElement?.Descendants("ApplicationVariable")?.FirstOrDefault(x => x.Element("VariableDeviceName")?.Value == "playbackStatus"));
            eventsElement.Add(digitalVideoAppInfoElement?.Descendants("ApplicationEvent")?.FirstOrDefault(x => x.Element("EventDeviceName")?.Value == "MediaPlayEnded"));

            // These Guids identify targets: a record matches when its ActionApplication equals the
            // digital video app Guid and its ActionName holds one of the three action Guids.
            string digitalVideoAppGuid = digitalVideoAppInfoElement?.Element("Guid")?.Value;
            string digitalVideoPlayActionGuid = digitalVideoPlayActionElement?.Element("Guid")?.Value;
            string digitalVideoPauseActionGuid = digitalVideoPauseActionElement?.Element("Guid")?.Value;
            string digitalVideoPositionActionGuid = digitalVideoPositionActionElement?.Element("Guid")?.Value;

            // If DigitalVideoApp is missing, all four Guids are null, so only a record lacking
            // both ActionApplication and ActionName matches, and the null check in the loop then
            // skips it.
            var configurationEventActionList = document.Descendants("ConfigurationEventAction")
                                                       ?.Where(x =>   x.Element("ActionApplication")?.Value == digitalVideoAppGuid &&
                                                                      (x.Element("ActionName")?.Value == digitalVideoPlayActionGuid ||
                                                                      x.Element("ActionName")?.Value == digitalVideoPauseActionGuid ||
                                                                      x.Element("ActionName")?.Value == digitalVideoPositionActionGuid));
            // Only ActionApplication changes; ActionName keeps the old action Guid, which still
            // matches the copied actions under MediaApp.
            foreach (var configurationEventAction in configurationEventActionList)
            {
                var ActionApplicationEl = configurationEventAction.Element("ActionApplication");
                if (ActionApplicationEl != null)
                    ActionApplicationEl.Value = mediaAppGuid;
            }

            // StateAction records get the same rewrite as configuration event actions.
            var digitalVideoStateActionList = document.Descendants("StateAction")
                                                      ?.Where(x =>   x.Element("ActionApplication")?.Value == digitalVideoAppGuid &&
                                                                     (x.Element("ActionName")?.Value == digitalVideoPlayActionGuid ||
                                                                     x.Element("ActionName")?.Value == digitalVideoPauseActionGuid ||
                                                                     x.Element("ActionName")?.Value == digitalVideoPositionActionGuid));
            foreach (var stateAction in digitalVideoStateActionList)
            {
                var ActionApplicationEl = stateAction.Element("ActionApplication");
                if(ActionApplicationEl != null)
                    ActionApplicationEl.Value = mediaAppGuid;
            }
        }
    }

}
