namespace IxtaTix.ObjectModel.Programming;

using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming.Structures;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;
using IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;
using IxtaTix.ObjectModel.Applications;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Specialized;
using System.Diagnostics;

/// <summary>
/// Entity root for programming data that also exposes an UndoStack through IUndoManager; each
/// collection property is backed by one of the static EntityProperty keys, and some keys carry
/// SerializerFormats flags that tie those collections to particular output formats.
/// </summary>
public class ProgrammingConfiguration : EntityBase, IUndoManager
{
    #region Public Constants

    /// <summary>
    /// The configuration class
    /// </summary>
    public static readonly EntityClass ProgrammingConfigurationClass = new EntityClass("ProgrammingConfiguration");

    /// <summary>
    /// The log files property
    /// </summary>
    public static readonly EntityProperty LogFilesProperty = new EntityProperty(100, "LogFiles", SerializerFormats.ConfigToolFormat);

    /// <summary>
    /// The applications property
    /// </summary>
    public static readonly EntityProperty ApplicationsProperty = new EntityProperty(101, "Applications");

    /// <summary>
    /// The triggers property
    /// </summary>
    public static readonly EntityProperty TriggersProperty = new EntityProperty(102, "Triggers");

    /// <summary>
    /// The scripts property
    /// </summary>
    public static readonly EntityProperty ScriptsProperty = new EntityProperty(103, "Scripts", SerializerFormats.ConfigToolFormat);

    /// <summary>
    /// The state machines property
    /// </summary>
    public static readonly EntityProperty StateMachinesProperty = new EntityProperty(105, "StateMachines");

    /// <summary>
    /// The variables property
    /// </summary>
    public static readonly EntityProperty VariablesProperty = new EntityProperty(106, "Variables");

    /// <summary>
    /// The events property
    /// </summary>
    public static readonly EntityProperty EventsProperty = new EntityProperty(107, "Events");

    /// <summary>
    /// The reserved strings property
    /// </summary>
    public static readonly EntityProperty ReservedStringsProperty = new EntityProperty(108, "ReservedStrings");

    /// <summary>
    /// The action data property
    /// </summary>
    public static readonly EntityProperty ActionDataProperty = new EntityProperty(111, "ActionData", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

    /// <summary>
    /// The activities property
    /// </summary>
    public static readonly EntityProperty ActivitiesProperty = new EntityProperty(112, "Activities");

    /// <summary>
    /// The lists
    /// </summary>
    public static readonly EntityProperty ListsProperty = new EntityProperty(113, "Lists", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);


    /// <summary>
    /// The programming configuration file path
    /// </summary>
    public const string ProgrammingFilePath = "ProgrammingConfiguration/ProgrammingConfiguration.xml";

    #endregion


    #region Public Properties

    /// <summary>
    /// Gets the storyboard events.
    /// </summary>
    /// <value>
    /// The storyboard events.
    /// </value>
    public EntityCollection<StoryboardEvent> StoryboardEvents
    {
        // Looks up the Storyboard application in the current configuration's Applications (not
        // necessarily this instance's), matching ApplicationName against the enum name, and takes
        // its ApplicationDataEntity as StoryboardData. The lookup repeats on every get, so code
        // that calls Count() and the indexer in a loop repeats it each time.
        get {
            var storyboardData = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == ApplicationTypes.Storyboard.ToString())?.ApplicationDataEntity as StoryboardData;
            if(storyboardData != null) {
                return storyboardData.StoryboardEvents;
            }

            // With no Storyboard application, or data of another type, a new empty collection is
            // returned on each call; items added to it are kept nowhere.
            return new EntityCollection<StoryboardEvent>();
        }
    }
    /// <summary>
    /// List of actions applied to the device.
    /// </summary>
    public EntityCollection<ApplicationDataBase> ActionData
    {
        // Backed by ActionDataProperty, whose key is flagged for the ConfigTool and large-device
        // formats.
        get => GetValue<EntityCollection<ApplicationDataBase>>(ActionDataProperty);
        set => SetValue(ActionDataProperty, value);
    }

    /// <summary>
    /// Lists Of Variables
    /// </summary>
    public EntityCollection<ListDefinition> Lists
    {
        get => GetValue<EntityCollection<ListDefinition>>(ListsProperty);
        set => SetValue(ListsProperty, value);
    }
    /// <summary>
    /// Sequential Activities
    /// </summary>
    public EntityCollection<SequentialActivity> Activities
    {
        get => GetValue<EntityCollection<SequentialActivity>>(ActivitiesProperty);
        set => SetValue(ActivitiesProperty, value);
    }

    /// <summary>
    /// Reserved Strings
    /// </summary>
    public EntityCollection<ReservedString> ReservedStrings
	{
		get => GetValue<EntityCollection<ReservedString>>(ReservedStringsProperty);
		set => SetValue(ReservedStringsProperty, value);
	}

    /// <summary>
    /// Undo manager if this class supports it.
    /// </summary>
    public UndoStack UndoManager { get; set; }

    /// <summary>
    /// Gets the parent configuration.
    /// </summary>
    /// <value>
    /// The parent configuration.
    /// </value>
    public ConfigurationRoot ParentConfiguration { get; private set; }


