/*
 * Describes a diagnostic-messages hardware application to the rest of the object model. The
 * constructor fills the inherited Actions, Events, Variables and ReservedStrings collections with
 * fixed DM1 and DM2 entries, each under the key the rest of the program uses. Initialize makes
 * sure the application's data entity is a DMData before the base class sees it. GatherStrings and
 * Validate then read that DMData: the first adds its default texts and alert messages to the
 * strings list, and the second reports alerts that share a name or selector id. UserInterfaceTypes
 * resolves two panel types from the Windows client by name at run time.
 */
namespace IxtaTix.ObjectModel.Applications
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Framework;
    using Framework.Utility;
    using HardwareDefinitions;
    using Programming;

    /// <summary>
    /// This class defines the DMApp Application used by Low Cost PID in the hardware description.
    /// </summary>
    public class LCPDMApplication : HardwareApplication
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LCPDMApplication" /> class.
        /// </summary>
        public LCPDMApplication() : base(ApplicationTypes.GenericApp, "Diagnostic Messages")
        {
            // ApplicationName is set separately from the "Diagnostic Messages" text passed to the
            // base constructor, so the two names need not match.
            ApplicationName = "DMApp";
            // All twelve actions are registered the same way, with EMPTY_TYPE and an empty string
            // as their remaining two arguments; only the action name differs.
            Actions.Add(new HardwareAction("DM1GoToFirst", EMPTY_TYPE, String.Empty));
            Actions.Add(new HardwareAction("DM1GoToLast", EMPTY_TYPE, String.Empty));
            Actions.Add(new HardwareAction("DM1GoToNext", EMPTY_TYPE, String.Empty));
            Actions.Add(new HardwareAction("DM1GoToPrevious", EMPTY_TYPE, String.Empty));
            Actions.Add(new HardwareAction("DM1AcknowledgeCurrent", EMPTY_TYPE, String.Empty));
            Actions.Add(new HardwareAction("DM1AcknowledgeAll", EMPTY_TYPE, String.Empty));

            Actions.Add(new HardwareAction("DM2GoToFirst", EMPTY_TYPE, String.Empty));
            Actions.Add(new HardwareAction("DM2GoToLast", EMPTY_TYPE, String.Empty));
            Actions.Add(new HardwareAction("DM2GoToNext", EMPTY_TYPE, String.Empty));
            Actions.Add(new HardwareAction("DM2GoToPrevious", EMPTY_TYPE, String.Empty));
            Actions.Add(new HardwareAction("Dm2RequestFaults", EMPTY_TYPE, String.Empty));
            Actions.Add(new HardwareAction("DM1SetInternalFault", EMPTY_TYPE, String.Empty));

            // Each event key is identical to the name given to its HardwareEvent, so looking an
            // event up by key and reading the event's own name give the same string.
            Events.Add("Dm1.VariablesWriteOk", new HardwareEvent("Dm1.VariablesWriteOk"));
            Events.Add("Dm1.VariablesWriteFail", new HardwareEvent("Dm1.VariablesWriteFail"));
            Events.Add("Dm1.NewActiveFaultAvailable", new HardwareEvent("Dm1.NewActiveFaultAvailable"));
            Events.Add("Dm1.NoActiveFaults", new HardwareEvent("Dm1.NoActiveFaults"));
            Events.Add("Dm1.AllAcknowledged", new HardwareEvent("Dm1.AllAcknowledged"));
            Events.Add("Dm1.CurrentAcknowledged", new HardwareEvent("Dm1.CurrentAcknowledged"));
            Events.Add("Dm2.VariablesWriteOk", new HardwareEvent("Dm2.VariablesWriteOk"));
            Events.Add("Dm2.VariablesWriteFail", new HardwareEvent("Dm2.VariablesWriteFail"));
            Events.Add("Dm2.Receiving", new HardwareEvent("Dm2.Receiving"));

            // Keys in this first group carry no prefix while the hardware names start with "Dm1.",
            // so lookups here use the left-hand key, for example "FMI" rather than "Dm1.FMI".
            Variables.Add("CorrectiveActionString", new HardwareVariable("Dm1.CorrectiveActionString"));
            Variables.Add("DeviceNameId", new HardwareVariable("Dm1.DeviceNameId"));
            Variables.Add("DiagnosticStringId", new HardwareVariable("Dm1.DiagnosticStringId"));
            Variables.Add("FMI", new HardwareVariable("Dm1.FMI"));
            Variables.Add("IsActive", new HardwareVariable("Dm1.IsActive"));
            Variables.Add("LampStatus", new HardwareVariable("Dm1.LampStatus"));
            Variables.Add("CurrentLampStatus", new HardwareVariable("Dm1.CurrentLampStatus"));
            Variables.Add("ListPointer", new HardwareVariable("Dm1.ListPointer"));
            Variables.Add("OccuranceCount", new HardwareVariable("Dm1.OccuranceCount"));
            Variables.Add("PlugId", new HardwareVariable("Dm1.PlugId"));
            Variables.Add("SourceAddress", new HardwareVariable("Dm1.SourceAddress"));
            Variables.Add("SPN", new HardwareVariable("Dm1.SPN"));
            Variables.Add("TotalFaultsInList", new HardwareVariable("Dm1.TotalFaultsInList"));
            Variables.Add("Acknowledged", new HardwareVariable("Dm1.Acknowledged"));
            // These four keys are distinct, but each wraps a HardwareVariable named
            // "Dtc.FaultConversion", so the four entries share one hardware name.
            Variables.Add("faultConversion.0", new HardwareVariable("Dtc.FaultConversion"));
            Variables.Add("faultConversion.1", new HardwareVariable("Dtc.FaultConversion"));
            Variables.Add("faultConversion.2", new HardwareVariable("Dtc.FaultConversion"));
            Variables.Add("faultConversion.3", new HardwareVariable("Dtc.FaultConversion"));
            Variables.Add("InternalPort", new HardwareVariable("Dm1.InternalPort"));
            Variables.Add("InternalSourceAddress", new HardwareVariable("Dm1.InternalSourceAddress"));
            Variables.Add("InternalSPN", new HardwareVariable("Dm1.InternalSPN"));
            Variables.Add("InternalFMI", new HardwareVariable("Dm1.InternalFMI"));
            Variables.Add("InternalLampStatus", new HardwareVariable("Dm1.InternalLampStatus"));

            // This second group is keyed with an upper-case "DM2." prefix, while the hardware
            // names use "Dm2.".
            Variables.Add("DM2.CorrectiveActionString", new HardwareVariable("Dm2.CorrectiveActionString"));
            Variables.Add("DM2.DeviceNameId", new HardwareVariable("Dm2.DeviceNameId"));
            Variables.Add("DM2.DiagnosticStringId", new HardwareVariable("Dm2.DiagnosticStringId"));
            Variables.Add("DM2.FMI", new HardwareVariable("Dm2.FMI"));
            Variables.Add("DM2.LampStatus", new HardwareVariable("Dm2.LampStatus"));
            Variables.Add("DM2.ListPointer", new HardwareVariable("Dm2.ListPointer"));
            Variables.Add("DM2.OccuranceCount", new HardwareVariable("Dm2.OccuranceCount"));
            Variables.Add("DM2.PlugId", new HardwareVariable("Dm2.PlugId"));
            Variables.Add("DM2.SourceAddress", new HardwareVariable("Dm2.SourceAddress"));
            Variables.Add("DM2.SPN", new HardwareVariable("Dm2.SPN"));
            Variables.Add("DM2.TotalFaultsInList", new HardwareVariable("Dm2.TotalFaultsInList"));
            Variables.Add("RawLampStatus", new HardwareVariable("Dm1.RawLampStatus"));
            Variables.Add("DM1.InternalAlarm", new HardwareVariable("Dm1.InternalAlarm"));

            // Reserved strings are keyed by their own names; the Source headers are created with
            // 36 and the Description and Correction headers with 100 as the second constructor
            // argument.
            ReservedStrings.Add("DM1.Header.Source", new HardwareReservedString("DM1.Header.Source", 36));
            ReservedStrings.Add("DM1.Header.Description", new HardwareReservedString("DM1.Header.Description", 100));
            ReservedStrings.Add("DM1.Header.Correction", new HardwareReservedString("DM1.Header.Correction", 100));
            ReservedStrings.Add("DM2.Header.Source", new HardwareReservedString("DM2.Header.Source", 36));
            ReservedStrings.Add("DM2.Header.Description", new HardwareReservedString("DM2.Header.Description", 100));
            ReservedStrings.Add("DM2.Header.Correction", new HardwareReservedString("DM2.Header.Correction", 100));
            // These last two variables take hardware names starting with "Alerts." rather than Dm1
            // or Dm2, and are registered after the reserved strings.
            Variables.Add("InternalAlertSeverityStatus", new HardwareVariable("Alerts.SeverityStatus"));
            Variables.Add("InternalAlertCurrentLampStatus", new HardwareVariable("Alerts.CurrentLampStatus"));
        }
        #endregion

        #region methods

        /// <summary>
        /// Overrides the base method to collect the strings to be placed in the strings file.
        /// </summary>
        public override void GatherStrings(ConfigurationRoot configurationRoot, StringsList strings)
        {
            // The list is checked ahead of the base call, which adds its own strings first, so the
            // DM texts below are appended after the base strings.
            Arg.ValidateNotNull("StringsList", strings);
            base.GatherStrings(configurationRoot, strings);

            // When the app data is not a DMData, the as-cast yields null and only the base strings
            // are gathered. Initialize supplies a DMData whenever the entity started as
            // ApplicationDataEmpty.
            var appData = this.GetAppData() as DMData;
            if (appData != null)
            {
                strings.Add(appData.DefaultCorrectiveActionText);
                strings.Add(appData.DefaultFaultText);
                strings.Add(appData.DefaultFMIText);
                strings.Add(appData.DefaultSPNText);
                // One Add is made per alert function, so two alerts with the same message pass
                // that message to the list twice.
                foreach (var alertDefinition in appData.AlertFunctions)
                {
                    strings.Add(alertDefinition.Message);
                }
            }
        }

        /// <summary>
        /// Overrides the base implementation of the method to initialize the object
        /// with the information of the specified application.
        /// </summary>
        /// <param name="foundApp">
        /// An object that provides access to a specifc application information.
        /// </param>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            Arg.ValidateNotNull("foundApp", foundApp);
            // The check compares exact runtime types, so only a plain ApplicationDataEmpty is
            // replaced; a DMData that already exists is kept as is.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                // The replacement starts with zero rows in both tables. It is installed before
                // base.Initialize so the base class works with the DMData rather than the empty
                // entity.
                foundApp.ApplicationDataEntity = new DMData { DM1TableRows = 0, DM2TableRows = 0 };
            }

            base.Initialize(foundApp);
        }

        /// <summary>
        /// Overrides the base method to generate new configuration data for writing to the
        /// target device.
        /// </summary>
        protected override void OnGenerateConfiguration(
            ConfigurationRoot configuration,
            EntityDataSerializer serializer,
            string tarPath,
            List<FileDefinition> newList)
        {
            if (newList == null)
            {
                return;
            }
        }

        /// <summary>
        /// Overrides the default implementation to return a type which contains
        /// the UI that will be displayed when an instance of this hardware application
        /// is viewed by the user.
        /// </summary>
        public override System.Collections.Generic.List<Type> UserInterfaceTypes
        {
            // A new list is built on every get. Type.GetType with an assembly-qualified name
            // returns null when the WindowsClient assembly or panel type cannot be found, so
            // callers can receive null entries.
            get
            {
                // This type is abstracted to it's string value to allow information hiding.
                return new System.Collections.Generic.List<Type> { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.DM2AppPanel, IxtaTix.WindowsClient"), CommandUserInterfaceType };
            }
        }
        /// <summary>
        /// Resolves the alerts panel type by its assembly-qualified name on every get; the same
        /// value is also the second entry of UserInterfaceTypes.
        /// </summary>
        public Type CommandUserInterfaceType
        {
            get
            {
                // This type is abstracted to it's string value to allow information hiding.
                return Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.AlertsPanel, IxtaTix.WindowsClient");
            }
        }

        /// <summary>
        /// Overrides the base implementation of the Validate method to identify error in
        /// the current configurations which would preclude the program from being successfully built.
        /// </summary>
        /// <param name="validationItems">
        /// A collection to which any errors found in the configuration are placed.
        /// </param>
        public override void Validate(ValidationItemCollection validationItems)
        {
            Arg.ValidateNotNull("validationItems", validationItems);
            base.Validate(validationItems);

            // dm.AlertFunctions is read without a null check, so this relies on the app data being
            // a DMData, which Initialize arranges when the data started as ApplicationDataEmpty.
            var dm = GetAppData() as DMData;

            // Validate no duplicate alert names
            var dupAlertNames = from alert in dm.AlertFunctions
                                group alert by alert.Name into g
                                where g.Count() > 1
                                select g.Key;
            // The query yields each repeated name once, so alert names A, A, A, B produce a single
            // error for A, not two.
            foreach (var dupName in dupAlertNames)
            {
                validationItems.Add(
                new ValidationError(
                    "More than one alert exists with the same name: " + dupName,
                    "Alert Function",
                    ErrorLevel.Failure,
                    dm
                ));
            }

            // Validate no duplicate Alert Selector Ids (will match a LED flash and UDC pattern)
            var dupAlertIds = from alert in dm.AlertFunctions
                              group alert by alert.AlertSelectorID into g
                              where g.Count() > 1
                              select g.Key;
            // The same grouping is done on AlertSelectorID: ids 4, 4, 7, 7 give two errors, one
            // for 4 and one for 7. Each error is at Failure level and has the DMData as its source
            // object.
            foreach (var dupId in dupAlertIds)
            {
                validationItems.Add(
                new ValidationError(
                    "More than one alert exists with the same SelectorID : " + dupId,
                    "Alert Function",
                    ErrorLevel.Failure,
                    dm
                ));
            }
        }

        #endregion
    }
}
