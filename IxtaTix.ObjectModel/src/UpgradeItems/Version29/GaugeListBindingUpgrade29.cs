/*
 * Rewrites list bindings in the gauge app XML using data that earlier upgrades in the same pass
 * stored in the context, and does nothing without "MediaAppRemovedColumns". It builds a
 * MasterAudioType list definition from the current configuration's ListBinding entities and adds
 * it to the programming lists. It also repoints "MasterAudioTranslation" values from column names
 * to that list's column GUIDs. Then each ListName element is checked in turn: ZoneStatus becomes
 * ZoneAudio, RadioStatus becomes MasterAudio with a translated column, and MediaSources bindings
 * lose a removed column.
 */
using IxtaTix.Core;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Upgrade method to move media list bindings to the master audio and zone audio lists
    /// </summary>
    public class GaugeListBindingUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GaugeListBindingUpgrade29()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2819998)
        {
        }

        /// <summary>
        /// Method to perform the updgrade
        /// </summary>
        /// <param name="document">XDocument of the configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Dictionary<string, string> removedMediaColumns = null;

            object upgradeData;
            // Without this key the method returns before anything else runs, even if
            // "MasterAudioTranslation" is present. If the value is not a Dictionary<string,
            // string>, the 'as' cast yields null and only the MediaSources step is skipped.
            if (context.TryGetValue("MediaAppRemovedColumns", out upgradeData))
            {
                removedMediaColumns = upgradeData as Dictionary<string, string>;
            }
            else {
                return;  // nothing we can do
            }

            Dictionary<string, string> masterAudioTranslation = null;
            // This map stays optional; when it is absent the list is still added, but RadioStatus
            // bindings are left unchanged.
            if (context.TryGetValue("MasterAudioTranslation", out upgradeData))
            {
                masterAudioTranslation = upgradeData as Dictionary<string, string>;
            }

            IxtaTix.ObjectModel.Programming.Structures.ListDefinition masterAudioListDefinition = new Programming.Structures.ListDefinition()
            {
                ListManagerType = ListManagerType.MasterAudioType,
                Name = "MasterAudioType",
                GroupName = "Media Application"
            };

            var masterAudios = ConfigurationService.CurrentConfiguration.GatherEntities<IxtaTix.ObjectModel.Framework.ListBinding>(false, true);
            // The column definitions come from the gathered entities, and the translation loop
            // below matches its values against these column names.
            masterAudioListDefinition.UpdateRowDefinitions(SerializerFormats.ConfigToolFormat, masterAudios); 

            // use master audio type id
            if (masterAudioTranslation != null)
            {
                // Each value is rewritten in place, from a column name to the GUID of that column.
                // For example, an entry {"K": "A"} and a column named "A" with GUID G becomes
                // {"K": G}. A RadioStatus binding whose ListColumn is "K" then turns into
                // MasterAudio with ListColumn G.
                foreach (var column in masterAudioListDefinition.ColumnDefinitions)
                {
                    foreach(var avt in masterAudioTranslation)
                    {
                        if (avt.Value == column.Name)
                        {
                            masterAudioTranslation[avt.Key] = column.GuidAsString;
                            // The break leaves the enumeration right after the dictionary was
                            // written to, so each column updates at most one entry.
                            break;
                        }
                    }
                }
            }

            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.Add(masterAudioListDefinition);

            // replace ZoneStatus with ZoneAudio and remove columns not present
            foreach (XElement element in document.Descendants("ListName"))
            {
                // These checks run one after another on the same element, so a ZoneStatus entry
                // renamed here matches none of the later checks.
                if (element.Value == "ZoneStatus")
                {
                    element.Value = "ZoneAudio";
                     
                }

                if (element.Value == "RadioStatus" && masterAudioTranslation != null)
                {
                    string translatedValued = string.Empty;
                    // A ListColumn sibling is expected next to each RadioStatus ListName. A
                    // binding whose column has no translation keeps RadioStatus.
                    if (masterAudioTranslation.TryGetValue(element.Parent.Element("ListColumn").Value, out translatedValued))
                    {
                        element.Value = "MasterAudio";
                        element.Parent.Element("ListColumn").Value = translatedValued;
                    }
                }

                if (element.Value == "MediaSources" && removedMediaColumns != null)
                {
                    string value = string.Empty;
                    // Only the presence of the key matters; the looked-up value is not used, and
                    // the column is emptied rather than removed.
                    if (removedMediaColumns.TryGetValue(element.Parent.Element("ListColumn").Value, out value))
                    {
                        element.Parent.Element("ListColumn").Value = string.Empty;
                    }
                }
            }

        }
    }
}
