/*
 * Models one output port of a high-current power distribution module as a configurable entity. Its
 * settings and the variable and event mappings tied to the port are stored as entity properties.
 * Mapping or unmapping the port variable resets those settings to one of two preset groups.
 * Switching between high-side switch and H-bridge modes rewrites the PLU events that drive the
 * port, and renaming the port carries the new name into owned descriptions, default names and
 * event names. Changing the feedback type updates the feedback variable's unit and any gauge that
 * shows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Per-port entity whose settings live in the property store of InputOutputPortBase and are
    /// read and written through GetValue and SetValue.
    /// </summary>
    public class HighCurrentPdmOutput : InputOutputPortBase
    {
        #region ctor

        #region Entity Classes and Properties

        /// <summary>
        /// Each property below is declared with its own number, 300 through 318 in order, and with
        /// the name of the matching C# property.
        /// </summary>
        public static readonly EntityClass HighCurrentPdmOutputClass = new(nameof(HighCurrentPdmOutput));
        public static readonly EntityProperty OutputModeProperty = new(300, nameof(OutputMode));
        public static readonly EntityProperty OvercurrentModeProperty = new(301, nameof(OvercurrentMode));
        public static readonly EntityProperty FeedbackTypeProperty = new(302, nameof(FeedbackType));
        public static readonly EntityProperty OvercurrentShutdownLevelProperty = new(303,
            nameof(OvercurrentShutdownLevel));

        /// <summary>
        /// The VariableMappingProperty and EventMappingProperty entries hold child mapping
        /// entities, not plain values; the constructor creates every mapping entity before the port
        /// is used.
        /// </summary>
        public static readonly VariableMappingProperty FeedbackVariableProperty = new(304, nameof(FeedbackVariable));

        public static readonly VariableMappingProperty DiagnosticBitsVariableProperty =
            new(305, nameof(DiagnosticBitsVariable));

        public static readonly EntityProperty LossOfCommunicationModeProperty = new(306,
            nameof(LossOfCommunicationMode));

        public static readonly VariableMappingProperty MotorModelStalledResistanceVariableProperty =
            new(307, nameof(MotorModelStalledResistanceVariable));

        public static readonly VariableMappingProperty MotorModelGainVariableProperty =
            new(308, nameof(MotorModelGainVariable));

        public static readonly EntityProperty MotorModelBrakingEnabledProperty =
            new(309, nameof(MotorModelBrakingEnabled));

        public static readonly EntityProperty MotorModelCommandModeProperty = new(310, nameof(MotorModelCommandMode));
        public static readonly EntityProperty PowerOnResetValueProperty = new(311, nameof(PowerOnResetValue));
        public static readonly EntityProperty SwitchControlSourceProperty = new(312, nameof(SwitchControlSource));
        public static readonly EntityProperty SwitchControlModeProperty = new(313, nameof(SwitchControlMode));

        public static readonly VariableMappingProperty PositionOverrideVariableProperty =
            new(314, nameof(PositionOverrideVariable));

        public static readonly EventMappingProperty CommandModeChangedEventProperty =
            new(315, nameof(CommandModeChangedEvent));

        public static readonly EntityProperty SoftStartStepSizeProperty = new(316, nameof(SoftStartStepSize));
        public static readonly EntityProperty MotorBulbModeProperty = new(317, nameof(MotorBulbMode));

        public static readonly VariableMappingProperty PositionHysteresisVariableProperty =
            new(318, nameof(PositionHysteresisVariable));

        #endregion

        /// <summary>
        /// Resolved at run time from an assembly-qualified name, so this model keeps no
        /// compile-time reference to the client assembly; Type.GetType yields null when that
        /// assembly cannot be loaded.
        /// </summary>
        public override Type UserInterfaceType =>
            Type.GetType(
                "IxtaTix.WindowsClient.Applications.ApplicationPanels.HighCurrentPdmOutputPanel, IxtaTix.WindowsClient");

        /// <summary>
        /// Imported ports keep their names.
        /// </summary>
        public override bool RenameOnImport => false;

        public PdmOutputMode OutputMode
        {
            get => GetValue<PdmOutputMode>(OutputModeProperty);
            set => SetValue(OutputModeProperty, value);
        }

        public PdmOvercurrentShutdownLevel OvercurrentShutdownLevel
        {
            get => GetValue<PdmOvercurrentShutdownLevel>(OvercurrentShutdownLevelProperty);
            set => SetValue(OvercurrentShutdownLevelProperty, value);
        }

        public PdmOvercurrentMode OvercurrentMode
        {
            get => GetValue<PdmOvercurrentMode>(OvercurrentModeProperty);
            set => SetValue(OvercurrentModeProperty, value);
        }

        /// <summary>
        /// The setter updates the feedback variable's default unit before storing the value; for
        /// example CurrentFeedback gives "A" and RateFeedback gives "%/s".
        /// </summary>
        public PdmFeedbackType FeedbackType
        {
            get => GetValue<PdmFeedbackType>(FeedbackTypeProperty);
            set
            {
                // Any other feedback type leaves DefaultDataType as it was; FeedbackVariable must
                // already exist, which the constructor guarantees.
                if (value == PdmFeedbackType.CurrentFeedback)
                    FeedbackVariable.DefaultDataType = CurrentFeedbackUnitAbbr;
                else if (value == PdmFeedbackType.PositionFeedback)
                    FeedbackVariable.DefaultDataType = PositionFeedbackUnitAbbr;
                else if (value == PdmFeedbackType.PowerFeedback)
                    FeedbackVariable.DefaultDataType = PowerFeedbackUnitAbbr;
                else if (value == PdmFeedbackType.RateFeedback)
                    FeedbackVariable.DefaultDataType = RateFeedbackUnitAbbr;

                // Stored after the unit changes, so UpdateFeedbackVariableUnits, which reads
                // DefaultDataType when FeedbackTypeProperty changes, picks up the new unit.
                SetValue(FeedbackTypeProperty, value);
            }
        }

        public VariableMappingEntityBaseSingle FeedbackVariable
        {
            get => GetValue<VariableMappingEntityBaseSingle>(FeedbackVariableProperty);
            set => SetValue(FeedbackVariableProperty, value);
        }

        public VariableMappingEntityBaseSingle MotorModelStalledResistanceVariable
        {
            get => GetValue<VariableMappingEntityBaseSingle>(MotorModelStalledResistanceVariableProperty);
            set => SetValue(MotorModelStalledResistanceVariableProperty, value);
        }

        public VariableMappingEntityBaseSingle MotorModelGainVariable
        {
            get => GetValue<VariableMappingEntityBaseSingle>(MotorModelGainVariableProperty);
            set => SetValue(MotorModelGainVariableProperty, value);
        }

        public bool MotorModelBrakingEnabled
        {
            get => GetValue<bool>(MotorModelBrakingEnabledProperty);
            set => SetValue(MotorModelBrakingEnabledProperty, value);
        }

        public PdmMotorModelCommandMode MotorModelCommandMode
        {
            get => GetValue<PdmMotorModelCommandMode>(MotorModelCommandModeProperty);
            set => SetValue(MotorModelCommandModeProperty, value);
        }

        public VariableMappingEntityBaseSingle DiagnosticBitsVariable
        {
            get => GetValue<VariableMappingEntityBaseSingle>(DiagnosticBitsVariableProperty);
            set => SetValue(DiagnosticBitsVariableProperty, value);
        }

        public EventMappingEntitySingle CommandModeChangedEvent
        {
            get => GetValue<EventMappingEntitySingle>(CommandModeChangedEventProperty);
            set => SetValue(CommandModeChangedEventProperty, value);
        }

        public PdmPowerOnResetValue PowerOnResetValue
        {
            get => GetValue<PdmPowerOnResetValue>(PowerOnResetValueProperty);
            set => SetValue(PowerOnResetValueProperty, value);
        }

        public PdmSwitchControlSource SwitchControlSource
        {
            get => GetValue<PdmSwitchControlSource>(SwitchControlSourceProperty);
            set
            {
                // Disabling the switch control source also forces the switch control mode back to
                // OnIfHighOrLow before the source itself is stored.
                if (value == PdmSwitchControlSource.Disabled)
                    SwitchControlMode = PdmSwitchControlMode.OnIfHighOrLow;
                SetValue(SwitchControlSourceProperty, value);
            }
        }

        public PdmSwitchControlMode SwitchControlMode
        {
            get => GetValue<PdmSwitchControlMode>(SwitchControlModeProperty);
            set => SetValue(SwitchControlModeProperty, value);
        }

        public PdmLossOfCommunicationMode LossOfCommunicationMode
        {
            get => GetValue<PdmLossOfCommunicationMode>(LossOfCommunicationModeProperty);
            set => SetValue(LossOfCommunicationModeProperty, value);
        }

        public VariableMappingEntityBaseSingle PositionOverrideVariable
        {
            get => GetValue<VariableMappingEntityBaseSingle>(PositionOverrideVariableProperty);
            set => SetValue(PositionOverrideVariableProperty, value);
        }

        public VariableMappingEntityBaseSingle PositionHysteresisVariable
        {
            get => GetValue<VariableMappingEntityBaseSingle>(PositionHysteresisVariableProperty);
            set => SetValue(PositionHysteresisVariableProperty, value);
        }

        public int SoftStartStepSize
        {
            get => GetValue<int>(SoftStartStepSizeProperty);
            set => SetValue(SoftStartStepSizeProperty, value);
        }

        public PdmMotorBulbMode MotorBulbMode
        {
            get => GetValue<PdmMotorBulbMode>(MotorBulbModeProperty);
            set => SetValue(MotorBulbModeProperty, value);
        }

        /// <summary>
        /// Parameterless construction creates all seven mapping entities with no names, so a port
        /// built this way still has non-null feedback, diagnostics, override, hysteresis,
        /// motor-model and event mappings.
        /// </summary>
        public HighCurrentPdmOutput()
        {
            DefaultInitiallyInvalid = false;

            // Feedback, diagnostic bits and the command-mode event keep the defaults of their own
            // types; only the four mappings below get DefaultInitiallyInvalid false and a fixed
            // unit.
            FeedbackVariable = new VariableMappingEntityBaseSingle();
            DiagnosticBitsVariable = new VariableMappingEntityBaseSingle();
            CommandModeChangedEvent = new EventMappingEntitySingle();
            PositionOverrideVariable = new VariableMappingEntityBaseSingle
            {
                DefaultInitiallyInvalid = false,
                DefaultDataType = "%"
            };
            PositionHysteresisVariable = new VariableMappingEntityBaseSingle
            {
                DefaultInitiallyInvalid = false,
                DefaultDataType = "%"
            };
            MotorModelStalledResistanceVariable = new VariableMappingEntityBaseSingle
            {
                DefaultInitiallyInvalid = false,
                DefaultDataType = "ohms"
            };
            MotorModelGainVariable = new VariableMappingEntityBaseSingle
            {
                DefaultInitiallyInvalid = false,
                DefaultDataType = "%/V/sec"
            };
        }

        public static readonly double StalledResistanceMinimum = 0;
        /// <summary>
        /// Computed in double arithmetic: 65535 / 512 = 127.998046875.
        /// </summary>
        public static readonly double StalledResistanceMaximum = 65535 / Math.Pow(2, 9);
        public static readonly double GainMinimum = 0;
        /// <summary>
        /// 65535 / 524288 = 0.124998..., times 100 gives about 12.4998.
        /// </summary>
        public static readonly double GainMaximum = 65535 / Math.Pow(2, 19) * 100;
        /// <summary>
        /// SetCommonValues stays inside this 0 to 100 range; SetIgnoreValues writes 255.
        /// </summary>
        public static readonly int SoftStartStepSizeMinimum = 0;
        public static readonly int SoftStartStepSizeMaximum = 100;
        /// <summary>
        /// Unit abbreviations used by the FeedbackType setter; UpdateFeedbackVariableUnits looks
        /// them up as unit names and adds any that are missing.
        /// </summary>
        public static readonly string CurrentFeedbackUnitAbbr = "A";
        public static readonly string RateFeedbackUnitAbbr = "%/s";
        public static readonly string PowerFeedbackUnitAbbr = "W";
        public static readonly string PositionFeedbackUnitAbbr = "%";

        /// <summary>
        /// Chains to this() first so every mapping entity exists before its names are set. Each
        /// default name is the port name plus a fixed suffix, e.g. port "Out3" gives
        /// "Out3.Feedback" and "Out3.CommandModeChanged", all in the given group.
        /// </summary>
        public HighCurrentPdmOutput(string defaultGroupName, string portName) : this()
        {
            FeedbackVariable.DefaultVariableName = portName + ".Feedback";
            FeedbackVariable.DefaultGroupName = defaultGroupName;
            DiagnosticBitsVariable.DefaultVariableName = portName + ".DiagnosticBits";
            DiagnosticBitsVariable.DefaultGroupName = defaultGroupName;
            CommandModeChangedEvent.DefaultEventName = portName + ".CommandModeChanged";
            CommandModeChangedEvent.DefaultGroupName = defaultGroupName;
            PositionOverrideVariable.DefaultVariableName = portName + ".PositionOverride";
            PositionOverrideVariable.DefaultGroupName = defaultGroupName;
            PositionHysteresisVariable.DefaultVariableName = portName + ".PositionHysteresis";
            PositionHysteresisVariable.DefaultGroupName = defaultGroupName;
            MotorModelStalledResistanceVariable.DefaultVariableName = portName + ".MotorModelStalledResistance";
            MotorModelStalledResistanceVariable.DefaultGroupName = defaultGroupName;
            MotorModelGainVariable.DefaultVariableName = portName + ".MotorModelGain";
            MotorModelGainVariable.DefaultGroupName = defaultGroupName;

            // The port's own variable defaults to percent units.
            DefaultDataType = "%";
            DefaultGroupName = defaultGroupName;
            PortName = portName;
            // A new port starts unmapped, so it gets the ignore preset that NotifyPropertyChanged
            // also applies when the mapping is cleared.
            SetIgnoreValues();
        }

        /// <summary>
        /// Takes the group from the parent module; the port is expected to sit under a
        /// HighCurrentPowerDistributionModule.
        /// </summary>
        protected override string GenerateGroupName()
        {
            return (Parent as HighCurrentPowerDistributionModule)!.DefaultGroupName;
        }

        /// <summary>
        /// The generated variable name is the bare port name; the mapping entities add their
        /// suffixes to it.
        /// </summary>
        protected override string GenerateVariableName()
        {
            return PortName;
        }

        /// <summary>
        /// Runs the base handling first, then reacts to four kinds of change: the port's variable
        /// mapping, output mode, port name and feedback type. Any other property gets base handling
        /// only.
        /// </summary>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value,
            object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            // VariableProperty belongs to VariableMappingEntityBase, so this branch fires when the
            // port's own variable is mapped, remapped or cleared.
            if (entityProperty == VariableMappingEntityBase.VariableProperty)
            {
                // On unmapping, the feedback, diagnostics and event mappings give up ownership of
                // their items and the settings return to the ignore preset.
                if (string.IsNullOrEmpty(MappedVariable))
                {
                    FeedbackVariable.OwnsVariable = false;
                    DiagnosticBitsVariable.OwnsVariable = false;
                    CommandModeChangedEvent.OwnsEvent = false;
                    SetIgnoreValues();
                    return;
                }

                // The common preset applies only when a programming configuration is loaded and
                // the description is not EmptyText; otherwise the branch falls through without
                // changing anything.
                if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration != null &&
                    VariableDescription != EmptyText)
                {
                    SetCommonValues();
                    return;
                }
            }
            else if (entityProperty == OutputModeProperty)
            {
                // PLU events are rewritten only for a mapped port with a loaded programming
                // configuration and a real description.
                if (!string.IsNullOrEmpty(MappedVariable) &&
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration != null &&
                    VariableDescription != EmptyText)
                {
                    // Going from HighSideSwitch to HBridge on a port with PortId below 8 makes the
                    // next entry in the parent's InputsOutputs list give up ownership of its
                    // variable. A null previous value, e.g. on first assignment, skips this step.
                    if (previousValue != null && (PdmOutputMode)previousValue == PdmOutputMode.HighSideSwitch &&
                        (PdmOutputMode)value == PdmOutputMode.HBridge && PortId < 8)
                    {
                        if (Parent is HighCurrentPowerDistributionModule hcpdm)
                            hcpdm.InputsOutputs[hcpdm.InputsOutputs.IndexOf(this) + 1].OwnsVariable = false;
                    }

                    // Every output mode other than HighSideSwitch gets the H-bridge event set.
                    if ((PdmOutputMode)value == PdmOutputMode.HighSideSwitch)
                        CreateDefaultHighSideSwitchPluEvents();
                    else
                        CreateDefaultHBridgePEvents();
                }

                // Returns whether or not events were rewritten, so an output mode change never
                // reaches the branches below.
                return;
            }
            else if (entityProperty == PortNameProperty && previousValue != null && ((string)value != (string)previousValue))
            {
                UpdatePortNameItems((string)previousValue, (string)value);
            }
            else if (entityProperty == FeedbackTypeProperty && FeedbackVariable is not null && FeedbackVariable.OwnsVariable)
            {
                // Only runs when the feedback variable is owned by this port, so a shared or
                // external feedback variable keeps its unit.
                UpdateFeedbackVariableUnits();
            }
        }

        /// <summary>
        /// Sets the feedback variable's unit from FeedbackVariable.DefaultDataType and copies it
        /// onto matching gauges. It does nothing while no configuration or culture configuration is
        /// loaded.
        /// </summary>
        private void UpdateFeedbackVariableUnits()
        {
            if (ConfigurationService.CurrentConfiguration is null) return;
            if (ConfigurationService.CurrentConfiguration.CultureConfiguration is null) return;
            var var = FindVariable(FeedbackVariable.MappedVariable);
            // The default data type string is used as the unit name for the lookup.
            var unit = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitByName(FeedbackVariable.DefaultDataType);
            // A missing unit is created and added to the culture configuration, so a later call
            // with the same abbreviation finds it instead of adding it again.
            if (unit is null)
            {
                unit = new Unit {UnitAbbr = FeedbackVariable.DefaultDataType};
                ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Add(unit);
            }

            var.DataType = unit.UnitAbbr;

            // Walks every layer and page and looks only at each page's direct Gauge children; a
            // gauge is updated when its DataGuid equals the feedback variable's mapping.
            foreach (var layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                foreach (var page in layer.Pages)
                {
                    foreach (var p in page.Children.Where(x => x is Gauge))
                    {
                        if ((p as Gauge)!.DataGuid == FeedbackVariable.MappedVariable)
                        {
                            (p as Gauge)!.ToUnitName = var.DataType;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public so a port rename can be pushed from outside as well as from
        /// NotifyPropertyChanged. Descriptions change only on items this port owns, while the
        /// default names are always rebuilt from the current PortName.
        /// </summary>
        public void UpdatePortNameItems(string oldName, string newName)
        {
            // string.Replace swaps every occurrence of oldName, e.g. renaming "Out1" to "Out2"
            // turns "Out1 drive" into "Out2 drive".
            if (OwnsVariable)
                VariableDescription = VariableDescription.Replace(oldName, newName);
            if (FeedbackVariable.OwnsVariable)
                FeedbackVariable.VariableDescription = FeedbackVariable.VariableDescription.Replace(oldName, newName);
            if (DiagnosticBitsVariable.OwnsVariable)
                DiagnosticBitsVariable.VariableDescription =
                    DiagnosticBitsVariable.VariableDescription.Replace(oldName, newName);
            if (CommandModeChangedEvent.OwnsEvent)
                CommandModeChangedEvent.EventDescription =
                    CommandModeChangedEvent.EventDescription.Replace(oldName, newName);

            FeedbackVariable.DefaultVariableName = PortName + ".Feedback";
            DiagnosticBitsVariable.DefaultVariableName = PortName + ".DiagnosticBits";
            CommandModeChangedEvent.DefaultEventName = PortName + ".CommandModeChanged";

            // PLU event names are renamed even when the port does not own its variable, because
            // the events are matched by target rather than by ownership.
            UpdatePluEventNames(oldName, newName);
        }

        /// <summary>
        /// Renames each PLU event whose output object is this port's mapped variable; it does
        /// nothing without a loaded programming configuration.
        /// </summary>
        private void UpdatePluEventNames(string oldName, string newName)
        {
            if (ConfigurationService.CurrentConfiguration is null ||
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration is null) return;
            foreach (var e in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(x =>
                         x is ConfigurationEventPLUVariable && (x as ConfigurationEventPLUVariable)!.PLUOutputObject == MappedVariable))
            {
                e.Name = e.Name.Replace(oldName, newName);
            }
        }

        /// <summary>
        /// Adjusts the PLU events aimed at this port to the high-side set: Off with equation 0 and
        /// On with equation 100. For example, "Out1.Off", "Out1.Forward" and "Out1.Reverse" become
        /// "Out1.Off" and "Out1.On", with the Reverse event removed.
        /// </summary>
        private void CreateDefaultHighSideSwitchPluEvents()
        {
            if (ConfigurationService.CurrentConfiguration is null ||
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration is null) return;
            // Snapshot of the existing events for this port, taken before any are added, so the
            // checks below only see events that were already there.
            var items = new List<ConfigurationEventPLUVariable>();

            foreach (var e in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(x =>
                         x is ConfigurationEventPLUVariable && (x as ConfigurationEventPLUVariable)!.PLUOutputObject == MappedVariable))
            {
                items.Add(e as ConfigurationEventPLUVariable);
            }

            // The Off test matches names case-insensitively and compares the trimmed equation with
            // "0", so an existing "Stop OFF" event with equation "0 " counts and no duplicate is
            // added.
            if (items.Any(x => x.Name.ToUpperInvariant().Contains("OFF") && x.Equation.Trim() == "0") ==
                false)
            {
                var offEvent = new ConfigurationEventPLUVariable();
                offEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable)!.GroupName);
                offEvent.Name = VariableDescription + ".Off";
                offEvent.Equation = "0";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(offEvent);
            }

            // A Forward event at 100 is renamed rather than duplicated; this match is
            // case-sensitive, unlike the "ON" test that follows.
            var existingOnEvent = items.FirstOrDefault(x => x.Name.Contains("Forward") && x.Equation.Trim() == "100");
            if (existingOnEvent is not null) existingOnEvent.Name = existingOnEvent.Name.Replace("Forward", "On");
            else if (items.Any(x => x.Name.ToUpperInvariant().Contains("ON") && x.Equation.Trim() == "100") == false)
            {
                var onEvent = new ConfigurationEventPLUVariable();
                onEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable)!.GroupName);
                onEvent.Name = VariableDescription + ".On";
                onEvent.Equation = "100";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(onEvent);
            }

            // Only the first Reverse event with equation -100 is removed; it is the counterpart of
            // the one CreateDefaultHBridgePEvents adds.
            var reverseEvent =
                items.FirstOrDefault(x => x.Name.Contains("Reverse") && x.Equation.Trim() == "-100");
            if (reverseEvent is not null)
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Remove(reverseEvent);
        }

        //A]=0 (off), A]=100 (forward), A]=-100 (reverse)
        private void CreateDefaultHBridgePEvents()
        {
            if (ConfigurationService.CurrentConfiguration is null ||
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration is null) return;
            // Mirror of the high-side routine: Off is kept or added, an On event at 100 is renamed
            // to Forward, and a Reverse event at -100 is added if missing. From "Out1.Off" and
            // "Out1.On" the result is "Out1.Off", "Out1.Forward" and a new "Out1.Reverse".
            var items = new List<ConfigurationEventPLUVariable>();

            foreach (var e in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(x =>
                         x is ConfigurationEventPLUVariable && (x as ConfigurationEventPLUVariable)!.PLUOutputObject == MappedVariable))
            {
                items.Add(e as ConfigurationEventPLUVariable);
            }

            if (items.Any(x => x.Name.ToUpperInvariant().Contains("OFF") && x.Equation.Trim() == "0") == false)
            {
                var offEvent = new ConfigurationEventPLUVariable();
                offEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable)!.GroupName);
                offEvent.Name = VariableDescription + ".Off";
                offEvent.Equation = "0";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(offEvent);
            }

            // The "On" match is case-sensitive, and Replace changes every "On" in the matched
            // name.
            var existingOnEvent = items.FirstOrDefault(x => x.Name.Contains("On") && x.Equation.Trim() == "100");
            if (existingOnEvent is not null)
                existingOnEvent.Name = existingOnEvent.Name.Replace("On", "Forward");
            else if (items.Any(x => x.Name.ToUpperInvariant().Contains("FORWARD") && x.Equation.Trim() == "100") == false)
            {
                var onEvent = new ConfigurationEventPLUVariable();
                onEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable)!.GroupName);
                onEvent.Name = VariableDescription + ".Forward";
                onEvent.Equation = "100";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(onEvent);
            }

            // Reverse is added only when no event for this port already has REVERSE in its name
            // with equation -100.
            if (items.Any(x => x.Name.ToUpperInvariant().Contains("REVERSE") && x.Equation.Trim() == "-100") == false)
            {
                var reverseEvent = new ConfigurationEventPLUVariable();
                reverseEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable)!.GroupName);
                reverseEvent.Name = VariableDescription + ".Reverse";
                reverseEvent.Equation = "-100";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(reverseEvent);
            }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Static wrapper over Variable.FindVariable; this class passes mapped variable strings to
        /// it as the lookup key.
        /// </summary>
        public static Variable FindVariable(string guid)
        {
            return Variable.FindVariable(guid);
        }

        /// <summary>
        /// Preset for an unmapped port: H-bridge mode, current feedback in amps, and switch
        /// control, power-on reset and loss-of-communication behavior all turned off.
        /// </summary>
        private void SetIgnoreValues()
        {
            // Each assignment goes through the property setters, so the FeedbackType and
            // SwitchControlSource setter rules run here too.
            OutputMode = PdmOutputMode.HBridge;
            OvercurrentMode = PdmOvercurrentMode.ManualReset;
            FeedbackType = PdmFeedbackType.CurrentFeedback;
            FeedbackVariable.DefaultDataType = CurrentFeedbackUnitAbbr;
            OvercurrentShutdownLevel = PdmOvercurrentShutdownLevel.Amps00p0;
            MotorModelBrakingEnabled = false;
            MotorModelCommandMode = PdmMotorModelCommandMode.PwmCommandMode;
            PowerOnResetValue = PdmPowerOnResetValue.Disabled;
            SwitchControlSource = PdmSwitchControlSource.Disabled;
            SwitchControlMode = PdmSwitchControlMode.OnIfHighOrLow;
            LossOfCommunicationMode = PdmLossOfCommunicationMode.Off;
            // 255 is the soft-start value used while the port is unmapped; the mapped preset uses
            // 100.
            SoftStartStepSize = 255;
            MotorBulbMode = PdmMotorBulbMode.MotorMode;
        }

        /// <summary>
        /// Preset applied when a variable is mapped: high-side switch mode with current feedback.
        /// Braking, motor-model command mode, power-on reset, switch control and
        /// loss-of-communication settings are left as they were.
        /// </summary>
        private void SetCommonValues()
        {
            OutputMode = PdmOutputMode.HighSideSwitch;
            OvercurrentMode = PdmOvercurrentMode.ManualReset;
            FeedbackType = PdmFeedbackType.CurrentFeedback;
            FeedbackVariable.DefaultDataType = CurrentFeedbackUnitAbbr;
            OvercurrentShutdownLevel = PdmOvercurrentShutdownLevel.Amps00p0;
            SoftStartStepSize = 100;
            MotorBulbMode = PdmMotorBulbMode.MotorMode;
        }

        #endregion


        #region Overrides

        /// <summary>
        /// Adds to the base checks one rule: a power-on reset value whose enum name contains
        /// "Minus" is reported as a medium-level error while the port is in HighSideSwitch mode.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems,
            CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            // A Disabled power-on reset value and H-bridge mode both skip the check.
            if (PowerOnResetValue != PdmPowerOnResetValue.Disabled &&
                OutputMode == PdmOutputMode.HighSideSwitch)
            {
                if (PowerOnResetValue.ToString().Contains("Minus"))
                    validationItems.Add(new ValidationError(PortName +
                        " power on reset value cannot be negative.  Negative values are only supported for H-Bridge mode.",
                        "Validation Error", ErrorLevel.Medium, this));
            }
        }

        /// <summary>
        /// Adds nothing to the base serialization start handling.
        /// </summary>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
        }

        #endregion
    }
}
