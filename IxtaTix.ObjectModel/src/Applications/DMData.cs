/*
 * Holds an application's diagnostic-message settings as entity properties and keeps the
 * configuration's reserved strings in step with the two table row counts. Setting DM1TableRows or
 * DM2TableRows clamps negatives to zero, stores the new count, then looks up the application named
 * "Dm1" in the current configuration and adds or removes six reserved strings for each row gained
 * or lost. AddString and RemoveString keep two lists paired: the application's own ReservedStrings
 * and the configuration-wide ReservedStrings, linked by guid string. StandardDMStrings clears
 * either per-DTC strings or the SPN/FMI description lists and then resets the default texts.
 * Constructing DMData needs ConfigurationService.CurrentConfiguration to be present already.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using LanbeTro.Core;

namespace IxtaTix.ObjectModel.Applications
{
    public class DMData : ApplicationDataBase
    {
        /// <summary>
        /// Static entity class identifier for this data type, named "DMData".
        /// </summary>
        public static readonly EntityClass RadioDataClass = new EntityClass("DMData");

        /// <summary>
        /// Property id 100, serialized in both the ConfigTool and LargeDevice formats; ids 103 to
        /// 110 below pass no formats argument, and ids 111 to 114 again pass both.
        /// </summary>
        public static readonly EntityProperty DM1TableRowsProperty = new EntityProperty(100, "DM1TableRows",
                                                                                       SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public int DM1TableRows
        {
            get { return GetValue<int>(DM1TableRowsProperty); }
            set
            {
                // Clamping keeps the add and remove loops below from running with negative bounds;
                // setting -3 stores 0 and removes every existing row.
                if (value < 0)
                {
                    value = 0;
                }

                // The old count has to be read before SetValue, because the difference between old
                // and new decides which rows gain or lose strings.
                var previousValue = DM1TableRows;
                SetValue(DM1TableRowsProperty, value);

                // If no application has that exact name, only the count is stored and no strings
                // change, so the count and the reserved strings can then disagree.
                var app = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(
                                                                                       n => n.ApplicationName == "Dm1")
                                              .FirstOrDefault();
                if (app != null)
                {
                    if (previousValue > value)
                    {
                        // Rows are numbered from 1 and removed from the top down: going from 5 to
                        // 2 removes rows 5, 4 and 3. An equal old and new value matches neither
                        // branch, so nothing changes.
                        for (var i = previousValue; i > value; i--)
                        {
                            RemoveString(app, "DM1.Table.Source." + i);
                            RemoveString(app, "DM1.Table.Plug." + i);
                            RemoveString(app, "DM1.Table.SPN." + i);
                            RemoveString(app, "DM1.Table.FMI." + i);
                            RemoveString(app, "DM1.Table.Count." + i);
                            RemoveString(app, "DM1.Table.Description." + i);
                        }
                    }
                    else if (previousValue < value)
                    {
                        // Going from 2 to 5 adds rows 3, 4 and 5, six strings per row.
                        for (var i = previousValue + 1; i <= value; i++)
                        {
                            // Source gets length 64, Count and Description get 128, and Plug, SPN
                            // and FMI keep the ReservedString default length.
                            AddString(app, "DM1.Table.Source." + i, 64);
                            AddString(app, "DM1.Table.Plug." + i);
                            AddString(app, "DM1.Table.SPN." + i);
                            AddString(app, "DM1.Table.FMI." + i);
                            AddString(app, "DM1.Table.Count." + i, 128);
                            AddString(app, "DM1.Table.Description." + i, 128);
                        }
                    }
                }
            }
        }

        public static readonly EntityProperty DM2TableRowsProperty = new EntityProperty(101, "DM2TableRows",
                                                                                       SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public int DM2TableRows
        {
            get { return GetValue<int>(DM2TableRowsProperty); }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                var previousValue = DM2TableRows;
                SetValue(DM2TableRowsProperty, value);

                // Uses the same lookup as DM1TableRows, so the DM2 row strings are attached to
                // that same application.
                var app = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(
                                                                                       n => n.ApplicationName == "Dm1")
                                              .FirstOrDefault();
                if (app != null)
                {
                    if (previousValue > value)
                    {
                        for (var i = previousValue; i > value; i--)
                        {
                            RemoveString(app, "DM2.Table.Source." + i);
                            RemoveString(app, "DM2.Table.Plug." + i);
                            RemoveString(app, "DM2.Table.SPN." + i);
                            RemoveString(app, "DM2.Table.FMI." + i);
                            RemoveString(app, "DM2.Table.Count." + i);
                            RemoveString(app, "DM2.Table.Description." + i);
                        }
                    }
                    else if (previousValue < value)
                    {
                        for (var i = previousValue + 1; i <= value; i++)
                        {
                            // Here the Source string gets length 128, not the 64 used for DM1
                            // rows.
                            AddString(app, "DM2.Table.Source." + i, 128);
                            AddString(app, "DM2.Table.Plug." + i);
                            AddString(app, "DM2.Table.SPN." + i);
                            AddString(app, "DM2.Table.FMI." + i);
                            AddString(app, "DM2.Table.Count." + i, 128);
                            AddString(app, "DM2.Table.Description." + i, 128);
                        }
                    }
                }
            }
        }

        public static readonly EntityProperty StandardDMStringsProperty = new EntityProperty(103,
                                                                                       "StandardDMStrings");
        public bool StandardDMStrings
        {
            get { return GetValue<bool>(StandardDMStringsProperty); }
            set
            {
                // The value is stored first, and the side effects below run on every set, even
                // when the value is unchanged.
                SetValue(StandardDMStringsProperty, value);

                if (value)
                {
                    // When true, each DTC in the device configuration gets a new empty string set,
                    // dropping any text it held.
                    foreach (DTC dtc in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DTCInformation)
                    {
                        dtc.DTCStringMulti = new StringInstanceSet();
                    }

                    ResetStrings();
                }
                else
                {
                    // When false, both description collections are emptied; both branches end by
                    // resetting the default texts.
                    ConfigurationService.CurrentConfiguration.DeviceConfiguration.DiagnosticSPNDescriptions.Clear();
                    ConfigurationService.CurrentConfiguration.DeviceConfiguration.DiagnosticFMIDescriptions.Clear();
                    ResetStrings();
                }
            }
        }

        public static readonly EntityProperty StandardDMLampProperty = new EntityProperty(104,
                                                                                       "StandardDMLamps");
        public bool StandardDMLamps
        {
            get { return GetValue<bool>(StandardDMLampProperty); }
            set { SetValue(StandardDMLampProperty, value); }
        }

        public static readonly EntityProperty DelimiterProperty = new EntityProperty(105,
                                                                                       "Delimiter");
        public string Delimiter
        {
            get { return GetValue<string>(DelimiterProperty); }
            set { SetValue(DelimiterProperty, value); }
        }

        public static readonly EntityProperty DefaultFaultTextProperty = new EntityProperty(106,
                                                                                       "DefaultFaultText");
        public StringInstanceSet DefaultFaultText
        {
            get { return GetValue<StringInstanceSet>(DefaultFaultTextProperty); }
            set { SetValue(DefaultFaultTextProperty, value); }
        }

        public static readonly EntityProperty DefaultCorrectiveActionTextProperty = new EntityProperty(107,
                                                                                       "DefaultCorrectiveActionText");
        public StringInstanceSet DefaultCorrectiveActionText
        {
            get { return GetValue<StringInstanceSet>(DefaultCorrectiveActionTextProperty); }
            set { SetValue(DefaultCorrectiveActionTextProperty, value); }
        }

        public static readonly EntityProperty DefaultSPNTextProperty = new EntityProperty(108,
                                                                                       "DefaultSPNText");
        public StringInstanceSet DefaultSPNText
        {
            get { return GetValue<StringInstanceSet>(DefaultSPNTextProperty); }
            set { SetValue(DefaultSPNTextProperty, value); }
        }

        public static readonly EntityProperty DefaultFMITextProperty = new EntityProperty(109,
                                                                                       "DefaultFMIText");
        public StringInstanceSet DefaultFMIText
        {
            get { return GetValue<StringInstanceSet>(DefaultFMITextProperty); }
            set { SetValue(DefaultFMITextProperty, value); }
        }

        public static readonly EntityProperty AlwaysAllowDM2NoStoredCodesProperty = new EntityProperty(110,
                                                                                                       "AlwaysAllowDM2NoStoredCodes");
        public bool AlwaysAllowDM2NoStoredCodes
        {
            get { return GetValue<bool>(AlwaysAllowDM2NoStoredCodesProperty); }
            set { SetValue(AlwaysAllowDM2NoStoredCodesProperty, value); }
        }

        public static readonly EntityProperty AlertFunctionsProperty = new EntityProperty(111,
                                                                                               "AlertFunctions", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public EntityCollection<AlertFunctionDefinition> AlertFunctions
        {
            get { return GetValue<EntityCollection<AlertFunctionDefinition>>(AlertFunctionsProperty); }
            set { SetValue(AlertFunctionsProperty, value); }
        }

        public static readonly EntityProperty AlertLockoutTimersProperty = new EntityProperty(112,
                                                                                               "AlertLockoutTimers", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public EntityCollection<AlertLockoutTimer> AlertLockoutTimers
        {
            get { return GetValue<EntityCollection<AlertLockoutTimer>>(AlertLockoutTimersProperty); }
            set { SetValue(AlertLockoutTimersProperty, value); }
        }

        public static readonly EntityProperty AlertBubbleTimersProperty = new EntityProperty(113,
                                                                                               "AlertBubbleTimers", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public EntityCollection<AlertBubbleTimer> AlertBubbleTimers
        {
            get { return GetValue<EntityCollection<AlertBubbleTimer>>(AlertBubbleTimersProperty); }
            set { SetValue(AlertBubbleTimersProperty, value); }
        }

        public static readonly EntityProperty DropUndefinedDTCProperty = new EntityProperty(114,
                                                                                       "DropUndefinedDTC",
                                                                                       SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public bool DropUndefinedDTC
        {
            get { return GetValue<bool>(DropUndefinedDTCProperty); }
            set { SetValue(DropUndefinedDTCProperty, value); }
        }

        /// <summary>
        /// Requires a current configuration, because the language check below reads its culture
        /// settings.
        /// </summary>
        public DMData()
        {
            // Default delimiter is a colon.
            Delimiter = ":";

            DefaultCorrectiveActionText = new StringInstanceSet();
            // Only the corrective-action text goes through VerifyLanguages; the sets made by
            // ResetStrings are left as plain empty sets.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(DefaultCorrectiveActionText);

            this.ResetStrings();

            // All three alert collections start empty.
            AlertFunctions = new EntityCollection<AlertFunctionDefinition>();
            AlertLockoutTimers = new EntityCollection<AlertLockoutTimer>();
            AlertBubbleTimers = new EntityCollection<AlertBubbleTimer>();
        }

        /// <summary>
        /// Replaces the fault, FMI and SPN default texts with new empty sets; the corrective-action
        /// text is not touched.
        /// </summary>
        private void ResetStrings()
        {
            DefaultFaultText = new StringInstanceSet();
            DefaultFMIText = new StringInstanceSet();
            DefaultSPNText = new StringInstanceSet();
        }

        /// <summary>
        /// Creates a pair: a ReservedString added to the configuration, and an
        /// ApplicationReservedString added to the application that points at it by guid string.
        /// Both the reserved string's Name and the device name are set to variableName, and the
        /// group is "Diagnostic Messages".
        /// </summary>
        private static void AddString(ApplicationInformation app, string variableName, int length = 0)
        {
            var appString = new ApplicationReservedString();
            var reservedString = new ReservedString
                {
                    Name = (appString.ReservedStringDeviceName = variableName),
                    GroupName = "Diagnostic Messages"
                };

            // A length of zero or less keeps the ReservedString's default length.
            reservedString.StringLength = length > 0 ? length : reservedString.StringLength;

            // RemoveString finds the configuration entry by matching this guid string.
            appString.ReservedString = reservedString.GuidAsString;

            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Add(reservedString);
            app.ReservedStrings.Add(appString);
        }

        /// <summary>
        /// Matches only the first application entry with this device name; when none matches,
        /// nothing is removed.
        /// </summary>
        private static void RemoveString(ApplicationInformation app, string variableName)
        {
            var appString = app.ReservedStrings.Where(n => n.ReservedStringDeviceName == variableName).FirstOrDefault();

            if (appString != null)
            {
                var reservedString =
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(
                                                                                       n =>
                                                                                       n.GuidAsString ==
                                                                                       appString.ReservedString).
                                         FirstOrDefault();

                // The application entry is removed even if no configuration entry carries its
                // guid.
                if (reservedString != null)
                {
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Remove(
                        reservedString);
                }

                app.ReservedStrings.Remove(appString);
            }
        }
    }
}
