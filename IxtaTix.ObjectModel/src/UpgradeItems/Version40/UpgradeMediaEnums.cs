/*
 * Renames tuner and audio output values in the MediaApp's ApplicationDataEntity elements, then
 * renames Zone values in the action data of every configuration event. FuriousTuner becomes
 * InternalTuner, FireballTuner becomes ICETuner, ExternalFireball becomes ExternalICE, and
 * FireballAllZones or FireballZone1 to 4 become the matching ICE names. The two passes are
 * independent, so the Zone pass runs even when no MediaApp exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version40
{
    public class UpgradeMediaEnums : UpgradeMethod
    {
        public UpgradeMediaEnums(): base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", "4.334") { }
        //Fireball to ICE
        //FuriousTuner to InternalTuner
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var mediaAppElmenet = document.Descendants("ApplicationInformation")
                                     ?.FirstOrDefault(x => x.Element("ApplicationName")?.Value == "MediaApp");
            if (mediaAppElmenet != null)
            {
                // Descendants reaches entities at any depth under MediaApp; entities of other
                // applications are not touched.
                foreach (var item in mediaAppElmenet.Descendants("ApplicationDataEntity"))
                {
                    // Comparison is exact, so Replace always swaps the whole value; a value such
                    // as FuriousTuner2 stays unchanged.
                    if (item.Element("TunerAudioDevice")?.Value != null)
                    {
                        if (item.Element("TunerAudioDevice").Value == "FuriousTuner")
                        {
                            item.Element("TunerAudioDevice").Value = item.Element("TunerAudioDevice").Value.Replace("FuriousTuner", "InternalTuner");
                        }
                        else if (item.Element("TunerAudioDevice").Value == "FireballTuner")
                        {
                            item.Element("TunerAudioDevice").Value = item.Element("TunerAudioDevice").Value.Replace("FireballTuner", "ICETuner");
                        }
                    }
                    // Only AudioOutputDevice1 is examined in each entity.
                    if (item.Element("AudioOutputDevice1")?.Value != null)
                    {
                       if (item.Element("AudioOutputDevice1").Value == "ExternalFireball")
                        {
                            item.Element("AudioOutputDevice1").Value = item.Element("AudioOutputDevice1").Value.Replace("ExternalFireball", "ExternalICE");
                        }
                    }
                }
            }

            // The Zone pass covers every Events element in the document, not only those under
            // MediaApp.
            var descendantsEvents = document.Descendants("Events");
            if (descendantsEvents != null)
            {
                foreach (var Events in descendantsEvents.Descendants("ConfigurationEvent"))
                {

                    foreach (var actions in Events.Descendants("EventActions"))
                    {
                        foreach (var item in actions.Descendants("ConfigurationEventAction"))
                        {

                            // This loop walks all ActionDataEntity elements under the whole
                            // EventActions, not under item, so each is visited once per
                            // ConfigurationEventAction in that group; after the first visit the
                            // value already holds the ICE name and no case matches again.
                            foreach (var actionData in actions.Descendants("ActionDataEntity"))
                            {
                                if (actionData.Element("Zone")?.Value != null)
                                {
                                    // Each case replaces the full value, e.g. FireballZone3
                                    // becomes ICEZone3; any other value, including ICE names,
                                    // falls through unchanged.
                                    switch (actionData.Element("Zone").Value.ToString())
                                    {
                                        case "FireballAllZones":
                                            actionData.Element("Zone").Value = actionData.Element("Zone").Value.Replace("FireballAllZones", "ICEAllZones");
                                            break;
                                        case "FireballZone1":
                                            actionData.Element("Zone").Value = actionData.Element("Zone").Value.Replace("FireballZone1", "ICEZone1");
                                            break;
                                        case "FireballZone2":
                                            actionData.Element("Zone").Value = actionData.Element("Zone").Value.Replace("FireballZone2", "ICEZone2");
                                            break;
                                        case "FireballZone3":
                                            actionData.Element("Zone").Value = actionData.Element("Zone").Value.Replace("FireballZone3", "ICEZone3");
                                            break;
                                        case "FireballZone4":
                                            actionData.Element("Zone").Value = actionData.Element("Zone").Value.Replace("FireballZone4", "ICEZone4");
                                            break;
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
    }
   }