    /// <summary>
    /// Log file descriptions
    /// </summary>
    public EntityCollection<LogFile> LogFiles
    {
        get => GetValue<EntityCollection<LogFile>>(LogFilesProperty);
        set => SetValue(LogFilesProperty, value);
    }

    /// <summary>
    /// The List of Events for the configuration
    /// </summary>
    public EntityCollection<ConfigurationEventBase> Events
    {
        get => GetValue<EntityCollection<ConfigurationEventBase>>(EventsProperty);
        set => SetValue(EventsProperty, value);
    }

    /// <summary>
    /// List of Applications currently used in the program
    /// </summary>
    public EntityCollection<ApplicationInformation> Applications
    {
        get => GetValue<EntityCollection<ApplicationInformation>>(ApplicationsProperty);
        set => SetValue(ApplicationsProperty, value);
    }

    /// <summary>
    /// List of Scripts
    /// </summary>
    public EntityCollection<Script> Scripts
    {
        get => GetValue<EntityCollection<Script>>(ScriptsProperty);
        set => SetValue(ScriptsProperty, value);
    }

    /// <summary>
    /// List of triggers in the configuration
    /// </summary>
    public EntityCollection<Trigger> Triggers
    {
        get => GetValue<EntityCollection<Trigger>>(TriggersProperty);
        set => SetValue(TriggersProperty, value);
    }

    /// <summary>
    /// List of variables in the configuration
    /// </summary>
    public EntityCollection<Variable> Variables
    {
        get => GetValue<EntityCollection<Variable>>(VariablesProperty);
        set => SetValue(VariablesProperty, value);
    }

    /// <summary>
    /// List of statemachines in the configuration
    /// </summary>
    public EntityCollection<StateMachine> StateMachines
    {
        get => GetValue<EntityCollection<StateMachine>>(StateMachinesProperty);
        set => SetValue(StateMachinesProperty, value);
    }

