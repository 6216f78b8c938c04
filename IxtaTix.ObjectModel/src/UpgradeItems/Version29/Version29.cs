using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp;
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Records the column GIDs of the MediaApp radio status and media sources lists for a later upgrade
    /// </summary>
    public class MediaAppRadioStatusProgrammingUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public MediaAppRadioStatusProgrammingUpgrade29()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2910010)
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
            // Without MediaApp data, no column GIDs are added to the context.
            if (mediaApp is null)
                return;

            // FIRST - handle case of RadioStatus member data type
            IEnumerable<XElement> nextElement = document.Descendants("ListDefinition").Where(x => x.Element("Name").Value == "RadioStatusType");
            // Where never returns null, so this block always runs. When no list matches, the
            // FirstOrDefault calls below return null and nothing is added.
            if (nextElement != null)
            {
                //  For RadioStatusType list, we need to grab the GIDs of ListDefinitionColumn 
                //	GIDs for:
                //		CommunicationStatus
                //		Source
                //	and add it to the context.  This would be used in Version30 upgrade 
                //	which will check against current (v3.0) definition list.
                XElement commStatus = nextElement.Descendants("ListDefinitionColumn").FirstOrDefault(x => x.Element("Name").Value == "CommunicationStatus");
                if (commStatus != null)
                {
                    // Dictionary.Add throws if the key already exists, so this step can run only
                    // once per context. The keys end with the step number to keep them apart from
                    // other steps.
                    context.Add("commStatusColumnGuid_2910010", commStatus.Element("Guid").Value);
                }

                // If the Source column is missing, its key is not added. A later reader has to use
                // TryGetValue.
                XElement source = nextElement.Descendants("ListDefinitionColumn").FirstOrDefault(x => x.Element("Name").Value == "Source");
                if (source != null)
                {
                    context.Add("sourceColumnGuid_2910010", source.Element("Guid").Value);
                }
            }

            // SECOND - handle case of MediaSources list
            nextElement = document.Descendants("ListDefinition").Where(x => x.Element("Name").Value == "MediaSourcesType");
            // This lookup is independent of the RadioStatusType list, so one list's keys can be
            // present without the other's.
            if (nextElement != null)
            {
                //  For MediaSourcesType list, we need to grab the GIDs of ListDefinitionColumn 
                //	GIDs for:
                //		IsConnected
                //		SourceType
                //	and add it to the context.  This would be used in Version30 upgrade 
                //	which will check against current (v3.0) definition list.
                XElement isConnected = nextElement.Descendants("ListDefinitionColumn").FirstOrDefault(x => x.Element("Name").Value == "IsConnected");
                if (isConnected != null)
                {
                    // This throws on a duplicate key, as above.
                    context.Add("isConnectedColumnGuid_2910010", isConnected.Element("Guid").Value);
                }

                XElement sourceType = nextElement.Descendants("ListDefinitionColumn").FirstOrDefault(x => x.Element("Name").Value == "SourceType");
                if (sourceType != null)
                {
                    // This throws on a duplicate key, as above.
                    context.Add("sourceTypeColumnGuid_2910010", sourceType.Element("Guid").Value);
                }
            }
        }
    }

    /// <summary>
    /// Fixes the Ignition System Variable Name
    /// </summary>
    public class FixSystemVariableNameProgrammingUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public FixSystemVariableNameProgrammingUpgrade29()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2910010)
        {
        }

        /// <summary>
        /// Perform the data upgrade step to the provided xml document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            // NOTE: The 'Sytem' misspelling has been required to fix
            // Changed applications to use the System.IgnitionStatus variable
            // The upgraded will only fix this in the programming configuration
            XElement variable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "Sytem.IgnitionStatus");
            // Only the first variable with the misspelled name is renamed. Any further duplicates
            // keep the old name.
            if (variable != null)
            {
                variable.Element("Name").Value = "System.IgnitionStatus";
            }
        }
    }

    /// <summary>
    /// Converts MediaApp balance and EQ values to int percentage (-100 to +100) range
    /// </summary>
    public class MediaAppBalanceEQRangeProgrammingUpgrade29 : UpgradeMethod
    {
        //converts Master Balance -15 to 15 to -100 to 100
        //converts Master EQ -12 to 12 to -100 to 100
        //converts Zone Balance -15 to 15 to -100 to 100
        //converts Zone EQ -12 to 12 to -100 to 100

        /// <summary>
        /// initializes a new instance of the class
        /// </summary>
        public MediaAppBalanceEQRangeProgrammingUpgrade29()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2910036)
        {
        }

        /// <summary>
        /// Perform the data upgrade step to the provided xml document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="context"></param>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            //Only perform if actions exist
            if (document.Descendants("ActionDataEntity").FirstOrDefault(x => x.HasElements) != null)
            {
                //Update Source Conversions
                foreach (XElement sourceAction in document.Descendants("ActionDataEntity").Where(x => x.Attribute("type") != null && x.Attribute("type").Value == "MediaAppMasterAudioObject"))
                {
                    //Need to Convert ToneControl EQMode to FiveEQBands
                    if (sourceAction.Element("EQMode").Value == "ToneControl")
                    {
                        // ToneControl mode maps to FiveEQBands, and any other EQMode value is
                        // kept.
                        sourceAction.Element("EQMode").Value = "FiveEQBands";
                    }

                    //Need to Convert Balance to new -100 to 100 range, IV src had a balance of [-15, 15]
                    double balance;
                    // Balance values that do not parse are left untouched.
                    if (Double.TryParse(sourceAction.Element("Balance").Value, out balance))
                    {
                        // The cast truncates toward zero. For example, 7.5 gives 50, 7 gives 46
                        // (from 46.67), -7 gives -46, and 15 gives 100.
                        sourceAction.Element("Balance").Value = ((int)(balance * 100 / 15)).ToString();
                    }

                    // For EQ Band conversion of 2x3 object below, all bands are range [-12, 12]
                    double eqBand; // all master audio EQ bands before conversion have a value of [-12, 12]
                    if (Double.TryParse(sourceAction.Element("EQBand0").Value, out eqBand))
                    {
                        // This scales [-12, 12] to [-100, 100]. For example, 6 gives 50, 5 gives
                        // 41 (from 41.67), and 12 gives 100.
                        sourceAction.Element("EQBand0").Value = ((int)(eqBand * 100 / 12)).ToString();
                    }
                    if (Double.TryParse(sourceAction.Element("EQBand1").Value, out eqBand))
                    {
                        sourceAction.Element("EQBand1").Value = ((int)(eqBand * 100 / 12)).ToString();
                    }
                    if (Double.TryParse(sourceAction.Element("EQBand2").Value, out eqBand))
                    {
                        sourceAction.Element("EQBand2").Value = ((int)(eqBand * 100 / 12)).ToString();
                    }
                    if (Double.TryParse(sourceAction.Element("EQBand3").Value, out eqBand))
                    {
                        sourceAction.Element("EQBand3").Value = ((int)(eqBand * 100 / 12)).ToString();
                    }
                    if (Double.TryParse(sourceAction.Element("EQBand4").Value, out eqBand))
                    {
                        sourceAction.Element("EQBand4").Value = ((int)(eqBand * 100 / 12)).ToString();
                    }
                }

                //Update Zone Conversions
                foreach (XElement zoneAction in document.Descendants("ActionDataEntity").Where(x => x.Attribute("type") != null && x.Attribute("type").Value == "MediaAppZoneAudioObject"))
                {
                    //Need to Convert Balance to new -100 to 100 range, IV zonelance is [-15, 15]
                    double balanceOffset;
                    if (Double.TryParse(zoneAction.Element("BalanceOffset").Value, out balanceOffset))
                    {
                        // 200/30 is the same scale as 100/15. For example, 15 gives 100 and 4
                        // gives 26 (from 26.67, truncated).
                        zoneAction.Element("BalanceOffset").Value = ((int)(balanceOffset * 200 / 30)).ToString();
                    }

                    // For EQ Band conversion of 2x3 object below, all bands are range [-12, 12]
                    double eqBandOffset; // zone audio EQ bands before conversion have a value of [-12, 12]
                    if (Double.TryParse(zoneAction.Element("EQBand0Offset").Value, out eqBandOffset))
                    {
                        // 200/24 equals 100/12. For example, -12 gives -100 and 3 gives 25.
                        zoneAction.Element("EQBand0Offset").Value = ((int)(eqBandOffset * 200 / 24)).ToString();
                    }
                    if (Double.TryParse(zoneAction.Element("EQBand1Offset").Value, out eqBandOffset))
                    {
                        zoneAction.Element("EQBand1Offset").Value = ((int)(eqBandOffset * 200 / 24)).ToString();
                    }
                    if (Double.TryParse(zoneAction.Element("EQBand2Offset").Value, out eqBandOffset))
                    {
                        zoneAction.Element("EQBand2Offset").Value = ((int)(eqBandOffset * 200 / 24)).ToString();
                    }
                    if (Double.TryParse(zoneAction.Element("EQBand3Offset").Value, out eqBandOffset))
                    {
                        zoneAction.Element("EQBand3Offset").Value = ((int)(eqBandOffset * 200 / 24)).ToString();
                    }
                    if (Double.TryParse(zoneAction.Element("EQBand4Offset").Value, out eqBandOffset))
                    {
                        zoneAction.Element("EQBand4Offset").Value = ((int)(eqBandOffset * 200 / 24)).ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Changes Subwoofer InternalZone Ch. 3 naming to InternalSubwoofer Zone
    /// </summary>
    public class MediaAppSubwooferProgrammingUpgrade29 : UpgradeMethod
    {
        //converts InternalZone Ch. 3 to InternalSubwoofer
        //The CrossOver setting, where present, is moved into EQBand0Offset
        public MediaAppSubwooferProgrammingUpgrade29()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2910052)
        {
        }

        /// <summary>
        /// Zone audio actions for InternalZone3 are moved to the InternalSubwoofer zone.
        /// </summary>
        public override void UpgradeData(XDocument document, Dictionary<string, Object> context)
        {
            //Only perform if actions exist
            if (document.Descendants("ActionDataEntity").FirstOrDefault(x => x.HasElements) != null)
            {
                //Update Zone Conversions
                foreach (XElement zoneAction in document.Descendants("ActionDataEntity").Where(x => x.Attribute("type") != null && x.Attribute("type").Value == "MediaAppZoneAudioObject"))
                {
                    // Only InternalZone3 is treated as the subwoofer channel. Other zones are
                    // unchanged.
                    if (zoneAction.Element("Zone").Value == "InternalZone3")
                    {
                        // The zone name comes from the enum, so the stored text always matches the
                        // current AudioOutputZone member name.
                        zoneAction.Element("Zone").Value = AudioOutputZone.InternalSubwoofer.ToString();

                        // Both elements must exist. If either is missing, the zone is still
                        // renamed but EQBand0Offset keeps its value.
                        if (zoneAction.Element("CrossOver") != null && zoneAction.Element("EQBand0Offset") != null)
                        {
                            // The CrossOver text is copied as is, with no range scaling, and the
                            // CrossOver element itself stays in place.
                            zoneAction.Element("EQBand0Offset").Value = zoneAction.Element("CrossOver").Value;
                        }
                    }
                }
            }
        }
    }
}
