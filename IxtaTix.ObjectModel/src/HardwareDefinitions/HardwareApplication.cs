/*
 * Holds a built-in application's catalog of actions, events, variables, reserved strings and
 * lists, each tagged with hardware include and exclude rules, and reconciles that catalog with the
 * application's stored entry in a configuration. Verify finds or creates the
 * ApplicationInformation by name and runs a per-kind pass that adds, relinks or removes entries,
 * then prunes names the catalog no longer defines. Those passes read the hardware definition name
 * and the configuration-wide variables, events, reserved strings and lists from
 * ConfigurationService.CurrentConfiguration, not from the configuration argument. GenerateXml
 * later turns one stored application into an XML byte array, and static space-separated strings
 * collect hardware definition names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.Structures;
using System.Diagnostics;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// Class describes a built-in application on a PV750 that
    /// supplies actions and events
    /// </summary>
    public abstract class HardwareApplication
    {

        // added for validating components currently
        public static string AllLCPHardwareList
        {
            // Starts as null and grows through AddAllLCPHardwareList. Each name is followed by one
            // space, the same shape IsSupportedByHardwareDefinition searches with Contains(name +
            // " ").
            get; private set;
        }

        // added for validating components currently
        public static string PowerCoreHardwareList
        {
            // Space-separated name list built by AddPowerCoreHardwareList; null until the first
            // add.
            get; private set;
        }

        // added for validating components currently
        public static string M2HardwareList
        {
            // Space-separated name list built by AddM2HardwareList; null until the first add.
            get; private set;
        }


        // added for validating components currently
        public static string E2HardwareList
        {
            // Space-separated name list built by AddE2HardwareList; null until the first add.
            get; private set;
        }


        /// <summary>
        /// GetActionList both accepts this text as input and returns it as the single placeholder
        /// item.
        /// </summary>
        public const string EMPTY_TYPE = "(Empty)";
        /// <summary>
        /// When passed as the header argument, GenerateConfigDocument appends it to the application
        /// name to form the root element; for example, "Audio" gives root "Audio-config".
        /// </summary>
        public const string CUSTOM_HEADER = "-config";
        public const string GENERIC_HEADER = "-generic";
        /// <summary>
        /// Written as the channel attribute of the Events element in both branches of BuildEvents.
        /// </summary>
        private static string EVENT_CHANNEL = "CCMEvent";
        /// <summary>
        /// Written as the channel attribute of the Triggers element by BuildTriggers.
        /// </summary>
        private static string TRIGGER_CHANNEL = "CCMTrigger";
        /// <summary>
        /// This governs when it's only in all releases and the memory size pushes up past the user LCP limit.
        /// </summary>
        public bool OnlyInAllInstallation
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the name of the application.
        /// </summary>
        public string ApplicationName { get; protected set; }

        /// <summary>
        /// Gets or sets the type of the application.
        /// </summary>
        public ApplicationTypes ApplicationType { get; private set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string ApplicationDescription
        {
            get;
            private set;
        }

        /// <summary>
        /// The key is the device-side name; it is copied into
        /// ApplicationVariable.VariableDeviceName, and RemoveUndefinedItems compares stored entries
        /// against these keys.
        /// </summary>
        private Dictionary<string, HardwareVariable> variables = new Dictionary<string, HardwareVariable>();
        /// <summary>
        /// The key becomes ApplicationEvent.EventDeviceName and is what RemoveUndefinedItems checks
        /// stored events against.
        /// </summary>
        private Dictionary<string, HardwareEvent> events = new Dictionary<string, HardwareEvent>();
        /// <summary>
        /// Matched against stored entries by ActionName, not by position, in both VerifyAction and
        /// RemoveUndefinedItems.
        /// </summary>
        private List<HardwareAction> applicationActions = new List<HardwareAction>();
        /// <summary>
        /// The key becomes ReservedStringDeviceName; the value's Name is used separately to find
        /// the configuration-wide reserved string.
        /// </summary>
        private Dictionary<string, HardwareReservedString> reservedStrings = new Dictionary<string, HardwareReservedString>();
        /// <summary>
        /// Exposed by reference through ProgrammingFunctions, so callers fill this dictionary
        /// directly.
        /// </summary>
        private Dictionary<string, ScriptInfo> programmingFunctions = new Dictionary<string, ScriptInfo>();
        private Dictionary<string, ScriptInfo> programmingObjects = new Dictionary<string, ScriptInfo>();


        /// <summary>
        /// 
        /// </summary>
        public bool SupportsScreenWidget { get; set; }

        /// <summary>
        /// True when the application's device files also need the legacy file format
        /// </summary>
        public bool RequiresLegacyFileSupport { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<string, ScriptInfo> ProgrammingFunctions
        {
            // Returns the live dictionary, not a copy.
            get { return programmingFunctions; }
        }
        /// <summary>
        /// 
        /// </summary>
        public Dictionary<string, ScriptInfo> ProgrammingObjects
        {
            get { return programmingObjects; }
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="appType"></param>
        /// <param name="description"></param>
        protected HardwareApplication(ApplicationTypes appType, string description)
        {
            // Name is the enum value's text, so an enum value Audio yields "Audio". Verify,
            // GetAppData and GenerateXml match stored applications by this exact text, and
            // GenerateDeviceConfiguration lowercases it into "/audio/".
            this.ApplicationType = appType;
            this.ApplicationName = appType.ToString();
            this.ApplicationDescription = description;
        }

        /// <summary>
        /// 
        /// </summary>
        public List<HardwareAction> Actions
        {
            // Live list: whatever is in it when Verify runs decides which stored actions are
            // created and which are pruned.
            get { return this.applicationActions; }

        }

        /// <summary>
        /// Gets the back-end variables
        /// </summary>
        /// <value>The variables.</value>
        public Dictionary<string, HardwareVariable> Variables
        {
            get { return this.variables; }
        }

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<string, HardwareEvent> Events
        {
            get { return this.events; }
        }
        /// <summary>
        /// 
        /// </summary>
        public Dictionary<string, HardwareReservedString> ReservedStrings
        {
            get { return this.reservedStrings; }
        }

        /// <summary>
        /// Unlike the other collections, VerifyList matches stored lists by ListType rather than by
        /// this key, and RemoveUndefinedItems never prunes lists.
        /// </summary>
        private Dictionary<string, HardwareList> applicationLists = new Dictionary<string, HardwareList>();

        /// <summary>
        /// Gets the lists supplied by the application.
        /// </summary>
        public Dictionary<string, HardwareList> Lists
        {
            get { return this.applicationLists; }
        }

        /// <summary>
        /// 
        /// </summary>
        public virtual System.Collections.Generic.List<Type> UserInterfaceTypes
        {
            get
            {
                // Null by default means the application supplies no UI types unless a subclass
                // overrides this.
                return null;
            }
        }

        /// <summary>
        /// Returns null and changes nothing when configuration is null.
        /// </summary>
        public virtual ApplicationInformation Verify(ConfigurationRoot configuration)
        {
            if (configuration == null)
            {
                return null;
            }

            // Only the first application with an exactly equal name is used; later duplicates are
            // left untouched.
            var foundApp = configuration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == ApplicationName);

            if (foundApp == null)
            {
                // A new entry is appended to the end of Applications, so its 1-based position
                // there later becomes the App id written by GenerateXml.
                foundApp = new ApplicationInformation();
                configuration.ProgrammingConfiguration.Applications.Add(foundApp);
                foundApp.ApplicationName = ApplicationName;
            }

            // Copies the description and widget flag onto the stored entry before the per-item
            // passes run.
            Initialize(foundApp);

            // Passes run in the order actions, events, variables, reserved strings, lists. Each
            // one handles only its own catalog entry, so the order does not change the outcome
            // between kinds.
            foreach (var action in this.applicationActions)
            {
                VerifyAction(foundApp, action);
            }

            foreach (var eventItem in this.events)
            {
                VerifyEvent(foundApp, eventItem);
            }

            foreach (var variableItem in this.variables)
            {
                VerifyVariable(foundApp, variableItem);
            }

            foreach (var reservedStringItem in this.reservedStrings)
            {
                VerifyReservedString(foundApp, reservedStringItem);
            }

            foreach (var list in this.applicationLists)
            {
                VerifyList(foundApp, list);
            }

            // Runs after the per-item passes so that stored entries whose names the catalog no
            // longer defines are dropped; lists are not included in this pruning.
            this.RemoveUndefinedItems(foundApp);

            // Set on every call that reaches this point, whether the entry was found or newly
            // created.
            foundApp.ApplicationLocked = true;

            return foundApp;
        }

        protected virtual void Initialize(ApplicationInformation foundApp)
        {
            if (foundApp == null)
            {
                return;
            }
            if (foundApp.ApplicationDescription != this.ApplicationDescription)
            {
                foundApp.ApplicationDescription = this.ApplicationDescription;
            }
            if (foundApp.SupportsApplicationWidget != this.SupportsScreenWidget)
            {
                foundApp.SupportsApplicationWidget = this.SupportsScreenWidget;
            }
        }

        protected virtual void VerifyAction(ApplicationInformation foundApp, HardwareAction hardwareAction)
        {
            // Null arguments are rejected here before any stored entry is touched.
            IxtaTix.ObjectModel.Framework.Utility.Arg.ValidateNotNull("foundApp", foundApp);
            IxtaTix.ObjectModel.Framework.Utility.Arg.ValidateNotNull("hardwareAction", hardwareAction);
            // An action is supported when the current hardware definition passes its include and
            // exclude lists and, if OnlyInAllRelease is set, when this is an all installation.
            var supported = IsSupportedByHardwareDefinition(ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName, hardwareAction.ExcludedHardware, hardwareAction.IncludedHardware, hardwareAction.OnlyInAllRelease);

            // check for duplicates.
            ApplicationAction appAction = null;
            // Iterates a snapshot because entries are removed from AppActions inside the loop.
            foreach (var app in foundApp.AppActions.ToArray())
            {
                // When supported, a matching entry is kept and the last match becomes appAction;
                // when unsupported, every match is removed. Entries with an empty ActionName are
                // removed on every call.
                if (app.ActionName == hardwareAction.ActionName)
                {
                    if (supported)
                    {
                        appAction = app;
                    }
                    else
                    {
                        foundApp.AppActions.Remove(app);
                    }
                }
                else if (string.IsNullOrEmpty(app.ActionName))
                {
                    // Remove the item.
                    foundApp.AppActions.Remove(app);
                }
            }

            // ActionData is copied only when the entry is created, so an existing entry keeps its
            // stored ActionData.
            if (supported && appAction == null)
            {
                appAction = new ApplicationAction() { ActionName = hardwareAction.ActionName, ActionData = hardwareAction.ActionData };
                foundApp.AppActions.Add(appAction);
            }
        }

        /// <summary>
        /// Keeps two linked records in step: an ApplicationVariable in the app, keyed by device
        /// name, and a configuration-wide Variable found by VariableName, joined through the
        /// Variable's GUID string in MappedVariable.
        /// </summary>
        private static void VerifyVariable(ApplicationInformation foundApp, System.Collections.Generic.KeyValuePair<string, HardwareVariable> item)
        {
            var supported = IsSupportedByHardwareDefinition(ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName, item.Value.ExcludedHardware, item.Value.IncludedHardware, item.Value.OnlyInAllRelease);


            // loop through existing app variables
            ApplicationVariable appVariable = null;
            // Snapshot because unsupported or nameless entries are removed while looping.
            foreach (var appVar in foundApp.Variables.ToArray())
            {
                if (appVar.VariableDeviceName == item.Key)
                {
                    if (supported)
                    {
                        appVariable = appVar;
                    }
                    else
                    {
                        foundApp.Variables.Remove(appVar);
                    }
                }
                else if (string.IsNullOrEmpty(appVar.VariableDeviceName))
                {
                    // Remove the item.
                    foundApp.Variables.Remove(appVar);
                }

            }

            // Looked up before the supported check so the unsupported branch can clear the Owner
            // of an existing variable; that variable itself stays in the configuration.
            var foundConfigVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == item.Value.VariableName);

            if (supported)
            {
                if (foundConfigVariable == null)
                {
                    // Persistence is SurvivesPowerCycle only when Persisted equals true, and
                    // DoNotSave otherwise. TimesOut becomes AllowInvalid, and the application
                    // description becomes the initial group.
                    foundConfigVariable = new Variable() { Name = item.Value.VariableName, GroupName = foundApp.HardwareApplication.ApplicationDescription, PersistanceEnum = item.Value.Persisted == true ? VariablePersistance.SurvivesPowerCycle : VariablePersistance.DoNotSave, InitialValue = item.Value.InitialValue, AllowInvalid = item.Value.TimesOut, DataType = item.Value.DataType };
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Add(foundConfigVariable);
                }
                // Owner is set to the app's GUID string on every supported pass, including for a
                // variable that existed before.
                foundConfigVariable.Owner = foundApp.GuidAsString;


                if (appVariable == null)
                {
                    appVariable = new ApplicationVariable();
                    foundApp.Variables.Add(appVariable);
                }
                if (appVariable.VariableDeviceName != item.Key)
                {
                    appVariable.VariableDeviceName = item.Key;
                }

                // Only the "(Not Grouped)" group is replaced; any other group name chosen in the
                // configuration is kept.
                if (foundConfigVariable.GroupName == "(Not Grouped)")
                {
                    foundConfigVariable.GroupName = foundApp.HardwareApplication.ApplicationDescription;
                }
                if (appVariable.MappedVariable != foundConfigVariable.GuidAsString)
                {
                    appVariable.MappedVariable = foundConfigVariable.GuidAsString;
                }



                // Enumerations are seeded only when the variable has none, so an existing set is
                // never overwritten. Each pair yields a Value from the key, a Description and a
                // current-language display value from the text, and a Name made by
                // Script.CreateIdentifier from the text.
                if (foundConfigVariable.Enumerations.Count == 0)
                {
                    foreach (var enumItem in item.Value.EnumerationValues)
                    {
                        var newEnum = new VariableEnumeration() { Value = enumItem.Key, Description = enumItem.Value };
                        newEnum.DisplayValue.SetDisplayValue(CultureConfiguration.CurrentLanguage, enumItem.Value);
                        newEnum.Name = Script.CreateIdentifier(enumItem.Value);
                        foundConfigVariable.Enumerations.Add(newEnum);
                    }
                }
                if (appVariable.MappedVariable != foundConfigVariable.GuidAsString)
                {
                    appVariable.MappedVariable = foundConfigVariable.GuidAsString;
                }
                return;

            }
            else if (foundConfigVariable != null)
            {
                // Not supportd.  Remove Owner
                foundConfigVariable.Owner = string.Empty;
            }
        }

        /// <summary>
        /// Same find, create and link pattern as VerifyVariable, joining
        /// ApplicationEvent.MappedEvent to a configuration event found by EventName.
        /// </summary>
        private static void VerifyEvent(ApplicationInformation foundApp, System.Collections.Generic.KeyValuePair<string, HardwareEvent> item)
        {
            var supported = IsSupportedByHardwareDefinition(ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName, item.Value.ExcludedHardware, item.Value.IncludedHardware, item.Value.OnlyInAllRelease);


            // loop through existing app events
            ApplicationEvent appEvent = null;
            // Snapshot because entries are removed during the loop.
            foreach (var appEvt in foundApp.Events.ToArray())
            {
                if (appEvt.EventDeviceName == item.Key)
                {
                    // This event is already registered for this Application
                    if (supported)
                    {
                        appEvent = appEvt;
                    }
                    else
                    {
                        foundApp.Events.Remove(appEvt);
                    }
                }
                else if (string.IsNullOrEmpty(appEvt.EventDeviceName))
                {
                    // Remove the item.
                    foundApp.Events.Remove(appEvt);
                }

            }

            // Found by EventName regardless of support, so an unsupported event that already
            // exists only loses its Owner.
            var foundConfigEvent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FirstOrDefault(x => x.Name == item.Value.EventName);

            if (supported)
            {

                if (foundConfigEvent == null)
                {
                    foundConfigEvent = new ConfigurationEvent() { Name = item.Value.EventName, GroupName = foundApp.HardwareApplication.ApplicationDescription };
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(foundConfigEvent);
                }
                foundConfigEvent.Owner = foundApp.GuidAsString;

                // Overwritten on every supported pass, unlike the group name and enumerations,
                // which are set only when missing.
                foundConfigEvent.ReceiveDataTypeAsType = item.Value.EventDataType;

                if (appEvent == null)
                {
                    appEvent = new ApplicationEvent();
                    foundApp.Events.Add(appEvent);
                }


                if (appEvent.EventDeviceName != item.Key)
                {
                    appEvent.EventDeviceName = item.Key;
                }

                if (foundConfigEvent.GroupName == "(Not Grouped)")
                {
                    foundConfigEvent.GroupName = foundApp.HardwareApplication.ApplicationDescription;
                }
                if (appEvent.MappedEvent != foundConfigEvent.GuidAsString)
                {
                    appEvent.MappedEvent = foundConfigEvent.GuidAsString;
                    return;
                }
            }
            else if (foundConfigEvent != null)
            {
                // The configuration event stays, but it no longer names this app as its owner.
                foundConfigEvent.Owner = string.Empty;
            }
        }

        /// <summary>
        /// Same pattern as VerifyVariable, except that optional reserved strings are never created
        /// and the configured length is only ever raised.
        /// </summary>
        private static void VerifyReservedString(ApplicationInformation foundApp, System.Collections.Generic.KeyValuePair<string, HardwareReservedString> item)
        {
            var supported = IsSupportedByHardwareDefinition(ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName, item.Value.ExcludedHardware, item.Value.IncludedHardware, item.Value.OnlyInAllRelease);


            // loop through existing app variables
            ApplicationReservedString appReservedString = null;
            // Snapshot because entries are removed inside the loop.
            foreach (var appVar in foundApp.ReservedStrings.ToArray())
            {
                if (appVar.ReservedStringDeviceName == item.Key)
                {
                    if (supported)
                    {
                        appReservedString = appVar;
                    }
                    else
                    {
                        foundApp.ReservedStrings.Remove(appVar);
                    }
                }
                else if (string.IsNullOrEmpty(appVar.ReservedStringDeviceName))
                {
                    // Remove the item.
                    foundApp.ReservedStrings.Remove(appVar);
                }
            }

            // Matched by the catalog entry's Name, not by the device-name key.
            var foundConfigReservedString = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.Name == item.Value.Name);

            if (supported)
            {
                // An Optional entry is created neither in the configuration nor in the app. If the
                // configuration lacks it, the method returns before any new
                // ApplicationReservedString is added.
                if (foundConfigReservedString == null && item.Value.Optional == false)
                {
                    foundConfigReservedString = new ReservedString() { Name = item.Value.Name, GroupName = foundApp.HardwareApplication.ApplicationDescription, DefaultValue = item.Value.DefaultValue };
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Add(foundConfigReservedString);
                }
                if (foundConfigReservedString == null)
                {
                    return;
                }
                foundConfigReservedString.Owner = foundApp.GuidAsString;

                // Length only grows: a configured 20 with a required 32 becomes 32, while a
                // configured 40 with a required 32 stays 40.
                if (foundConfigReservedString.StringLength < item.Value.StringLength)
                {
                    foundConfigReservedString.StringLength = item.Value.StringLength;
                }

                if (appReservedString == null)
                {
                    appReservedString = new ApplicationReservedString();
                    foundApp.ReservedStrings.Add(appReservedString);
                }


                if (appReservedString.ReservedStringDeviceName != item.Key)
                {
                    appReservedString.ReservedStringDeviceName = item.Key;
                }



                if (foundConfigReservedString.GroupName == "(Not Grouped)")
                {
                    foundConfigReservedString.GroupName = foundApp.HardwareApplication.ApplicationDescription;
                }
                if (appReservedString.ReservedString != foundConfigReservedString.GuidAsString)
                {
                    appReservedString.ReservedString = foundConfigReservedString.GuidAsString;
                }

                return;
            }
            else if (foundConfigReservedString != null)
            {
                // Not supportd.  Remove Owner
                foundConfigReservedString.Owner = string.Empty;
            }
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="hardwareName"></param>
        /// <param name="excludedHardware"></param>
        /// <param name="includedHardware"></param>
        /// <returns></returns>
        internal static bool IsSupportedByHardwareDefinition(string hardwareName, string excludedHardware, string includedHardware, bool onlyInAllBuilds)
        {
            excludedHardware += " ";
            includedHardware += " ";

            // The all-installation requirement is checked first and overrides both lists.
            if (onlyInAllBuilds)
            {
                // only supported for all things...
                if (!ConfigurationService.IsAllInstallation)
                {
                    return false;
                }
            }

            // With included "A B" and hardware "B", the search runs on "A B " for "B " and returns
            // true. With excluded "B", hardware "B" fails at the next branch. With both lists
            // blank, the result is true.
            if (string.IsNullOrWhiteSpace(excludedHardware))
            {
                if (string.IsNullOrWhiteSpace(includedHardware))
                {
                    return true;
                }
                else if (!string.IsNullOrWhiteSpace(includedHardware) && includedHardware.Contains(hardwareName + " "))
                {
                    return true;
                }
            }
            else if (!excludedHardware.Contains(hardwareName + " "))
            {
                if (string.IsNullOrWhiteSpace(includedHardware))
                {
                    return true;
                }
                else if (!string.IsNullOrWhiteSpace(includedHardware) && includedHardware.Contains(hardwareName + " "))
                {
                    return true;
                }
            }


            // Reached when the hardware is excluded, or when an included list is given that does
            // not name it.
            return false;
        }

        /// <summary>
        /// Actions are compared by ActionName with the Actions list. Events, variables and reserved
        /// strings are compared by device name with the dictionary keys.
        /// </summary>
        private void RemoveUndefinedItems(ApplicationInformation foundApp)
        {
            foreach (var appAction in foundApp.AppActions.ToArray())
            {
                if (this.Actions.All(x => x.ActionName != appAction.ActionName))
                {
                    foundApp.AppActions.Remove(appAction);
                }
            }
            foreach (var appEvent in foundApp.Events.ToArray())
            {
                if (this.Events.All(x => x.Key != appEvent.EventDeviceName))
                {
                    foundApp.Events.Remove(appEvent);
                }
            }
            foreach (var appVariable in foundApp.Variables.ToArray())
            {
                if (this.Variables.All(x => x.Key != appVariable.VariableDeviceName))
                {
                    foundApp.Variables.Remove(appVariable);
                }
            }
            foreach (var appReservedString in foundApp.ReservedStrings.ToArray())
            {
                if (this.ReservedStrings.All(x => x.Key != appReservedString.ReservedStringDeviceName))
                {
                    foundApp.ReservedStrings.Remove(appReservedString);
                }
            }

        }

        /// <summary>
        /// Stored lists are matched by ListType, and entries with an empty ListName are removed.
        /// ListName and ListRowCount are copied only when a stored list is created.
        /// </summary>
        private static void VerifyList(ApplicationInformation foundApp, System.Collections.Generic.KeyValuePair<string, HardwareList> hardwareList)
        {
            IxtaTix.ObjectModel.Framework.Utility.Arg.ValidateNotNull("foundApp", foundApp);
            IxtaTix.ObjectModel.Framework.Utility.Arg.ValidateNotNull("hardwareList", hardwareList);
            var supported = IsSupportedByHardwareDefinition(ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName, hardwareList.Value.ExcludedHardware, hardwareList.Value.IncludedHardware, hardwareList.Value.OnlyInAllRelease);

            // look for duplicates in App Lists
            ApplicationList appList = null;
            // Snapshot because entries are removed while iterating.
            foreach (var applist in foundApp.ApplicationLists.ToArray())
            {
                if (applist.ListType == hardwareList.Value.ListType)
                {
                    if (supported)
                    {
                        appList = applist;
                    }
                    else
                    {
                        foundApp.ApplicationLists.Remove(applist);
                        // When unsupported, appList stays null for the whole loop, because it is
                        // only assigned in the supported branch.
                        appList = null;
                    }
                }
                else if (string.IsNullOrEmpty(applist.ListName))
                {
                    appList = null;
                    foundApp.ApplicationLists.Remove(applist);
                }
            }
            if (supported)
            {
                if (appList == null)
                {

                    appList = new IxtaTix.ObjectModel.Programming.ApplicationList() { ListName = hardwareList.Value.ListName, ListType = hardwareList.Value.ListType, ListRowCount = hardwareList.Value.ListRowCount };
                    foundApp.ApplicationLists.Add(appList);
                }

            }


            // see if it exists in the configuration
            var foundConfigList = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FirstOrDefault(x => appList != null && x.ListManagerType == appList.ListType);
            if (supported)
            {
                if (foundConfigList == null)
                {
                    foundConfigList = new ListDefinition() { Name = hardwareList.Value.ListName, ListManagerType = hardwareList.Value.ListType, RowCount = hardwareList.Value.ListRowCount, GroupName = foundApp.HardwareApplication.ApplicationDescription };
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.Add(foundConfigList);

                }
            }
            // Owner is set here only on the supported path, where appList is always non-null.
            if (foundConfigList != null)
            {
                foundConfigList.Owner = foundApp.GuidAsString;
            }
        }

        /// <summary>
        /// The tar path is the lowercased name between slashes; for example, "Audio" gives
        /// "/audio/". Elapsed milliseconds are written to the console.
        /// </summary>
        internal void GenerateDeviceConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, List<FileDefinition> newList)
        {
            var sw = new Stopwatch(); sw.Start();
            this.OnGenerateConfiguration(configuration, serializer, "/" + this.ApplicationName.ToLower() + "/", newList);
            sw.Stop(); Console.WriteLine("Generating Backend Data - " + ApplicationName + " " + sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Empty by default; overrides receive the tar path and can add entries to newList.
        /// </summary>
        protected virtual void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {

        }

        /// <summary>
        /// For each supported reserved string, a warning is added when the hardware needs more
        /// characters than the configured string allows. Reserved strings missing from the
        /// configuration produce no item.
        /// </summary>
        public virtual void Validate(ValidationItemCollection validationItems)
        {
            foreach (var reservedString in ReservedStrings)
            {
                var supported = IsSupportedByHardwareDefinition(ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName, reservedString.Value.ExcludedHardware, reservedString.Value.IncludedHardware, reservedString.Value.OnlyInAllRelease);
                if (supported)
                {
                    var foundReservedString = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.Name == reservedString.Value.Name);
                    if (foundReservedString != null && reservedString.Value.StringLength > foundReservedString.StringLength)
                    {
                        validationItems.Add(new ValidationError("String length less than  \"" + foundReservedString.GetMaxReservedStringLength() + "\". Correct the value.", "Compile Validation", ErrorLevel.Warning, this));
                    }
                }
            }
        }


        /// <summary>
        /// Throws ArgumentNullException for a null configuration. Otherwise builds a root element
        /// named myName + header and an App child, and appends the Actions, Events, Triggers and
        /// Variables sections to the root, beside App rather than inside it.
        /// </summary>
        internal static byte[] GenerateXml(ConfigurationRoot configuration, String myName, String header)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            XmlDocument document = GenerateConfigDocument(myName, header, configuration);
            var docRoot = document.DocumentElement;

            var root = XmlUtilities.AddXmlElement(docRoot, "App");


            // Only the first application named myName is written. When none matches, App has no
            // attributes and no sections are added.
            foreach (var app in configuration.ProgrammingConfiguration.Applications)
            {
                if (app.ApplicationName == myName)
                {
                    // The id is the application's 1-based position; the third application in the
                    // list gets id "3".
                    var index = configuration.ProgrammingConfiguration.Applications.IndexOf(app) + 1;
                    XmlUtilities.AddXmlAttribute(root, "id", index.ToString());
                    XmlUtilities.AddXmlAttribute(root, "name", myName);
                    BuildApps(myName, docRoot, app);
                    BuildEvents(myName, configuration, docRoot, app);
                    var triggers = GetTriggers(myName, configuration);
                    BuildTriggers(myName, configuration, docRoot, triggers);
                    BuildVariables(configuration, docRoot, app);

                    break;
                }
            }
            // UTF-8 bytes of the serialized document; GetBytes writes no byte order mark.
            return new UTF8Encoding().GetBytes(document.OuterXml);
        }

        /// <summary>
        /// The id is the entry's 1-based position within curApp.Variables. Entries whose
        /// MappedVariable resolves to no Variable are skipped, so ids can jump: if the second of
        /// three is unresolved, the ids are 1 and 3.
        /// </summary>
        private static void BuildVariables(ConfigurationRoot configPV750, XmlElement root, ApplicationInformation curApp)
        {
            if (curApp.Variables.Count > 0)
            {
                XmlElement variables = XmlUtilities.AddXmlElement(root, "Variables");
                foreach (ApplicationVariable v in curApp.Variables)
                {
                    var variable = configPV750.ProgrammingConfiguration.Variables.FindByKey(v.MappedVariable) as Variable;
                    if (variable != null)
                    {
                        var xv = XmlUtilities.AddXmlElement(variables, "Variable");
                        XmlUtilities.AddXmlAttribute(xv, "id", (curApp.Variables.IndexOf(v) + 1).ToString());
                        XmlUtilities.AddXmlAttribute(xv, "name", v.VariableDeviceName);
                        XmlUtilities.AddXmlAttribute(xv, "var", variable.NameIdentifier);
                    }
                }
            }
        }

        private static void BuildTriggers(String myName, ConfigurationRoot configPV750, XmlElement root, List<Trigger> triggerList)
        {
            // An application named CCM always gets a Triggers element, even when it has no
            // triggers.
            if (triggerList.Count > 0 || myName == "CCM")
            {
                XmlElement triggers = XmlUtilities.AddXmlElement(root, "Triggers");
                XmlUtilities.AddXmlAttribute(triggers, "channel", TRIGGER_CHANNEL);
                foreach (var t in triggerList)
                {
                    var xt = XmlUtilities.AddXmlElement(triggers, "Trigger");
                    // The id is the trigger's 1-based position in the configuration's full
                    // Triggers list, not in the filtered list, so ids keep their
                    // configuration-wide values.
                    XmlUtilities.AddXmlAttribute(xt, "id", (configPV750.ProgrammingConfiguration.Triggers.IndexOf(t) + 1).ToString());
                    XmlUtilities.AddXmlAttribute(xt, "name", t.TriggerName);
                }
            }
        }

        /// <summary>
        /// Selects triggers whose name text before the first '.' equals myName; "Audio.Start"
        /// belongs to "Audio", and a name with no dot is compared whole.
        /// </summary>
        private static List<Trigger> GetTriggers(String myName, ConfigurationRoot configPV750)
        {
            List<Trigger> list = new List<Trigger>();
            foreach (var item in configPV750.ProgrammingConfiguration.Triggers)
            {
                if (item.TriggerName.Split('.')[0] == myName)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// With mapped events, each resolved one is written with its ObjectId and device name. With
        /// none, the method falls back to configuration events whose name prefix before the first
        /// '.' equals myName, written with their full names.
        /// </summary>
        private static void BuildEvents(String myName, ConfigurationRoot configPV750, XmlElement root, ApplicationInformation curApp)
        {
            if (curApp.Events.Count > 0)
            {
                XmlElement events = XmlUtilities.AddXmlElement(root, "Events");
                XmlUtilities.AddXmlAttribute(events, "channel", EVENT_CHANNEL);

                foreach (var v in curApp.Events)
                {
                    var eventItem = configPV750.ProgrammingConfiguration.Events.FindByKey(v.MappedEvent) as ConfigurationEventBase;
                    if (eventItem != null)
                    {
                        var xv = XmlUtilities.AddXmlElement(events, "Event");
                        XmlUtilities.AddXmlAttribute(xv, "id", eventItem.ObjectId.ToString());
                        XmlUtilities.AddXmlAttribute(xv, "name", v.EventDeviceName);
                    }
                }
            }
            else
            {

                List<ConfigurationEventBase> elist = new List<ConfigurationEventBase>();
                foreach (var item in configPV750.ProgrammingConfiguration.Events)
                {
                    if (item.Name.Split('.')[0] == myName)
                    {
                        elist.Add(item);
                    }
                }
                // As with triggers, an application named CCM always gets an Events element in the
                // fallback branch.
                if (elist.Count > 0 || myName == "CCM")
                {
                    XmlElement events = XmlUtilities.AddXmlElement(root, "Events");
                    XmlUtilities.AddXmlAttribute(events, "channel", EVENT_CHANNEL);
                    foreach (var e in elist)
                    {
                        var xe = XmlUtilities.AddXmlElement(events, "Event");
                        XmlUtilities.AddXmlAttribute(xe, "id", e.ObjectId.ToString());
                        XmlUtilities.AddXmlAttribute(xe, "name", e.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the Actions section, with channel myName + "Action" and each action's ObjectId as
        /// id; no element is written when there are no actions.
        /// </summary>
        private static void BuildApps(String myName, XmlElement docRoot, ApplicationInformation curApp)
        {
            if (curApp.AppActions.Count > 0)
            {
                XmlElement actions = XmlUtilities.AddXmlElement(docRoot, "Actions");
                XmlUtilities.AddXmlAttribute(actions, "channel", myName + "Action");
                foreach (var act in curApp.AppActions)
                {
                    var xa = XmlUtilities.AddXmlElement(actions, "Action");
                    XmlUtilities.AddXmlAttribute(xa, "id", act.ObjectId.ToString());
                    XmlUtilities.AddXmlAttribute(xa, "name", act.ActionName);
                }
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null configuration. The "version" attribute carries
        /// the configuration's name, and "xml-date" is today's local date formatted as yyyy-MM-dd.
        /// </summary>
        public static XmlDocument GenerateConfigDocument(string myName, string header, ConfigurationRoot configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            XmlDocument document = new XmlDocument();
            XmlElement docRoot = document.CreateElement(myName + header);
            document.AppendChild(docRoot);
            XmlUtilities.AddXmlAttribute(docRoot, "CT-version", EntityDataSerializer.VersionNumber());
            XmlUtilities.AddXmlAttribute(docRoot, "createdBy", "replaceme@configtool.example");
            XmlUtilities.AddXmlAttribute(docRoot, "version", configuration.ConfigurationName);
            DateTime myDate = System.DateTime.Today;
            XmlUtilities.AddXmlAttribute(docRoot, "xml-date", myDate.ToString("yyyy-MM-dd"));
            return document;
        }


        /// <summary>
        /// Retrieves a list of valid actions based on the action data type.
        /// </summary>
        /// <param name="actionDataType">The action data type.</param>
        /// <returns></returns>
        public virtual Framework.ConfigListItemCollection GetActionList(string actionDataType)
        {
            // EMPTY_TYPE is the return
            if (actionDataType == EMPTY_TYPE || string.IsNullOrEmpty(actionDataType))
            {
                // Null, empty or EMPTY_TYPE input yields a single item with EMPTY_TYPE as its
                // text, an empty value and 0.
                var list = new IxtaTix.ObjectModel.Framework.ConfigListItemCollection();
                list.Add(new ConfigListItem(EMPTY_TYPE, string.Empty, 0));
                return list;
            }
            // Any other data type gives null unless a subclass overrides this.
            return null;
        }

        public virtual void GatherImages(ConfigurationRoot config, ImagesList images)
        {
            // nothing to do by default.
        }

        public virtual void GatherStrings(ConfigurationRoot configurationRoot, StringsList strings)
        {
            // nothing to do by default.
        }

        public virtual void GatherFonts(ConfigurationRoot configurationRoot, FontsList fonts)
        {
            //nothing to do by default
        }

        protected Framework.EntityBase GetAppData()
        {
            // Returns the data entity of the first stored application with this name, or null when
            // none exists yet, for example before Verify has created one.
            foreach (var app in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications)
            {
                if (app.ApplicationName == this.ApplicationName)
                {
                    return app.ApplicationDataEntity;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the action value list.
        /// </summary>
        /// <param name="appInfo">Hardware definition of the application</param>
        /// <returns>System.Collections.Generic.List{ApplicationAction}.</returns>
        public virtual List<ApplicationAction> GetActionValueList(ApplicationInformation appInfo)
        {
            if (appInfo == null) { return null; }
            // Returns a new list sorted by ActionName; reordering or editing that list leaves
            // AppActions unchanged.
            return appInfo.AppActions.OrderBy(n => n.ActionName).ToList();
        }

        /// <summary>
        /// Gets a list of exports for the application
        /// </summary>
        /// <param name="applicationInformation"></param>
        /// <returns></returns>
        public virtual List<EntityBase> GetExportObjects(ApplicationInformation applicationInformation)
        {
            // A fresh empty list on every call.
            return new List<EntityBase>();
        }

        /// <summary>
        /// Sets the export objects for the application
        /// </summary>
        /// <param name="applicationInformation"></param>
        public virtual void SetExportObjects(ApplicationInformation applicationInformation, List<ExportImportItem> items)
        {
        }

        /// <summary>
        /// Processes an individual import item for the Application
        /// </summary>
        /// <param name="applicationInformation"></param>
        /// <param name="importItem"></param>
        public virtual ExportImportItem ProcessImportItem(ApplicationInformation applicationInformation, EntityBase item)
        {
            return null;
        }

        // added for validating all screens that are using these components.
        public static void AddAllLCPHardwareList(string definitionName)
        {
            // The name is trimmed, and concatenating with the initial null gives "Name ".
            // Duplicates are not checked, so adding "A" twice yields "A A ".
            AllLCPHardwareList = AllLCPHardwareList + definitionName.Trim() + " ";
        }

        public static void AddPowerCoreHardwareList(string definitionName)
        {
            // Same trimming and trailing-space append as AddAllLCPHardwareList.
            PowerCoreHardwareList = PowerCoreHardwareList + definitionName.Trim() + " ";
        }

        public static void AddM2HardwareList(string definitionName)
        {
            // Same trimming and trailing-space append as AddAllLCPHardwareList.
            M2HardwareList = M2HardwareList + definitionName.Trim() + " ";
        }

        public static void AddE2HardwareList(string definitionName)
        {
            // Same trimming and trailing-space append as AddAllLCPHardwareList.
            E2HardwareList = E2HardwareList + definitionName.Trim() + " ";
        }
    }
}