    /// <summary>
    /// Gets the last loaded configuration data.
    /// </summary>
    public byte[] LastConfiguration { get; private set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ProgrammingConfiguration"/> class.
    /// </summary>
    public ProgrammingConfiguration()
    {
        // Every collection starts empty rather than null, so validation and packing can enumerate
        // them on a new instance without null checks.
        LogFiles = new EntityCollection<LogFile>();
        Applications = new EntityCollection<ApplicationInformation>();
        Triggers = new EntityCollection<Trigger>();
        StateMachines = new EntityCollection<StateMachine>();
        Variables = new EntityCollection<Variable>();
        Events = new EntityCollection<ConfigurationEventBase>();
        Scripts = new EntityCollection<Script>();
        ReservedStrings = new EntityCollection<ReservedString>();
        Lists = new EntityCollection<ListDefinition>();
        Activities = new EntityCollection<SequentialActivity>();
        ActionData = new EntityCollection<ApplicationDataBase>();
    }

    #endregion

    /// <summary>
    /// Finds the variable.
    /// </summary>
    /// <param name="variableID">The variable identifier.</param>
    /// <returns>A Variable leave this null if you need the Variable Maps to be pushed to the variable properties</returns>
    public Variable FindVariable(string variableID)
    {
        // Global variables are searched first through the static Variable.FindVariable, so a
        // global variable hides a local variable with the same identifier.
        var globalVariable = Variable.FindVariable(variableID);
        if(globalVariable != null) {
            return globalVariable;
        }
        // Then each activity's LocalVariables is searched in Activities order; the first activity
        // holding the key wins, and a found item that is not a Variable becomes null through the
        // as cast and the search goes on.
        foreach(var activity in Activities) {
            var localVariable = activity.LocalVariables.FindByKey(variableID) as Variable;
            if(localVariable != null) {
                return localVariable;
            }
        }
        // Null when neither the global lookup nor any activity knows the identifier, including
        // when Activities is empty.
        return null;
    }

    /// <summary>
    /// Called when a Validate message is received.  Returns all errors found in validation
    /// </summary>
    /// <param name="validationItems">The validation items.</param>
    /// <param name="cancellationTokenSource"></param>
    protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
    {
        // A null collection leaves nowhere to report, so nothing is checked.
        if(validationItems == null) {
            return;
        }

        //Dictionary needed to look up Guids
        var eventDictionary = new Dictionary<string, ConfigurationEventBase>();
        // StringCollection.Contains is a linear search, so this duplicate check grows with the
        // square of the event count.
        var eventNames = new StringCollection();
        string disabledEventGuid = ConfigurationEventBase.DISABLED_EVENT_GUID;
        // First pass: reports repeated display names, builds the Guid-to-event map that
        // ValidateStateMachines uses later, and lets each event validate itself.
        foreach(ConfigurationEventBase configurationEvent in Events) {
            if(cancellationTokenSource?.IsCancellationRequested == true)
            {
                // Cancellation returns at once, leaving validationItems with whatever was found so
                // far; every later stage of this method checks and returns the same way, so the
                // caller gets a partial list and no separate signal.
                return;
            }
            // Only the second and later events with a given name are reported. For names A, B, A
            // the third event is flagged and the first is not.
            if(!eventNames.Contains(configurationEvent.Name)) {
                eventNames.Add(configurationEvent.Name);
            } else {
                validationItems.Add(new ValidationError("There is more than 1 event with the name \"" + configurationEvent.Name +
                                                        "\".  Rename one of them to avoid confusion.", "Compile Validation", ErrorLevel.Critical, configurationEvent));
            }

            // Dictionary.Add throws ArgumentException if two events share the same GuidAsString,
            // so this pass relies on event Guids being unique.
            eventDictionary.Add(configurationEvent.GuidAsString, configurationEvent);
            configurationEvent.Validate(validationItems);
        }
        // The collection is reset so the second pass checks NameIdentifier values separately from
        // display names.
        eventNames = new StringCollection();
        int timerCount = 0;
        ConfigurationEventBase lastEvent = null;

        //Check for Duplicate Identifier names, Plus check for Timer conflicts on the events
        foreach(ConfigurationEventBase configurationEvent in Events)
        {
            if(!eventNames.Contains(configurationEvent.NameIdentifier))
            {
                eventNames.Add(configurationEvent.NameIdentifier);
            } else
            {
                validationItems.Add(new ValidationError("There is more than 1 event with the identifier \"" + configurationEvent.NameIdentifier +
                                                        "\".  Rename one of them to avoid confusion.", "Compile Validation", ErrorLevel.Critical, configurationEvent));
            }

            // Counts timers whose DurationConstant equals exactly 10 across all events and
            // remembers the event that owns the last one seen.
            foreach(EventTimer timer in configurationEvent.Timers)
            {
                if(timer.DurationConstant == 10)
                {
                    timerCount++;
                    lastEvent = configurationEvent;
                }
            }
        }


        // One such timer passes; with two or more, on the same event or on different ones, a
        // single error is raised against the last event that had one.
        if(timerCount > 1)
        {
            validationItems.Add(new ValidationError(
                "There is more than 1 event with a timer less than 10ms.   Only one 10ms timer is allowed",
                "Event Validation", ErrorLevel.Critical, lastEvent));
        }


        //Validate the StateMachines
        ValidateStateMachines(validationItems, eventDictionary, disabledEventGuid);

        //Don't go any further if they hit cancel
        if(cancellationTokenSource?.IsCancellationRequested == true)
        {
            return;
        }


        //Checks for Variable
        ValidateVariables(validationItems);

        //Don't go any further if they hit cancel
        if(cancellationTokenSource?.IsCancellationRequested == true)
        {
            return;
        }


        //Checks For ConfigEvents
        ValidateEvents(validationItems);

        //Don't go any further if they hit cancel
        if(cancellationTokenSource?.IsCancellationRequested == true)
        {
            return;
        }


        //Checks for Lists
        ValidateLists(validationItems);

        //Don't go any further if they hit cancel
        if(cancellationTokenSource?.IsCancellationRequested == true)
        {
            return;
        }


        //Checks for Reserved strings
        ValidateReservedStrings(validationItems);

        //Don't go any further if they hit cancel
        if(cancellationTokenSource?.IsCancellationRequested == true)
        {
            return;
        }


        // Script checks at this point cover only duplicate names; content checks and compilation
        // follow later, after the expression and storyboard stages.
        ValidateScripts(validationItems);
        //Don't go any further if they hit cancel
        if(cancellationTokenSource?.IsCancellationRequested == true)
        {
            return;
        }


        // Activities and then lists validate themselves; cancellation is checked before each item,
        // so a long collection can be abandoned midway.
        foreach(SequentialActivity activity in Activities)
        {
            //Don't go any further if they hit cancel
            if(cancellationTokenSource?.IsCancellationRequested == true)
            {
                return;
            }
            activity.Validate(validationItems);
        }

        foreach(ListDefinition list in Lists)
        {
            //Don't go any further if they hit cancel
            if(cancellationTokenSource?.IsCancellationRequested == true)
            {
                return;
            }
            list.Validate(validationItems);
        }

        // Gathers every IExpression entity in the current configuration and builds an evaluator
        // for each; an invalid expression shows up as an exception from building or from
        // processing its UI equation.
        foreach(IExpression expression in ConfigurationService.CurrentConfiguration.GatherEntities(typeof(IExpression), false, false)) 
        {
            //Don't go any further if they hit cancel
            if(cancellationTokenSource?.IsCancellationRequested == true)
            {
                return;
            }

             try {
                    var ev = ExpressionManagement.CreateExpressionEvaluator(expression, true);

                    //Validate UI Equations
                    if (!string.IsNullOrEmpty(expression.UIExpression)) {
                        ev.ProcessEquation(expression.UIExpression);
                    }
            }
            catch(Exception ex) {
                // Only ExpressionException and InvalidOperationException produce errors;
                // exceptions of other types are caught here and the expression gets no report.
                if(ex is ExpressionException || ex is InvalidOperationException) {
                    var named = expression as IHasName;
                    var expressionLine = expression as Expression;
                    var expressionName = named != null ? named.Name : string.Empty;
                    // For an Expression its Description replaces any IHasName name, even when that
                    // Description is empty; an empty result falls back to the parent entity's type
                    // name, which relies on every IExpression being an EntityBase.
                    expressionName = expressionLine != null ? expressionLine.Description : expressionName;
                    if(string.IsNullOrEmpty(expressionName)) {
                        expressionName = ((EntityBase)expression).Parent.GetType().Name;
                    }

                    // Other IExpression types are reported against themselves; an Expression is
                    // reported against its nearest enclosing event, else its state, else its
                    // ActionActivity, else its direct parent.
                    if (expressionLine == null) {
                        validationItems.Add(new ValidationError("Error in expression " + expressionName + ".  Expression is not valid", "Expression", ErrorLevel.Critical, (EntityBase)expression));
                    }
                    else {
                        var configEvent = expressionLine.GetParent<ConfigurationEventBase>();
                        var state = expressionLine.GetParent<State>();
                        var activityData = expressionLine.GetParent<ActionActivity>();
                        if (configEvent != null)
                        {
                            validationItems.Add(new ValidationError("Error in expression " + expressionName + ".  Expression is not valid", "Expression",ErrorLevel.Critical, configEvent));
                        }
                        else if (state != null) {
                            validationItems.Add(new ValidationError("Error in expression " + expressionName + ".  Expression is not valid", "Expression", ErrorLevel.Critical, state));
                        }
                        else if (activityData != null) {
                            validationItems.Add(new ValidationError("Error in expression " + expressionName + ".  Expression is not valid", "Expression", ErrorLevel.Critical, activityData));
                        }
                        else {
                            validationItems.Add(new ValidationError("Error in expression " + expressionName + ".  Expression is not valid", "Expression", ErrorLevel.Critical, expressionLine.Parent));
                        }
                    }
                }
           }
        }


        #region Validate Scripting Function Exclusions

        // Collects the scripting functions that any hardware application marks as excluded for the
        // current device name; a function excluded by two applications is added twice and so
        // reported twice per script.
        var appsExcludedFunctions = new List<string>();
        foreach(HardwareApplication hardwareApplication in ConfigurationService.CurrentConfiguration.HardwareDefinition.Applications)
        {
            foreach(KeyValuePair<string, ScriptInfo> scriptInfo in hardwareApplication.ProgrammingFunctions)
            {
                if(scriptInfo.Value.ExcludedHardware != null)
                {
                    // The device name must be followed by a space inside ExcludedHardware, so a
                    // device named D1 matches only where the text contains "D1 ", including at its
                    // very end.
                    if(scriptInfo.Value.ExcludedHardware.Contains(ConfigurationService.CurrentConfiguration.DeviceName + " "))
                        appsExcludedFunctions.Add(scriptInfo.Key);
                }
            }
        }
        #endregion

        #region Validate StoryboardEvents
        //Event Validation
        for(int i = 0; i < StoryboardEvents.Count(); i++)
        {
            // Pairwise scan: each event is compared only with later ones, so each pair of
            // positions is examined once.
            for(int j = i + 1; j < StoryboardEvents.Count(); j++)
            {
                if(cancellationTokenSource?.IsCancellationRequested == true)
                {
                    return;
                }

                //Check for duplicate names
                if(StoryboardEvents[i].Name == StoryboardEvents[j].Name)
                {
                    var errorDesc = "There is more than 1 Storyboard Event with the name \"" + StoryboardEvents[i].Name +
                                    "\".  Rename one of them to avoid conflicts.";
                    // The check compares description strings, so a name used three times still
                    // yields one error: for A, A, A the pair (0, 1) reports, and at i = 1 the
                    // existing description stops the scan. The error is attached to the first
                    // event with that name.
                    if(validationItems.Any(item => item.Description == errorDesc))
                    {
                        break;
                    }

                    validationItems.Add(new ValidationError(errorDesc, "Storyboard", ErrorLevel.Critical, StoryboardEvents[i]));

                    //First one only
                    break;
                }
            }

            //Storyboard Events have actions that need to be validated
            StoryboardEvents[i].Validate(validationItems);
        }
        #endregion


        #region Validate Scripts For Usage       
        foreach(Script script in Scripts)
        {
            // These checks run on ScriptTextWithoutComments, so a name that appears only in a
            // comment is not reported; matching is by plain substring.
            if(script.ScriptTextWithoutComments.Contains("ListManagerLock")
                || script.ScriptTextWithoutComments.Contains("ListManagerUnlock"))
            {
                validationItems.Add(new ValidationError("List Manager Lock and Unlock functions are no longer supported or needed.  Please remove these calls",
                        "Script", ErrorLevel.Critical, script));
            }

            // Each entry of appsExcludedFunctions found in the text gives its own error,
            // regardless of how often the script uses that function.
            foreach(string excluded in appsExcludedFunctions)
            {
                if(script.ScriptTextWithoutComments.Contains(excluded))
                {
                    validationItems.Add(new ValidationError("The Scripting Function \"" + excluded + "\" is not supported on this hardware.",
                        "Script", ErrorLevel.Critical, script));
                }
            }


            // Event names are extracted from the full ScriptText, comments included, and each name
            // returned must equal the Name of some configuration event or an error is added for
            // it.
            foreach(string eventName in Script.FindEventNames(script.ScriptText))
            {
                if(Events.Where(item => item.Name == eventName).Count() == 0)
                {
                    validationItems.Add(new ValidationError("The Event \"" + eventName + "\" was not found.", "Script", ErrorLevel.Critical,
                        script));
                }
            }
        }
        #endregion


        #region Compile Script 

        //Do Final Validation -> Compile
        byte[] scriptFile = Script.GenerateScriptFile(ConfigurationService.CurrentConfiguration, true);
        // Compilation runs in two steps: the generated script file is pre-compiled and its errors
        // are parsed against the file bytes, then Script.Compile runs; both result sets are copied
        // into validationItems.
        ValidationItemCollection results = Script.ParseErrors(Script.PreCompile(scriptFile, cancellationTokenSource), scriptFile);
        foreach(ValidationError item in results)
        {
            validationItems.Add(item);
        }

        results.Clear();

        results = Script.Compile(cancellationTokenSource);
        foreach(ValidationError item in results)
        {
            validationItems.Add(item);
        }
        #endregion


        foreach(var application in Applications)
        {
            //Don't go any further if they hit cancel
            if(cancellationTokenSource?.IsCancellationRequested == true)
            {
                return;
            }

            // Each application in use validates itself after compilation, with cancellation still
            // checked before each one.
            application.Validate(validationItems);
        }

        #region Validate Screen Object NameIdentifiers used in Scripts
        // Counts, per NameIdentifier, how many screen objects carry that identifier and are
        // referenced in script code as ScreenObjectIDs.<identifier>.
        var nameIdentifiers = new Dictionary<string, int>();
        var scriptBuilder = new StringBuilder();

        foreach(Script script in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts)
        {
            scriptBuilder.AppendLine(script.ScriptTextWithoutComments);
        }


        // All scripts are joined first, so a reference in any script counts, and their comments
        // are already stripped.
        string scriptCodeOnly = scriptBuilder.ToString();
        // ScreenObjectList entries are ordered by DisplayValue and unwrapped from their Tag, which
        // must hold a ScreenObject or the cast throws.
        foreach(ScreenObject screenObject in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList.OrderBy(n => n.DisplayValue)
            .Select(n => (ScreenObject)n.Tag))
        {
            if(scriptCodeOnly.Contains("ScreenObjectIDs." + screenObject.NameIdentifier))
            {
                //Add variable to list
                if(nameIdentifiers.ContainsKey(screenObject.NameIdentifier) == false)
                {
                    nameIdentifiers[screenObject.NameIdentifier] = 1;
                } else
                {
                    // A count above one means several screen objects share an identifier that
                    // scripts use: two objects named Speed plus ScreenObjectIDs.Speed in any
                    // script give a count of 2.
                    nameIdentifiers[screenObject.NameIdentifier]++;
                }
            }
        }

        // Every screen object bearing such an identifier is flagged, so a count of 2 adds two
        // errors, one per object.
        foreach(KeyValuePair<string, int> screenObjectItem in nameIdentifiers.Where(x => x.Value > 1))
        {
            foreach(ScreenObject screenObject in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList.OrderBy(n => n.DisplayValue)
            .Select(n => (ScreenObject)n.Tag))
            {
                if(screenObject.NameIdentifier == screenObjectItem.Key)
                {
                    validationItems.Add(new ValidationError(
                            "The name " + screenObjectItem.Key + " is used in scripting and refers to more than one Screen Item",
                            "Script", ErrorLevel.Critical, screenObject));
                }
            }
        }
        #endregion

        #region Validate Variable Ordinals
        //any variable still without an ordinal
        foreach(Variable v in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables)
        {
            // A negative Ordinal marks a variable with no ordinal;
            // ConstructProgrammingConfiguration assigns ordinals on load, and the message directs
            // the user to save and reopen.
            if(v.Ordinal < 0)
            {
                validationItems.Add(new ValidationError(
                        "Variable without ordinal assigned."+"  Save and reopen the configuration.",
                        "Variable Validation", ErrorLevel.Critical, v));
            }
        }

        #endregion
    }

    #region Custom Validation Function Calls

    /// <summary>
    /// Validate Events.
    /// </summary>
    /// <param name="validationItems">The validation items.</param>
    private void ValidateEvents(ValidationItemCollection validationItems)
    {

        // Collects the event descriptions supplied by the applications currently in the
        // configuration.
        var eventresults = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.SelectMany(x => x.Events)
            .Select(x => x.EventDescription).ToList();

        // Collects the event names declared by every application in every loaded hardware
        // definition, whether in use or not.
        var eventdescriptions = HardwareDefinitionBase.Definitions.SelectMany(x => x.Value.Applications).SelectMany(x => x.Events)
            .Select(x => x.Value.EventName).ToList();

        // Except leaves, without duplicates, the hardware-declared names that no in-use
        // application supplies. Example: definitions declare Ignition and Door and the in-use
        // applications supply Ignition, so Door remains and a configuration event named Door gets
        // a warning.
        eventresults = eventdescriptions.Except(eventresults).ToList();

        // Matching is by event Name, so user events whose names appear in no hardware definition
        // are never warned about here.
        foreach(ConfigurationEventBase configEvent in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(x => eventresults.Contains(x.Name)).ToList())
        {
            var item = new ValidationError("The event  \"" + configEvent.Name +
                                           "\" was part of an application that no longer needs it.  Rename this event if it is being used.  Delete if no longer needed",
                "Hardware Change Validation", ErrorLevel.Warning, configEvent);
            validationItems.Add(item);
        }
    }

    /// <summary>
    /// Validate Lists.
    /// </summary>
    /// <param name="validationItems">The validation items.</param>
    private void ValidateLists(ValidationItemCollection validationItems)
    {
        // Uses the same scheme as ValidateEvents for lists: list names from hardware definitions
        // minus the list names that in-use applications supply.
        var listResults = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.SelectMany(x => x.ApplicationLists).Select(x => x.ListName);
        var listDescriptions = HardwareDefinitionBase.Definitions.SelectMany(x => x.Value.Applications).SelectMany(x => x.Lists).Select(x => x.Value.ListName);
        // These queries are deferred, so the Except is evaluated again for every Contains call in
        // the filter below.
        listResults = listDescriptions.Except(listResults);
        // Each configuration list whose Name remains gets a warning.
        foreach(ListDefinition list in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.Where(x => listResults.Contains(x.Name)))
        {
            ValidationError item = new ValidationError("The list  \"" + list.Name + "\" was part of an application that no longer needs it.  Rename this list if it is being used.  Delete if no longer needed."
                , "Hardware Change Validation", ErrorLevel.Warning, list);
            validationItems.Add(item);
        }
    }

    /// <summary>
    /// Validate Reserved Strings.
    /// </summary>
    /// <param name="validationItems">The validation items.</param>
    private void ValidateReservedStrings(ValidationItemCollection validationItems)
    {
        // Uses the same scheme for reserved strings, comparing the ReservedStringDescription of
        // in-use applications against Name from hardware definitions.
        var stringresults = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.SelectMany(x => x.ReservedStrings).Select(x => x.ReservedStringDescription);

        var stringDescriptions = HardwareDefinitionBase.Definitions.SelectMany(x => x.Value.Applications).SelectMany(x => x.ReservedStrings).Select(x => x.Value.Name);

        stringresults = stringDescriptions.Except(stringresults);

        // Each configuration reserved string whose Name remains gets one warning.
        foreach(ReservedString list in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(x => stringresults.Contains(x.Name)))
        {
            var item = new ValidationError("The ReservedString  \"" + list.Name + "\" was part of an application that no longer needs it.  Rename this string if it is being used.  Delete if no longer needed."
                , "Hardware Change Validation", ErrorLevel.Warning, list);
            validationItems.Add(item);
        }
    }

    /// <summary>
    /// Validate Variables.
    /// </summary>
    /// <param name="validationItems">The validation items.</param>
    private void ValidateVariables(ValidationItemCollection validationItems)
    {
        // First repeats the hardware-change check for variables, warning on configuration
        // variables whose Name is a hardware-declared variable name that no in-use application
        // supplies.
        var results = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.SelectMany(x => x.Variables)
            .Select(x => x.VariableDescription).ToList();

        var variableDescriptions = HardwareDefinitionBase.Definitions.SelectMany(x => x.Value.Applications)
            .SelectMany(x => x.Variables).Select(x => x.Value.VariableName).ToList();

        results = variableDescriptions.Except(results).ToList();

        foreach(Variable v in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(x => results.Contains(x.Name)).ToList())
        {
            var item = new ValidationError("The variable  \"" + v.Name +
                                           "\" was part of an application that no longer needs it.  Rename this variable if it is being used.  Delete if no longer needed."
                , "Hardware Change Validation", ErrorLevel.Warning, v);
            validationItems.Add(item);
        }


        // A single set holds both variable and enumeration identifiers, so an enumeration
        // identifier that matches any earlier variable or enumeration, in any variable, is
        // reported.
        var eventNames = new StringCollection();

        foreach(Variable variable in Variables)
        {
            // Names containing either of two control characters are rejected.
            if(!string.IsNullOrEmpty(variable.Name) &&
                (variable.Name.Contains('\u001F') || variable.Name.Contains('\u001E')))
            {
                validationItems.Add(new ValidationError(
                    "The variable  \"" + variable.Name +
                    "\" is not a valid identifier.  " + "Rename this variable to use only A-Z and period and underscore",
                    "Compile Validation", ErrorLevel.Critical, variable));
            }

            // A variable with no InputUnit is reported as having an invalid data type, and its
            // DataType is quoted in the message.
            if(variable.InputUnit == null)
            {
                validationItems.Add(new ValidationError(
                    "The variable \"" + variable.NameIdentifier + "\" has an invalid datatype of " + variable.DataType +
                    ".  Add a unit of measure or change the datatype on this variable.", "Compile Validation", ErrorLevel.Critical, variable));
            }

            //Check Variable duplicate names.
            if(!eventNames.Contains(variable.NameIdentifier))
            {
                eventNames.Add(variable.NameIdentifier);
            } else
            {
                // Identifiers are checked in Variables order, so only the second and later
                // variables with an identifier are reported.
                validationItems.Add(new ValidationError(
                    "There is more than 1 variable or variable enumeration with the identifier name \"" + variable.NameIdentifier +
                    "\".  Rename one of them to avoid conflicts.", "Compile Validation", ErrorLevel.Critical, variable));
            }

            // Enumeration identifiers are added after their variable's own identifier, so an
            // enumeration named like its own variable also counts as a conflict.
            foreach(VariableEnumeration variableEnumerationValue in variable.RealEnumerationList)
            {
                if(!eventNames.Contains(variableEnumerationValue.NameIdentifier))
                {
                    eventNames.Add(variableEnumerationValue.NameIdentifier);
                } else
                {
                    validationItems.Add(new ValidationError("The enumeration \"" + variableEnumerationValue.NameIdentifier + "\" conflicts with another enumeration or variable with the same name.   " +
                                                            "Variables and Enumerations must have unique names.", "Compile Validation", ErrorLevel.Critical, variable));
                }
            }


            //Next, look for duplicate Emuneration Values            
            if(variable.RealEnumerationList.Count > 1)
            {
                // Every pair i < j of enumeration entries with equal Value is reported: values 1,
                // 2, 1 give the pair (0, 2), and three equal values give three errors.
                for(int i = 0; i < variable.RealEnumerationList.Count - 1; i++)
                {
                    for(int j = i + 1; j < variable.RealEnumerationList.Count; j++)
                    {
                        if(variable.RealEnumerationList[i].Value == variable.RealEnumerationList[j].Value)
                        {
                            validationItems.Add(new ValidationError("The variable \"" + variable.NameIdentifier + "\" has duplicate enumeration values \"" +
                                                                    variable.RealEnumerationList[i].NameIdentifier + "\" and \"" +
                                                                    variable.RealEnumerationList[j].NameIdentifier + "\".", "Compile Validation", ErrorLevel.Critical, variable));
                        }
                    }
                }
            }

        }
    }


    /// <summary>
    /// Validate State Machines.
    /// </summary>
    /// <param name="validationItems">The validation items.</param>
    private void ValidateStateMachines(ValidationItemCollection validationItems, Dictionary<string, ConfigurationEventBase> events, string disabledEventGuid)
    {
        // Reports structural problems for each state machine; errors are attached to the machine
        // or to the state that holds the problem.
        foreach(StateMachine machine in StateMachines)
        {
            // A machine with no states fails; with exactly one state no initial state is required,
            // while with two or more an empty InitialState or the "(Empty)" placeholder fails.
            if(machine.States.Count == 0)
            {
                var item = new ValidationError("The state machine \"" + machine.Name + "\" has no states.  Add state(s) and assign an intial state to the state machine",
                    "Compile Validation", ErrorLevel.Critical, machine);
                validationItems.Add(item);
            }

            if(machine.States.Count > 1)
            {
                if(String.IsNullOrEmpty(machine.InitialState) || machine.InitialState == "(Empty)")
                {
                    var item = new ValidationError("The state machine \"" + machine.Name + "\" does not have an initial state.  Assign an intial state to the state machine",
                        "Compile Validation", ErrorLevel.Critical, machine);
                    validationItems.Add(item);
                }
            }


            foreach(State state in machine.States)
            {
                foreach(StateTransition transition in state.StateTransitions)
                {
                    // A transition is invalid when its MappedEvent is empty, equals the disabled
                    // event's Guid, or is not a key of the Guid map built in OnValidate's first
                    // pass; each bad transition gives its own error.
                    if(String.IsNullOrEmpty(transition.MappedEvent) ||
                       transition.MappedEvent == disabledEventGuid ||
                       !events.ContainsKey(transition.MappedEvent))
                    {
                        var item = new ValidationError("A transition on state \"" + state.StateName + "\" in state machine \"" +
                                                       machine.Name + "\" appears to have an invalid event", "Compile Validation", ErrorLevel.Critical, state);
                        validationItems.Add(item);
                    }
                }


                foreach(StateAction action in state.StateActions)
                {
                    // An action whose ActionData equals the disabled event Guid is reported as
                    // calling the Disabled event.
                    if(action.ActionData == disabledEventGuid)
                    {
                        var item = new ValidationError("An action on state \"" + state.StateName + "\" in state machine \"" +
                                                       machine.Name + "\" appears to called the event 'Disabled' Consider removing this action", "Compile Validation", ErrorLevel.Critical, state);
                        validationItems.Add(item);
                    }


                    // A description carrying the "(Data Not Found)" marker is reported, and an
                    // empty description is reported separately below.
                    if(action.ActionDescription.Contains("(Data Not Found)"))
                    {
                        var item = new ValidationError("An action on state \"" + state.StateName + "\" in state machine \"" +
                                                       machine.Name + "\" appears be invalid as its data is not found.   Please review this action.",
                            "Compile Validation", ErrorLevel.Critical, state);
                        validationItems.Add(item);
                    }

                    if(string.IsNullOrEmpty(action.ActionDescription))
                    {
                        var item = new ValidationError("An action on state \"" + state.StateName + "\" in state machine \"" +
                                                       machine.Name + "\" appears be invalid as its data is blank.   Please review this action.",
                            "Compile Validation", ErrorLevel.Critical, state);
                        validationItems.Add(item);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Validate Scripts.
    /// </summary>
    /// <param name="validationItems">The validation items.</param>
    private void ValidateScripts(ValidationItemCollection validationItems)
    {
        //Check for Duplicate scripts
        foreach(var duplicate in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts.Select(x => x.Name).ToList()
            .GroupBy(x => x)
            .Where(g => g.Count() > 1)
            .Select(g => g.Key).ToList()) {
            // Names are grouped first, so a name shared by three scripts gives one warning; no
            // entity is attached to the error, so it does not point at a particular script.
            var item = new ValidationError("The Script \"" + duplicate.ToString() + "\" was a duplicate script name, Rename this script if it is being used.", "Script", ErrorLevel.Warning);
            validationItems.Add(item);
        }
    }

    /// <summary>
    /// Method called from the SerializationStarted method to customize properties in using serialization custom methods.
    /// </summary>
    /// <param name="serializer">The serializer handling the serialization process.</param>
    public override void SerializationStarted(EntityDataSerializer serializer)
    {
        // Base processing runs before the packed action arrays are rebuilt.
        base.SerializationStarted(serializer);

        // Packing only happens for ConfigToolFormat (XML) and small device output. For other
        // formats the packed byte arrays are left as they were.
        if(serializer.Format == SerializerFormats.ConfigToolFormat || serializer.Format == SerializerFormats.SmallDeviceFormat)
        {
            //Serialize Events and State
            var dataSerializer = new EntityDataSerializer(serializer.Format, serializer.OptimizedFormat)
            { ClearAllEntitiesOnSerialize = false };
            //Used to serialize events
            foreach(ConfigurationEventBase configEvent in Events)
            {
                // Each event's actions become one byte array: for each action in ascending Order,
                // the action class's BinaryIdentifier as BitConverter bytes (machine byte order),
                // then whatever State.PackActionData appends using the shared inner serializer.
                var byteCache = new List<byte>();
                foreach(ConfigurationEventAction action in configEvent.EventActions.OrderBy(x => x.Order))
                {
                    byteCache.AddRange(BitConverter.GetBytes(ConfigurationEventAction.ConfigurationEventActionClass.BinaryIdentifier));
                    State.PackActionData(serializer, byteCache, action.ActionApplication, action.ActionName, action.ActionData, action.ActionDataEntity, dataSerializer);
                }
                // The packed bytes replace the event's earlier value, so each qualifying
                // serialization rebuilds them from the current actions; an event with no actions
                // gets an empty array.
                configEvent.EventActionsPacked = byteCache.ToArray();
            }

            //Used to serialize state actions
            foreach(StateMachine machine in StateMachines)
            {
                foreach(State state in machine.States)
                {
                    // State actions use the same layout with one extra field: after the
                    // StateAction class identifier come the bytes of the action's Type property,
                    // written through the outer serializer, and then the packed action data.
                    var byteCache = new List<byte>();
                    foreach(StateAction action in state.StateActions.OrderBy(x => x.Order))
                    {
                        byteCache.AddRange(BitConverter.GetBytes(StateAction.StateActionClass.BinaryIdentifier));
                        //Need type set here because it needed the configuration to create the expression sequence to format/set the data correctly

                        byteCache.AddRange(StateAction.TypeProperty.GetByteValue(serializer, action));

                        State.PackActionData(serializer, byteCache, action.ActionApplication, action.ActionName, action.ActionData, action.ActionDataEntity, dataSerializer);
                    }
                    // Every state of every machine gets a new array, which is empty when the state
                    // has no actions.
                    state.StateActionsPacked = byteCache.ToArray();
                }
            }
        }
    }

    #endregion

    #region Internal Construction Routines

    /// <summary>
    /// Constructs the full configuration object from a configuration package.
    /// </summary>
    /// <param name="package">The package.</param>
    /// <param name="upgradeReportItems">The upgrade report items.</param>
    /// <returns>The constructed object model for the full configuration.</returns>
    internal static ProgrammingConfiguration ConstructProgrammingConfiguration(ConfigurationPackage package, ValidationItemCollection upgradeReportItems)
    {
        ProgrammingConfiguration programmingConfig = null;

        var stopwatch = new Stopwatch();
        stopwatch.Start();
        // Reads the raw XML bytes for ProgrammingFilePath from the package; null means the package
        // holds no programming file.
        byte[] xmlData = ConfigurationLoader.RetrieveFileData(ProgrammingConfiguration.ProgrammingFilePath, package);
        if(xmlData != null)
        {
            using(var stream = new MemoryStream(xmlData))
            {
                // Ordinal initialization is switched off while variables deserialize and switched
                // back on afterwards, so ordinals are assigned in one pass once the whole
                // Variables collection exists.
                Variable.OrdinalInitEnabled = false;
                var serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat, upgradeReportItems);
                programmingConfig = serializer.DeserializeEntity<ProgrammingConfiguration>(stream);
                Variable.OrdinalInitEnabled = true;
                // DefaultIfEmpty makes Max return the type's default when there are no variables
                // instead of throwing; the highest loaded ordinal seeds
                // Variable.InitializeOrdinals, and then each variable runs InitOrdinal against the
                // full collection.
                var maxOrdinal = programmingConfig.Variables.Select(x => x.Ordinal).DefaultIfEmpty().Max();
                Variable.InitializeOrdinals(maxOrdinal);
                foreach(var variable in programmingConfig.Variables)
                {
                    variable.InitOrdinal(programmingConfig.Variables);
                }
            }
        }
        // A missing file or a null deserialization result yields an empty configuration built by
        // the constructor.
        if(programmingConfig == null)
        {
            programmingConfig = new ProgrammingConfiguration();
        }
        // The raw bytes are kept as LastConfiguration, which is null when the file was missing,
        // and the parent is set to the current configuration rather than anything taken from the
        // package.
        programmingConfig.LastConfiguration = xmlData;
        programmingConfig.ParentConfiguration = ConfigurationService.CurrentConfiguration;
        stopwatch.Stop();
        // Load time in milliseconds is written to the console, measured from before the file read
        // to after this setup.
        Console.WriteLine("Retrieve Programming Configuration " + stopwatch.ElapsedMilliseconds);
        return programmingConfig;
    }

    #endregion
}
