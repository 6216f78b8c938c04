/*
 * Upgrades an XML configuration document so that its media application data fits a newer layout,
 * but only when an ApplicationInformation named MediaApp exists. UpgradeData first lets
 * UpgradeMediaSources add a SourceType to every MediaSource and add audio device settings to
 * MediaAppData. That pass also fills a map from each source's Guid to its numeric source type,
 * which UpgradeSelectSourceActions then uses to rewrite SelectMediaSource action data, so the two
 * calls must stay in that order. In between, ZoneStatus lists, list types, action data and script
 * references become ZoneAudio, and source columns are renamed to IsConnected and MixerLevel. Two
 * maps from column Guid to a new name are handed on through the shared context dictionary under
 * "MediaAppRemovedColumns" and "MasterAudioTranslation".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// An upgrade step that edits the passed XDocument in place and publishes two lookup maps
    /// through the context dictionary.
    /// </summary>
    public class MediaAppMediaSourceUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Every instance passes the base class the same relative XML path and the same fixed
        /// number.
        /// </summary>
        public MediaAppMediaSourceUpgrade29()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2819998)
        {
        }

        /// <summary>
        /// Runs the whole upgrade in a fixed order: source types, column and list renames, action
        /// rewrites, then the master audio map. Context.Add throws ArgumentException if either key
        /// is already present, so a single context can only go through this step once.
        /// </summary>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            {
                //This begins the clean up of media app.
                XElement mediaApp =
                    (from x in document.Descendants("ApplicationInformation")
                     where x.Element("ApplicationName").Value == "MediaApp"
                     select x).FirstOrDefault();

                // Without MediaApp nothing in the document is touched and neither context key is
                // added, so later consumers must allow for the keys being absent.
                if (mediaApp == null)
                {
                    return;
                }

                // Filled by UpgradeMediaSources. For example, a FuriousRadio source with
                // PluginSource "2" becomes RadioFM, and its Guid maps to
                // ((Int32)MediaSourceType.RadioFM).ToString().
                Dictionary<String, String> guidToSourceType = new Dictionary<String, String>();

                UpgradeMediaSources(document, guidToSourceType);

                Dictionary<String, String> guidToRemovedColumn = new Dictionary<String, String>();

                // The dictionary is registered before it is filled. It is a reference, so the
                // entries added below are visible through the context.
                context.Add("MediaAppRemovedColumns", guidToRemovedColumn);

                // The query is lazy: Count() walks every ListDefinition, and First() walks them
                // again up to the first match. Only that first MediaSources list is scanned.
                IEnumerable<XElement> mediaState = from x in document.Descendants("ListDefinition") where x.Element("ListManagerType").Value == "MediaSources" select x;

                if (mediaState != null && mediaState.Count() > 0)
                {
                    // Covers every column in the list, including nested ones. Two matching columns
                    // that share a Guid would make Add throw.
                    foreach (XElement column in mediaState.First().Descendants("ListDefinitionColumn"))
                    {
                        if (column.Element("Name").Value == "InternalSourceChannel")
                        {
                            guidToRemovedColumn.Add(column.Element("Guid").Value, "InternalSouceChannel");
                        }
                        if (column.Element("Name").Value == "PluginSource")
                        {
                            guidToRemovedColumn.Add(column.Element("Guid").Value, "PluginSource");
                        }
                        if (column.Element("Name").Value == "PluginType")
                        {
                            guidToRemovedColumn.Add(column.Element("Guid").Value, "PluginType");
                        }
                    }
                }

                // This rename covers the whole document, not just MediaApp's part, and it matches
                // the IsConnected element name that UpgradeMediaSources gives each source. Every
                // ListDefinitionColumn needs a Name child.
                foreach (XElement listColumn in document.Descendants("ListDefinitionColumn").Where(x => x.Element("Name").Value == "IsDeviceConnected"))
                {
                    listColumn.Element("Name").Value = "IsConnected";
                }

                // Like the rename above, this matches the MixerLevel element name that
                // UpgradeMediaSources gives each source.
                foreach (XElement listColumn in document.Descendants("ListDefinitionColumn").Where(x => x.Element("Name").Value == "InternalSourceLevel"))
                {
                    listColumn.Element("Name").Value = "MixerLevel";
                }

                // Changes each ZoneStatus list into a ZoneAudio list. Its name is changed by
                // substring, so a list named "MainZoneStatus" becomes "MainZoneAudio".
                foreach (XElement zoneDefinition in document.Descendants("ListDefinition").Where(x => x.Element("ListManagerType").Value == "ZoneStatus"))
                {
                    zoneDefinition.Element("ListManagerType").Value = "ZoneAudio";
                    zoneDefinition.Element("Name").Value = zoneDefinition.Element("Name").Value.Replace("ZoneStatus", "ZoneAudio");
                    // Only columns inside these zone lists go from ZoneIndex to Zone. This matches
                    // the element rename that UpgradeSetZoneAudioActions applies to SetZoneAudio
                    // action data.
                    foreach (XElement listColumn in zoneDefinition.Descendants("ListDefinitionColumn").Where(x => x.Element("Name").Value == "ZoneIndex"))
                    {
                        listColumn.Element("Name").Value = "Zone";
                    }
                }

                // Matches only ActionData whose entire text is "ZoneStatus". Text that merely
                // contains it is left alone.
                foreach (XElement actionData in document.Descendants("ActionData").Where(x => x.Value == "ZoneStatus"))
                {
                    actionData.Value = "ZoneAudio";
                }

                // In script text the type reference is replaced wherever it appears, and the rest
                // of the script is kept as it was.
                foreach (XElement scriptText in document.Descendants("ScriptText").Where(x => x.Value.Contains("ListDataType.ZoneStatusType")))
                {
                    scriptText.Value = scriptText.Value.Replace("ListDataType.ZoneStatusType", "ListDataType.ZoneAudioType");
                }

                // Unlike the ListDefinition pass, this pass is limited to lists under the MediaApp
                // element.
                foreach (XElement zoneDefinition in mediaApp.Descendants("ApplicationList").Where(x => x.Element("ListType").Value == "ZoneStatus"))
                {
                    zoneDefinition.Element("ListType").Value = "ZoneAudio";
                    zoneDefinition.Element("ListName").Value = zoneDefinition.Element("ListName").Value.Replace("ZoneStatus", "ZoneAudio");
                }

                // Searches the whole document and renames only the first action with this name.
                XElement selectSourceAction = (from x in document.Descendants("ApplicationAction") where x.Element("ActionName").Value == "UpdateInternalSourceLevels" select x).FirstOrDefault();

                if (selectSourceAction != null)
                    selectSourceAction.Element("ActionName").Value = "UpdateMixerLevels";

                // These helpers find their actions by the MediaApp Guid and the action's Guid, so
                // the name changes above do not affect which actions they find. The first helper
                // relies on the map filled earlier.
                UpgradeSelectSourceActions(document, mediaApp, guidToSourceType);
                UpgradeEnableMuteActions(document, mediaApp);
                UpgradeDisableMuteActions(document, mediaApp);
                UpgradeSetZoneAudioActions(document, mediaApp);

                // Registered in the context before it is filled, in the same way as the
                // removed-columns map.
                Dictionary<String, String> guidToMasterChannel = new Dictionary<String, String>();

                context.Add("MasterAudioTranslation", guidToMasterChannel);

                IEnumerable<XElement> radioState = (from x in document.Descendants("ListDefinition") where x.Element("ListManagerType").Value == "RadioStatus" select x);
                if (radioState != null && radioState.Count() > 0)
                {
                    // Only the first RadioStatus list is read. Master column names lose their
                    // "Master" prefix, so MasterEQBand3 maps to "EQBand3", and EQMode keeps its
                    // name.
                    foreach (XElement column in radioState.First().Descendants("ListDefinitionColumn"))
                    {
                        if (column.Element("Name").Value == "MasterVolume")
                        {
                            guidToMasterChannel.Add(column.Element("Guid").Value, "Volume");
                        }
                        if (column.Element("Name").Value == "MasterBalance")
                        {
                            guidToMasterChannel.Add(column.Element("Guid").Value, "Balance");
                        }
                        if (column.Element("Name").Value == "EQMode")
                        {
                            guidToMasterChannel.Add(column.Element("Guid").Value, "EQMode");
                        }
                        if (column.Element("Name").Value == "MasterEQBand0")
                        {
                            guidToMasterChannel.Add(column.Element("Guid").Value, "EQBand0");
                        }
                        if (column.Element("Name").Value == "MasterEQBand1")
                        {
                            guidToMasterChannel.Add(column.Element("Guid").Value, "EQBand1");
                        }
                        if (column.Element("Name").Value == "MasterEQBand2")
                        {
                            guidToMasterChannel.Add(column.Element("Guid").Value, "EQBand2");
                        }
                        if (column.Element("Name").Value == "MasterEQBand3")
                        {
                            guidToMasterChannel.Add(column.Element("Guid").Value, "EQBand3");
                        }
                        if (column.Element("Name").Value == "MasterEQBand4")
                        {
                            guidToMasterChannel.Add(column.Element("Guid").Value, "EQBand4");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each MediaSource, derives a MediaSourceType from PluginType and PluginSource, stores
        /// it, records it in guidToSourceType, and renames two child elements. It then writes
        /// device settings, built up over all sources, into the MediaAppData entity.
        /// </summary>
        private static void UpgradeMediaSources(XDocument document, Dictionary<String, String> guidToSourceType)
        {
            // These start at None and are only ever raised inside the loop, never reset, so a
            // single qualifying source anywhere is enough to set each one.
            BluetoothAudioDevice bluetoothAudioDevice = BluetoothAudioDevice.None;
            TunerAudioDevice tunerAudioDevice = TunerAudioDevice.None;
            MediaPlayerAudioDevice mediaPlayerAudioDevice = MediaPlayerAudioDevice.None;

            foreach (XElement mediaSource in document.Descendants("MediaSource"))
            {
                // PluginType must match exactly. A source with any other plugin type, or with a
                // code missing from its table, keeps MediaSourceType.None.
                Boolean hasTuner = mediaSource.Element("PluginType").Value == "FuriousRadio";
                Boolean hasiPod = mediaSource.Element("PluginType").Value == "FireballRadioV1";
                Boolean hasMedia = mediaSource.Element("PluginType").Value == "UsbMedia";

                MediaSourceType sourceType = MediaSourceType.None;

                // Tuner and the other radio plugin share one numeric PluginSource code table, in
                // FireballSource order (4 Bluetooth, 6 USB audio, which the iPod radio plugin
                // carries). The media plugin uses its own table.
                if (hasTuner || hasiPod)
                {
                    // Code "0" maps to None, and so does any code above "8" or any non-numeric
                    // text, because none of the branches match.
                    if (mediaSource.Element("PluginSource").Value == "0")
                    {
                        sourceType = MediaSourceType.None;
                    }
                    else if (mediaSource.Element("PluginSource").Value == "1")
                    {
                        sourceType = MediaSourceType.RadioAM;
                    }
                    else if (mediaSource.Element("PluginSource").Value == "2")
                    {
                        sourceType = MediaSourceType.RadioFM;
                    }
                    else if (mediaSource.Element("PluginSource").Value == "3")
                    {
                        sourceType = MediaSourceType.RadioWeather;
                    }
                    else if (mediaSource.Element("PluginSource").Value == "4")
                    {
                        sourceType = MediaSourceType.BluetoothInput1;
                    }
                    else if (mediaSource.Element("PluginSource").Value == "5")
                    {
                        sourceType = MediaSourceType.AuxInput1;
                    }
                    else if (mediaSource.Element("PluginSource").Value == "6")
                    {
                        sourceType = MediaSourceType.MediaPlayeriPod;
                    }
                    else if (mediaSource.Element("PluginSource").Value == "7")
                    {
                        sourceType = MediaSourceType.AuxInput2;
                    }
                    else if (mediaSource.Element("PluginSource").Value == "8")
                    {
                        sourceType = MediaSourceType.AuxInput3;
                    }
                }
                else if (hasMedia)
                {
                    // Media plugin sources use their own codes: "0" is USB and "1" is a mobile
                    // device.
                    if (mediaSource.Element("PluginSource").Value == "0")
                    {
                        sourceType = MediaSourceType.MediaPlayerUSB1;
                    }
                    else if (mediaSource.Element("PluginSource").Value == "1")
                    {
                        sourceType = MediaSourceType.MediaPlayerMobileDevice1;
                    }
                }

                // The element holds the enum name, while the Guid map holds its integer as text.
                // Running this twice on the same document would add a second SourceType element.
                mediaSource.Add(new XElement("SourceType", sourceType.ToString()));

                // Each MediaSource needs a unique Guid, since Add throws on a duplicate key.
                guidToSourceType.Add(mediaSource.Element("Guid").Value, ((Int32)sourceType).ToString());

                //rename old internal source level to mixlevel as that's what it is now.
                if (mediaSource.Element("InternalSourceLevel") != null)
                {
                    // Changing Name keeps the element's value and position, so the old level
                    // carries over unchanged as MixerLevel.
                    mediaSource.Element("InternalSourceLevel").Name = "MixerLevel";
                }

                //rename IsDeviceConnected
                if (mediaSource.Element("IsDeviceConnected") != null)
                {
                    mediaSource.Element("IsDeviceConnected").Name = "IsConnected";
                }


                // Any FuriousRadio source sets the internal tuner, whatever its PluginSource code.
                if (hasTuner)
                {
                    tunerAudioDevice = TunerAudioDevice.InternalTuner;
                }

                // A radio plugin's Bluetooth source is the single Bluetooth input of the plain
                // (Simple) device.
                if (sourceType == MediaSourceType.BluetoothInput1)
                {
                    bluetoothAudioDevice = BluetoothAudioDevice.Simple;
                }

                // Any UsbMedia source sets the internal media player, even when its code maps to
                // None.
                if (hasMedia)
                {
                    mediaPlayerAudioDevice = MediaPlayerAudioDevice.Internal;
                }
            }

            // The type attribute is checked for null first, so entities without one are skipped
            // safely.
            XElement mediaAppData = document.Descendants("ApplicationDataEntity").FirstOrDefault(x => x.Attribute("type") != null && x.Attribute("type").Value == "MediaAppData");

            // If there is no MediaAppData entity, the device results are discarded, but the
            // SourceType elements and the Guid map from the loop remain.
            if (mediaAppData != null)
            {
                mediaAppData.Add(new XElement("BluetoothAudioDevice", bluetoothAudioDevice.ToString()));
                mediaAppData.Add(new XElement("TunerAudioDevice", tunerAudioDevice.ToString()));
                mediaAppData.Add(new XElement("MediaPlayerAudioDevice", mediaPlayerAudioDevice.ToString()));

                AudioOutputDevice audioOutputDevice1 = AudioOutputDevice.None;

                // Output 1 becomes InternalThreeZone if an internal tuner or media player was
                // found. A document with only a radio Bluetooth source keeps None here.
                if (mediaPlayerAudioDevice == MediaPlayerAudioDevice.Internal || tunerAudioDevice == TunerAudioDevice.InternalTuner)
                {
                    audioOutputDevice1 = AudioOutputDevice.InternalThreeZone;
                }

                mediaAppData.Add(new XElement("AudioOutputDevice1", audioOutputDevice1.ToString()));
                // Outputs 2 and 3 are always written as None.
                mediaAppData.Add(new XElement("AudioOutputDevice2", AudioOutputDevice.None.ToString()));
                mediaAppData.Add(new XElement("AudioOutputDevice3", AudioOutputDevice.None.ToString()));
            }
        }

        /// <summary>
        /// Within MediaApp, finds the SelectMediaSource action and rewrites the ActionData of
        /// matching state and configuration-event actions, replacing a MediaSource Guid with its
        /// numeric source type.
        /// </summary>
        private static void UpgradeSelectSourceActions(XDocument document, XElement mediaApp, Dictionary<String, String> guidToSourceType)
        {

            XElement selectSourceAction = (from x in mediaApp.Descendants("ApplicationAction") where x.Element("ActionName").Value == "SelectMediaSource" select x).FirstOrDefault();

            if (selectSourceAction != null)
            {
                // Matches on both keys: ActionApplication must equal MediaApp's Guid, and
                // ActionName must equal the action's Guid rather than its name.
                foreach (XElement actionData in document.Descendants("StateAction")
                    .Where(x => x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value && x.Element("ActionName").Value == selectSourceAction.Element("Guid").Value))
                {
                    // Data that is not a known source Guid, including data already upgraded to a
                    // number, is left as it is.
                    if (guidToSourceType.ContainsKey(actionData.Element("ActionData").Value))
                        actionData.Element("ActionData").Value = guidToSourceType[actionData.Element("ActionData").Value];
                }

                foreach (XElement actionData in document.Descendants("ConfigurationEventAction")
                    .Where(x => x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value && x.Element("ActionName").Value == selectSourceAction.Element("Guid").Value))
                {
                    if (guidToSourceType.ContainsKey(actionData.Element("ActionData").Value))
                        actionData.Element("ActionData").Value = guidToSourceType[actionData.Element("ActionData").Value];
                }
            }
        }

        /// <summary>
        /// Finds EnableMute within MediaApp and visits every state and configuration-event action
        /// that points at it through the app and action Guids.
        /// </summary>
        private static void UpgradeEnableMuteActions(XDocument document, XElement mediaApp)
        {
            XElement enableMuteAction = (from x in mediaApp.Descendants("ApplicationAction") where x.Element("ActionName").Value == "EnableMute" select x).FirstOrDefault();

            if (enableMuteAction != null)
            {
                foreach (XElement actionData in document.Descendants("StateAction")
                    .Where(x => x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value && x.Element("ActionName").Value == enableMuteAction.Element("Guid").Value))
                {
                    if (actionData.Element("ActionData").Value == "0")
                        actionData.Element("ActionData").Value = "0";
                }

                foreach (XElement actionData in document.Descendants("ConfigurationEventAction")
                    .Where(x => x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value && x.Element("ActionName").Value == enableMuteAction.Element("Guid").Value))
                {
                    if (actionData.Element("ActionData").Value == "0")
                        actionData.Element("ActionData").Value = "0";
                }
            }
        }

        /// <summary>
        /// Uses the same Guid matching as the EnableMute pass, this time for DisableMute.
        /// </summary>
        private static void UpgradeDisableMuteActions(XDocument document, XElement mediaApp)
        {
            XElement disableMuteAction = (from x in mediaApp.Descendants("ApplicationAction") where x.Element("ActionName").Value == "DisableMute" select x).FirstOrDefault();

            if (disableMuteAction != null)
            {
                foreach (XElement actionData in document.Descendants("StateAction")
                    .Where(x => x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value && x.Element("ActionName").Value == disableMuteAction.Element("Guid").Value))
                {
                    if (actionData.Element("ActionData").Value == "0")
                        actionData.Element("ActionData").Value = "0";
                }

                foreach (XElement actionData in document.Descendants("ConfigurationEventAction")
                    .Where(x => x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value && x.Element("ActionName").Value == disableMuteAction.Element("Guid").Value))
                {
                    if (actionData.Element("ActionData").Value == "0")
                        actionData.Element("ActionData").Value = "0";
                }
            }
        }

        /// <summary>
        /// Renames the ZoneIndex child to Zone inside each SetZoneAudio action's ActionDataEntity,
        /// so that it matches the renamed ZoneAudio list column.
        /// </summary>
        private static void UpgradeSetZoneAudioActions(XDocument document, XElement mediaApp)
        {
            XElement setZoneAudioAction = (from x in mediaApp.Descendants("ApplicationAction") where x.Element("ActionName").Value == "SetZoneAudio" select x).FirstOrDefault();

            if (setZoneAudioAction != null)
            {
                foreach (XElement actionDataContainer in document.Descendants("StateAction")
                    .Where(x => x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value && x.Element("ActionName").Value == setZoneAudioAction.Element("Guid").Value))
                {
                    // Actions with no ActionDataEntity are skipped. Any entity that is present
                    // must contain ZoneIndex, otherwise setting Name on the null result throws.
                    XElement actionDataEntity = actionDataContainer.Element("ActionDataEntity");

                    if (actionDataEntity != null)
                    {
                        actionDataEntity.Element("ZoneIndex").Name = "Zone";

                        if (actionDataEntity.Element("Zone").Value == "0")
                        {
                            actionDataEntity.Element("Zone").Value = "0";
                        }
                    }
                }

                foreach (XElement actionDataContainer in document.Descendants("ConfigurationEventAction")
                    .Where(x => x.Element("ActionApplication").Value == mediaApp.Element("Guid").Value && x.Element("ActionName").Value == setZoneAudioAction.Element("Guid").Value))
                {
                    // Configuration-event actions follow the same rule: no entity means skip, and
                    // an entity without ZoneIndex makes the rename throw.
                    XElement actionDataEntity = actionDataContainer.Element("ActionDataEntity");

                    if (actionDataEntity != null)
                    {
                        actionDataEntity.Element("ZoneIndex").Name = "Zone";

                        if (actionDataEntity.Element("Zone").Value == "0")
                        {
                            actionDataEntity.Element("Zone").Value = "0";
                        }
                    }
                }
            }
        }

    }
}
