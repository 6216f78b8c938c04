using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Data logging application class
    /// </summary>
    public class LoggerApplication : HardwareApplication
    {
        /// <summary>
        /// Identifier for indicator names with script argument dlSnapshotName
        /// </summary>
        public const string SnapshotLoggerData = "SnapshotName";

        /// <summary>
        /// Identifier for indicator names with script argument dlSnapshotName
        /// </summary>
        public const string SnapshotLoggerType = "SnapshotLoggerIDs";

        /// <summary>
        /// Max number of variable values that can be logged in a single row.  If this number is updated, the number
        /// of LoggerValueAccessors_n methods defined in the HardwareLibrary class must also be updated to match this change.
        /// </summary>
        public const int LoggerMaxVariableCount = 85;

        /// <summary>
        /// Gets the supported screen display modes contained within this application.
        /// </summary>
        public override List<System.Type> UserInterfaceTypes
        {
            get
            {
                // The panel type is resolved by assembly-qualified name at runtime so this object
                // model needs no reference to the client assembly; if that assembly is not loaded,
                // GetType returns null and the list holds a null entry.
                return new List<System.Type>() { System.Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.LoggerPanel, IxtaTix.WindowsClient") };
            }
        }

        /// <summary>
        /// Initializes a new instance of the LoggerApplication class.
        /// </summary>
        public LoggerApplication()
            : base(ApplicationTypes.Datalogger, "Data Logging")
        {
            Events.Add("Datalogger.OutputError", new HardwareEvent("Datalogger.OutputError"));
            Events.Add("Datalogger.OutputComplete", new HardwareEvent("Datalogger.OutputComplete"));
            Events.Add("Datalogger.FileFull", new HardwareEvent("Datalogger.FileFull"));
            Variables.Add("Datalogger.LogSize", new HardwareVariable("Datalogger.LogSize"));
            // Output and OutputNewFile take no argument, so they use EMPTY_TYPE rather than a
            // logger selection.
            Actions.Add(new HardwareAction(LoggerAction.Output.ToString(), EMPTY_TYPE, ""));

            // new actions
            Actions.Add(new HardwareAction(LoggerAction.Start.ToString(), SnapshotLoggerData, ""));
            Actions.Add(new HardwareAction(LoggerAction.Stop.ToString(), SnapshotLoggerData, ""));
            Actions.Add(new HardwareAction(LoggerAction.Store.ToString(), SnapshotLoggerData, ""));
            Actions.Add(new HardwareAction(LoggerAction.Clear.ToString(), SnapshotLoggerData, ""));
            Actions.Add(new HardwareAction(LoggerAction.ViewEntry.ToString(), SnapshotLoggerData, ""));
            Actions.Add(new HardwareAction(LoggerAction.ViewRecord.ToString(), SnapshotLoggerData, ""));
            Actions.Add(new HardwareAction(LoggerAction.Export.ToString(), SnapshotLoggerData, ""));
            Actions.Add(new HardwareAction(LoggerAction.OutputNewFile.ToString(), EMPTY_TYPE, ""));

            // Registers the logger-ID list as a script object so scripts can refer to the snapshot
            // loggers; GetActionList fills its values.
            ProgrammingObjects.Add(SnapshotLoggerType, new ScriptInfo
            {
                ScriptItemSignature = "<b>" + SnapshotLoggerType + "</b>",
                ScriptItemName = SnapshotLoggerType,
                ScriptItemDescription = "<i>List of snapshot loggers available in this configuration</i>"
            });
        }

        /// <summary>
        /// Gets all available action list values for the data type defined by argument dataType.
        /// </summary>
        /// <param name="actionDataType"></param>
        /// <returns></returns>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == SnapshotLoggerData ||
                actionDataType == SnapshotLoggerType)
            {
                ConfigListItemCollection list = new ConfigListItemCollection();

                if (actionDataType == SnapshotLoggerData)
                {
                    // The snapshot-name list starts with an empty entry so an action can show no
                    // logger chosen; the logger-ID list omits it and holds only real loggers.
                    list.Add(EMPTY_TYPE, string.Empty, 0);
                }

                // FirstOrDefault guards only the lookup; if no application matches
                // ApplicationName, reading ApplicationDataEntity on the null result throws before
                // the lData null check runs.
                LoggerData lData = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == ApplicationName).ApplicationDataEntity as LoggerData;

                if (lData != null)
                {
                    foreach (LoggerInstance instance in lData.Instances)
                    {
                        // Only snapshot-mode loggers are offered, because the snapshot actions
                        // address a logger by name and other modes cannot be targeted.
                        if (instance.LoggerMode == DataLoggerMode.Snapshot)
                        {
                            // The script identifier is built from the logger name, so two loggers
                            // whose names map to the same identifier would appear twice with the
                            // same script value.
                            list.Add(instance.LoggerName, Script.CreateIdentifier(instance.LoggerName), instance.GuidAsString, instance.ObjectId);
                        }
                    }
                }

                return list;
            }
            else
            {
                return base.GetActionList(actionDataType);
            }
        }

        /// <summary>
        /// Runtime environment checks when initializing this application instance.
        /// </summary>
        /// <param name="foundApp"></param>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            // With no stored application information there is nothing to prepare, and base
            // initialization is skipped as well.
            if (foundApp == null)
            {
                return;
            }

            // A fresh application arrives with placeholder ApplicationDataEmpty; it is replaced by
            // LoggerData before base initialization so later casts to LoggerData succeed.
            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
            {
                foundApp.ApplicationDataEntity = new LoggerData();
            }

            base.Initialize(foundApp);
        }

        /// <summary>
        /// Validates all of the items in this entity
        /// </summary>
        /// <param name="validationItems"></param>
        public override void Validate(ValidationItemCollection validationItems)
        {
            // Returning early on a null collection also skips base validation, since there is
            // nowhere to report errors.
            if (validationItems == null) return;

            base.Validate(validationItems);

            // First() throws when no application with this name exists, so the null-conditional on
            // appInfo below never sees null from this call.
            ApplicationInformation appInfo = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(item => item.ApplicationName == ApplicationName).First();

            LoggerData logData = appInfo?.ApplicationDataEntity as LoggerData;

            if (logData != null)
            {
                logData.Validate(validationItems);
            }

            // match up all datalogger actions with associated states.
            string logAppId = appInfo.GuidAsString;
            // Each lookup uses First(), so the application must hold one AppAction per named
            // action or validation throws; the constructor registers Store, ViewEntry, ViewRecord
            // and Export, which these rely on.
            string storeAppActionId = appInfo.AppActions.Where(item => item.ActionName == LoggerAction.Store.ToString()).First().GuidAsString;
            string viewEntryAppActionId = appInfo.AppActions.Where(item => item.ActionName == LoggerAction.ViewEntry.ToString()).First().GuidAsString;
            string viewRecordAppActionId = appInfo.AppActions.Where(item => item.ActionName == LoggerAction.ViewRecord.ToString()).First().GuidAsString;
            string exportAppActionId = appInfo.AppActions.Where(item => item.ActionName == LoggerAction.Export.ToString()).First().GuidAsString;

            // now loop through all state machines ensuring valid operations.
            foreach (StateMachine machine in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines)
            {
                foreach (State state in machine.States)
                {
                    foreach (StateAction action in state.StateActions)
                    {
                        if (action.ActionApplication == logAppId)
                        {
                            // StateAction.ActionName is compared against the action's guid string,
                            // not its display name, so state actions store the AppAction guid
                            // here.
                            if (action.ActionName == storeAppActionId ||
                                action.ActionName == viewEntryAppActionId ||
                                action.ActionName == viewRecordAppActionId ||
                                action.ActionName == exportAppActionId)
                            {
                                // Only these four actions take a snapshot logger argument that
                                // must be chosen; Start, Stop and Clear also carry
                                // SnapshotLoggerData but are not checked here.
                                if (string.IsNullOrEmpty(action.ActionData))
                                {
                                    // Format placeholders are out of argument order on purpose:
                                    // {2} is the action description, {0} the machine name and {1}
                                    // the state name.
                                    validationItems.Add(new ValidationError(string.Format("Error in state machine action {2}.  State machine '{0}' in state '{1}' has an invalid action.", machine.Name, state.StateName, action.ActionDescription), "Action", ErrorLevel.Error, machine));
                                }
                            }
                        }
                    }
                }
            }
        }

        #region ISerializableConfig

        /// <summary>
        /// Called from GenerateConfiguration to allow applications additional configuration generation for platform-specific files.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="serializer"></param>
        /// <param name="tarPath"></param>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
        }
        #endregion
    }
}
