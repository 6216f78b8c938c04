/*
 * Models one output port of a power distribution module as a property-bag entity: every setting is
 * read and written through GetValue/SetValue, keyed by the static EntityProperty descriptors, and
 * linked variable and event mappings are created with default names built from the port name.
 * NotifyPropertyChanged is the hub that reacts to later edits. Mapping or unmapping the port
 * resets its settings, and switching output mode adds, renames or removes the port's PLU events in
 * the shared programming configuration. Renaming the port rewrites owned descriptions and event
 * names, and changing the feedback type pushes the new unit to the feedback variable and to every
 * gauge bound to it. All of this state lives in ConfigurationService.CurrentConfiguration, so most
 * steps do nothing when that configuration is not loaded.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using Page = IxtaTix.ObjectModel.GaugeInformation.Page;
using Gauge = IxtaTix.ObjectModel.GaugeInformation.Gauge;
using PositionedObject = IxtaTix.ObjectModel.GaugeInformation.PositionedObject;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using System.Threading;

#endregion

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Port entity whose own mapped variable is the output command; the feedback, diagnostic-bits
    /// and command-mode-changed mappings hang off it as child entities.
    /// </summary>
    public class PdmOutput : InputOutputPortBase
    {
        /// <summary>
        /// Entity class tag under which instances of this port type are identified.
        /// </summary>
        public static readonly EntityClass PdmOutputClass = new EntityClass("PdmOutput");
        /// <summary>
        /// Property descriptors used as storage keys, each pairing a numeric id with a name; the
        /// property accessors below only forward to GetValue/SetValue with these keys.
        /// </summary>
        public static readonly EntityProperty OutputModeProperty = new EntityProperty(300, "OutputMode");
        public static readonly EntityProperty OvercurrentModeProperty = new EntityProperty(301, "OvercurrentMode");
        public static readonly EntityProperty FeedbackTypeProperty = new EntityProperty(302, "FeedbackType");
        public static readonly EntityProperty OvercurrentShutdownLevelProperty = new EntityProperty(303, "OvercurrentShutdownLevel");
        /// <summary>
        /// The VariableMappingProperty and EventMappingProperty descriptors hold child mapping
        /// entities rather than plain values.
        /// </summary>
        public static readonly VariableMappingProperty FeedbackVariableProperty = new VariableMappingProperty(304, "FeedbackVariable");
        public static readonly VariableMappingProperty DiagnosticBitsVariableProperty = new VariableMappingProperty(305, "DiagnosticBitsVariable");
        public static readonly EntityProperty LossOfCommunicationModeProperty = new EntityProperty(306, "LossOfCommunicationMode");
        public static readonly VariableMappingProperty MotorModelStalledResistanceVariableProperty = new VariableMappingProperty(307, "MotorModelStalledResistanceVariable");
        public static readonly VariableMappingProperty MotorModelGainVariableProperty = new VariableMappingProperty(308, "MotorModelGainVariable");
        public static readonly EntityProperty MotorModelBrakingEnabledProperty = new EntityProperty(309, "MotorModelBrakingEnabled");
        public static readonly EntityProperty MotorModelCommandModeProperty = new EntityProperty(310, "MotorModelCommandMode");
        public static readonly EntityProperty PowerOnResetValueProperty = new EntityProperty(311, "PowerOnResetValue");
        public static readonly EntityProperty SwitchControlSourceProperty = new EntityProperty(312, "SwitchControlSource");
        public static readonly EntityProperty SwitchControlModeProperty = new EntityProperty(313, "SwitchControlMode");
        public static readonly VariableMappingProperty PositionOverrideVariableProperty = new VariableMappingProperty(314, "PositionOverrideVariable");
        public static readonly EventMappingProperty CommandModeChangedEventProperty = new EventMappingProperty(315, "CommandModeChangedEvent");
        public static readonly EntityProperty SoftStartStepSizeProperty = new EntityProperty(316, "SoftStartStepSize");
        public static readonly EntityProperty MotorBulbModeProperty = new EntityProperty(317, "MotorBulbMode");
        public static readonly VariableMappingProperty PositionHysteresisVariableProperty = new VariableMappingProperty(318, "PositionHysteresisVariable");

        /// <summary>
        /// Allowed range for the motor-model stalled resistance; the maximum works out to 65535 /
        /// 512 ≈ 127.998.
        /// </summary>
        public static readonly double StalledResistanceMinimum = 0;
        public static readonly double StalledResistanceMaximum = 65535 / Math.Pow(2, 9);
        /// <summary>
        /// Allowed range for the motor-model gain; the maximum works out to 65535 / 524288 × 100 ≈
        /// 12.4998.
        /// </summary>
        public static readonly double GainMinimum = 0;
        public static readonly double GainMaximum = 65535 / Math.Pow(2, 19) * 100;
        /// <summary>
        /// Bounds for the soft-start step size setting.
        /// </summary>
        public static readonly int SoftStartStepSizeMinimum = 0;
        public static readonly int SoftStartStepSizeMaximum = 100;

        /// <summary>
        /// Unit abbreviations assigned as the feedback variable's default data type, one per
        /// feedback type, in the FeedbackType setter and in UpdateFeedbackVariableUnits.
        /// </summary>
        public static readonly string CurrentFeedbackUnitAbbr = "A";
        public static readonly string RateFeedbackUnitAbbr = "%/s";
        public static readonly string PowerFeedbackUnitAbbr = "W";
        public static readonly string PositionFeedbackUnitAbbr = "%";

        #region Constructors

        /// <summary>
        /// Builds the child mappings that every other member dereferences without null checks, so
        /// both constructors must run this before touching them.
        /// </summary>
        public PdmOutput()
        {
            // The port's own variable is not marked initially invalid.
            DefaultInitiallyInvalid = false;   

            FeedbackVariable = new VariableMappingEntityBaseSingle();
            DiagnosticBitsVariable = new VariableMappingEntityBaseSingle();
            CommandModeChangedEvent = new EventMappingEntitySingle();

            // Position override and hysteresis default to the "%" unit used for position feedback.
            PositionOverrideVariable = new VariableMappingEntityBaseSingle() { 
                DefaultInitiallyInvalid = false,
                DefaultDataType = PositionFeedbackUnitAbbr};

            PositionHysteresisVariable = new VariableMappingEntityBaseSingle()
            {
                DefaultInitiallyInvalid = false,
                DefaultDataType = PositionFeedbackUnitAbbr
            };

            // Motor-model tuning variables get their own default units, matching the stalled
            // resistance and gain ranges above.
            MotorModelStalledResistanceVariable = new VariableMappingEntityBaseSingle()
            {
                DefaultInitiallyInvalid = false,
                DefaultDataType = "ohms"
            };
            MotorModelGainVariable = new VariableMappingEntityBaseSingle()
            {
                DefaultInitiallyInvalid = false,
                DefaultDataType = "%/V/sec"
            };
        }

        /// <summary>
        /// Names each child mapping after the port, e.g. portName "Out1" gives "Out1.Feedback",
        /// "Out1.DiagnosticBits" and "Out1.CommandModeChanged", all in the given group.
        /// </summary>
        public PdmOutput(string defaultGroupName, string portName)
            : this()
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

            // The port's own command variable defaults to percent units.
            DefaultDataType = PositionFeedbackUnitAbbr;

            DefaultGroupName = defaultGroupName;
            // PortName is assigned before SetIgnoreValues so the port is fully named before its
            // settings are reset to the unmapped state.
            PortName = portName;
            SetIgnoreValues();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Resolved by assembly-qualified name at run time, so the object model carries no
        /// compile-time reference to the UI assembly; Type.GetType returns null if that assembly
        /// cannot be loaded.
        /// </summary>
        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.PdmOutputPanel, IxtaTix.WindowsClient");

        /// <summary>
        /// Keeps the port's name unchanged when a configuration is imported.
        /// </summary>
        public override bool RenameOnImport => false;

        public PdmOutputMode OutputMode
        {
            get { return GetValue<PdmOutputMode>(OutputModeProperty); }
            set { SetValue(OutputModeProperty, value); }
        }

        public PdmOvercurrentShutdownLevel OvercurrentShutdownLevel
        {
            get { return GetValue<PdmOvercurrentShutdownLevel>(OvercurrentShutdownLevelProperty); }
            set { SetValue(OvercurrentShutdownLevelProperty, value); }
        }

        public PdmOvercurrentMode OvercurrentMode
        {
            get { return GetValue<PdmOvercurrentMode>(OvercurrentModeProperty); }
            set { SetValue(OvercurrentModeProperty, value); }
        }

        /// <summary>
        /// Besides storing the value, the setter picks the feedback variable's default unit.
        /// </summary>
        public PdmFeedbackType FeedbackType
        {
            get { return GetValue<PdmFeedbackType>(FeedbackTypeProperty); }
            set
            {
                // The unit is chosen before SetValue so that change handling triggered by storing
                // the value, such as UpdateFeedbackVariableUnits, already sees the new unit; a
                // type not listed here leaves the previous unit in place.
                if (value == PdmFeedbackType.CurrentFeedback)
                {
                    FeedbackVariable.DefaultDataType = CurrentFeedbackUnitAbbr;
                }
                else if (value == PdmFeedbackType.PositionFeedback)
                {
                    FeedbackVariable.DefaultDataType = PositionFeedbackUnitAbbr;
                }
                else if (value == PdmFeedbackType.PowerFeedback)
                {
                    FeedbackVariable.DefaultDataType = PowerFeedbackUnitAbbr;
                }
                else if (value == PdmFeedbackType.RateFeedback)
                {
                    FeedbackVariable.DefaultDataType = RateFeedbackUnitAbbr;
                }

                SetValue(FeedbackTypeProperty, value);

            }
        }

        public VariableMappingEntityBaseSingle FeedbackVariable
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(FeedbackVariableProperty); }
            set { SetValue(FeedbackVariableProperty, value); }
        }

        public VariableMappingEntityBaseSingle MotorModelStalledResistanceVariable
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(MotorModelStalledResistanceVariableProperty); }
            set { SetValue(MotorModelStalledResistanceVariableProperty, value); }
        }

        public VariableMappingEntityBaseSingle MotorModelGainVariable
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(MotorModelGainVariableProperty); }
            set { SetValue(MotorModelGainVariableProperty, value); }
        }

        public bool MotorModelBrakingEnabled
        {
            get { return GetValue<bool>(MotorModelBrakingEnabledProperty); }
            set { SetValue(MotorModelBrakingEnabledProperty, value); }
        }

        public PdmMotorModelCommandMode MotorModelCommandMode
        {
            get { return GetValue<PdmMotorModelCommandMode>(MotorModelCommandModeProperty); }
            set { SetValue(MotorModelCommandModeProperty, value); }
        }

        public VariableMappingEntityBaseSingle DiagnosticBitsVariable
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(DiagnosticBitsVariableProperty); }
            set { SetValue(DiagnosticBitsVariableProperty, value); }
        }

        public EventMappingEntitySingle CommandModeChangedEvent
        {
            get { return GetValue<EventMappingEntitySingle>(CommandModeChangedEventProperty); }
            set { SetValue(CommandModeChangedEventProperty, value); }
        }

        public PdmPowerOnResetValue PowerOnResetValue
        {
            get { return GetValue<PdmPowerOnResetValue>(PowerOnResetValueProperty); }
            set { SetValue(PowerOnResetValueProperty, value); }
        }

        /// <summary>
        /// Choosing Disabled also forces SwitchControlMode back to OnIfHighOrLow, so a disabled
        /// source never keeps a stale mode.
        /// </summary>
        public PdmSwitchControlSource SwitchControlSource
        {
            get { return GetValue<PdmSwitchControlSource>(SwitchControlSourceProperty); }
            set 
            { 
                if (value == PdmSwitchControlSource.Disabled)
                {
                    SwitchControlMode = PdmSwitchControlMode.OnIfHighOrLow;
                }
                
                SetValue(SwitchControlSourceProperty, value); 
            }
        }

        public PdmSwitchControlMode SwitchControlMode
        {
            get { return GetValue<PdmSwitchControlMode>(SwitchControlModeProperty); }
            set { SetValue(SwitchControlModeProperty, value); }
        }

        public PdmLossOfCommunicationMode LossOfCommunicationMode
        {
            get { return GetValue<PdmLossOfCommunicationMode>(LossOfCommunicationModeProperty); }
            set { SetValue(LossOfCommunicationModeProperty, value); }
        }

        public VariableMappingEntityBaseSingle PositionOverrideVariable
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(PositionOverrideVariableProperty); }
            set { SetValue(PositionOverrideVariableProperty, value); }
        }

        public VariableMappingEntityBaseSingle PositionHysteresisVariable
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(PositionHysteresisVariableProperty); }
            set { SetValue(PositionHysteresisVariableProperty, value); }
        }

        public int SoftStartStepSize
        {
            get { return GetValue<int>(SoftStartStepSizeProperty); }
            set { SetValue(SoftStartStepSizeProperty, value); }
        }

        public PdmMotorBulbMode MotorBulbMode
        {
            get { return GetValue<PdmMotorBulbMode>(MotorBulbModeProperty); }
            set { SetValue(MotorBulbModeProperty, value); }
        }

        #endregion

        #region generate default variable names

        /// <summary>
        /// Default group for generated names comes from the owning module's default group.
        /// </summary>
        protected override string GenerateGroupName()
        {
            return (Parent as PowerDistributionModule).DefaultGroupName;
        }

        /// <summary>
        /// Default variable name for the port's own variable is simply the port name.
        /// </summary>
        protected override string GenerateVariableName()
        {
            return PortName;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Base handling runs first; then at most one branch below runs, since each handled
        /// property returns at its end.
        /// </summary>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            // Mapping or unmapping the port's own variable.
            if (entityProperty == VariableMappingEntityBase.VariableProperty)
            {
                // Unmapped: the child feedback, diagnostic and event mappings give up ownership,
                // and all settings return to the values used for an unused port.
                if (string.IsNullOrEmpty(MappedVariable))
                {
                    FeedbackVariable.OwnsVariable = false;
                    DiagnosticBitsVariable.OwnsVariable = false;
                    CommandModeChangedEvent.OwnsEvent = false;

                    SetIgnoreValues();
                }
                else if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration != null && VariableDescription != EmptyText)
                {
                    SetCommonValues();
                }
                return;
            }

            // Output mode changes reshape the PLU events, but only for a mapped port with a loaded
            // programming configuration and a real description.
            if (entityProperty == OutputModeProperty)
            {
                if (!string.IsNullOrEmpty(MappedVariable))
                {
                    if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration != null && VariableDescription != EmptyText)
                    {
                        // A null previous value means the mode is being set for the first time, so
                        // there is no transition to handle.
                        if (previousValue != null)
                        {
                            // Leaving high-side switch mode for H-bridge releases the entry that
                            // follows this one in the parent's InputsOutputs list; this applies
                            // only to ports with PortId below 12.
                            if ((PdmOutputMode)previousValue == PdmOutputMode.HighSideSwitch && (PdmOutputMode)value == PdmOutputMode.HBridge)
                            {
                                //Set related _P output to Free.
                                if (PortId < 12)
                                {
                                    var parent = Parent as PowerDistributionModule;
                                    if (parent != null)
                                    {
                                        parent.InputsOutputs[parent.InputsOutputs.IndexOf(this) + 1].OwnsVariable = false;
                                    }
                                }
                            }
                        }

                        // Regenerates the default events for the new mode; any mode other than
                        // HighSideSwitch is treated as H-bridge.
                        if ((PdmOutputMode)value == PdmOutputMode.HighSideSwitch)
                        {
                            CreateDefaultHighSideSwitchPluEvents();
                        }
                        else
                        {
                            CreateDefaultHBridgePEvents();
                        }
                    }
                }
                return;
            }

            // Port renames ripple through descriptions and event names only when there was a
            // previous name and it actually changed.
            if (entityProperty == InputOutputPortBase.PortNameProperty)
            {
                if (previousValue != null)
                {
                    if ((string)value != (string)previousValue)
                    {
                        UpdatePortNameItems((string)previousValue, (string)value);
                    }
                }

                return;
            }

            // Unit propagation is skipped unless the feedback variable is owned by this port.
            if (entityProperty == FeedbackTypeProperty)
            {
                if (FeedbackVariable != null && FeedbackVariable.OwnsVariable)
                {
                    UpdateFeedbackVariableUnits();
                }

                return;
            }
            
        }

        /// <summary>
        /// Gives the feedback variable the unit named by its default data type and makes bound
        /// gauges display that unit. Example: switching to PowerFeedback sets the default type to
        /// "W", so the variable's DataType becomes "W" and so does ToUnitName on its gauges.
        /// </summary>
        private void UpdateFeedbackVariableUnits()
        {
            // Without a culture configuration, units cannot be looked up, so nothing changes.
            if (ConfigurationService.CurrentConfiguration == null || ConfigurationService.CurrentConfiguration.CultureConfiguration == null)
            {
                return;
            }

            var variable = FindVariable(FeedbackVariable.MappedVariable);

            var fromUnit = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitByName(FeedbackVariable.DefaultDataType);
            // An unknown unit is registered in the culture's unit list, so later lookups by the
            // same name find it.
            if (fromUnit == null)
            {
                fromUnit = new Unit { UnitAbbr = FeedbackVariable.DefaultDataType };
                ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Add(fromUnit);
            }
            variable.DataType = fromUnit.UnitAbbr;

            // Walks every layer and page, but inspects only gauges that are direct children of a
            // page.
            foreach (Layer layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                foreach (Page page in layer.Pages)
                {
                    foreach (PositionedObject positionedObject in page.Children.Where(x => x is Gauge))
                    {
                        if ((positionedObject as Gauge).DataGuid == FeedbackVariable.MappedVariable)
                        {
                            (positionedObject as Gauge).ToUnitName = variable.DataType;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces every occurrence of the old name in the descriptions this port owns;
        /// descriptions it does not own are left alone. Example: renaming "Out3" to "Out4" turns
        /// "Out3.Feedback" into "Out4.Feedback".
        /// </summary>
        public void UpdatePortNameItems(string oldName, string newName)
        {
            if (OwnsVariable)
            {
                VariableDescription = VariableDescription.Replace(oldName, newName);
            }
            if (FeedbackVariable.OwnsVariable)
            {
                FeedbackVariable.VariableDescription = FeedbackVariable.VariableDescription.Replace(oldName, newName);
            }
            if (DiagnosticBitsVariable.OwnsVariable)
            {
                DiagnosticBitsVariable.VariableDescription = DiagnosticBitsVariable.VariableDescription.Replace(oldName, newName);
            }
            if (CommandModeChangedEvent.OwnsEvent)
            {
                CommandModeChangedEvent.EventDescription = CommandModeChangedEvent.EventDescription.Replace(oldName, newName);
            }

            // Default names are rebuilt from the current PortName whether or not the items are
            // owned.
            FeedbackVariable.DefaultVariableName = PortName + ".Feedback";
            DiagnosticBitsVariable.DefaultVariableName = PortName + ".DiagnosticBits";
            CommandModeChangedEvent.DefaultEventName = PortName + ".CommandModeChanged";

            UpdatePluEventNames(oldName, newName);
        }

        /// <summary>
        /// Renames, by plain substring replacement, every PLU event whose output object is this
        /// port's mapped variable.
        /// </summary>
        private void UpdatePluEventNames(string oldName, string newName)
        {
            if (ConfigurationService.CurrentConfiguration == null || ConfigurationService.CurrentConfiguration.ProgrammingConfiguration == null)
            {
                return;
            }

            foreach (var plu in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(
                x => x is ConfigurationEventPLUVariable &&
                     (x as ConfigurationEventPLUVariable).PLUOutputObject == MappedVariable))
            {
                plu.Name = plu.Name.Replace(oldName, newName);
            }
        }

        /// <summary>
        /// Makes the port's PLU events fit a switch: it ensures an Off event (equation "0") and an
        /// On event (equation "100") exist, and drops one Reverse event. Example: Out1.Off/0,
        /// Out1.Forward/100 and Out1.Reverse/-100 become Out1.Off/0 and Out1.On/100.
        /// </summary>
        private void CreateDefaultHighSideSwitchPluEvents()
        {
            if (ConfigurationService.CurrentConfiguration == null || ConfigurationService.CurrentConfiguration.ProgrammingConfiguration == null)
            {
                return;
            }

            // Snapshot of this port's existing PLU events; events added below are not part of it,
            // so each check sees only what existed before the call.
            var pluList = new List<ConfigurationEventPLUVariable>();
            
            foreach (var plu in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(
                x => x is ConfigurationEventPLUVariable &&
                     (x as ConfigurationEventPLUVariable).PLUOutputObject == MappedVariable))
            {
                pluList.Add(plu as ConfigurationEventPLUVariable);
            }

            // Any event whose upper-cased name contains "OFF" with equation "0" counts as the Off
            // event; only when none exists is "<description>.Off" added.
            if(!pluList.Any(x => x.Name.ToUpperInvariant().Contains("OFF") && x.Equation.Trim() == "0"))
            {
                var configurationEvent = new ConfigurationEventPLUVariable();
                configurationEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable).GroupName);
                configurationEvent.Name = VariableDescription + ".Off";
                configurationEvent.Equation = "0";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(configurationEvent);
            }

            // An H-bridge "Forward" event at 100 is renamed to "On" instead of creating a
            // duplicate; this match is case-sensitive, while the fallback check below is not.
            var onPlus = pluList.FirstOrDefault(x => x.Name.Contains("Forward") && x.Equation.Trim() == "100");
            if(onPlus != null)
            {
                onPlus.Name = onPlus.Name.Replace("Forward", "On");
            }
            else if (!pluList.Any(x => x.Name.ToUpperInvariant().Contains("ON") && x.Equation.Trim() == "100"))
            {
                var configurationEvent = new ConfigurationEventPLUVariable();
                configurationEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable).GroupName);
                configurationEvent.Name = VariableDescription + ".On";
                configurationEvent.Equation = "100";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(configurationEvent);
            }

            // Only the first matching Reverse event at -100 is removed from the configuration.
            var rmPlu = pluList.FirstOrDefault(x => x.Name.Contains("Reverse") && x.Equation.Trim() == "-100");
            if(rmPlu != null)
            {
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Remove(rmPlu);
            }
        }

        /// <summary>
        /// Mirror of the high-side routine for H-bridge mode: it ensures Off ("0"), Forward ("100")
        /// and Reverse ("-100") events exist. Example: Out1.Off/0 and Out1.On/100 become
        /// Out1.Off/0, Out1.Forward/100 and a new Out1.Reverse/-100, so switching modes back and
        /// forth round-trips the names.
        /// </summary>
        private void CreateDefaultHBridgePEvents()
        {
            if (ConfigurationService.CurrentConfiguration == null || ConfigurationService.CurrentConfiguration.ProgrammingConfiguration == null)
            {
                return;
            }

            var pluList = new List<ConfigurationEventPLUVariable>();
            
            foreach (var plu in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(
                x => x is ConfigurationEventPLUVariable &&
                     (x as ConfigurationEventPLUVariable).PLUOutputObject == MappedVariable))
            {
                pluList.Add(plu as ConfigurationEventPLUVariable);
            }

            // The Off check is the same as in high-side mode, so an existing Off event is reused.
            if (!pluList.Any(x => x.Name.ToUpperInvariant().Contains("OFF") && x.Equation.Trim() == "0"))
            {
                var configurationEvent = new ConfigurationEventPLUVariable();
                configurationEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable).GroupName);
                configurationEvent.Name = VariableDescription + ".Off";
                configurationEvent.Equation = "0";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(configurationEvent);
            }

            //Update "On" to "Forward" if it is the original value
            var onPlu = pluList.FirstOrDefault(x => x.Name.Contains("On") && x.Equation.Trim() == "100");
            if(onPlu != null)
            {
                // Replace substitutes every "On" in the name, not just the suffix.
                onPlu.Name = onPlu.Name.Replace("On", "Forward");
            }
            else if (!pluList.Any(x => x.Name.ToUpperInvariant().Contains("FORWARD") && x.Equation.Trim() == "100"))
            {
                var configurationEvent = new ConfigurationEventPLUVariable();
                configurationEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable).GroupName);
                configurationEvent.Name = VariableDescription + ".Forward";
                configurationEvent.Equation = "100";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(configurationEvent);
            }

            //Create reverse option if does not already exist
            if (!pluList.Any(x => x.Name.ToUpperInvariant().Contains("REVERSE") && x.Equation.Trim() == "-100"))
            {
                var configurationEvent = new ConfigurationEventPLUVariable();
                configurationEvent.SetPLUOutputObject(MappedVariable, FindVariable(MappedVariable).GroupName);
                configurationEvent.Name = VariableDescription + ".Reverse";
                configurationEvent.Equation = "-100";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(configurationEvent);
            }
        }

        #endregion

        /// <summary>
        /// Static pass-through to the global variable lookup, shared by the instance methods above.
        /// </summary>
        public static Variable FindVariable(string guid)
        {
            return Variable.FindVariable(guid);
        }

        #region Private Methods

        /// <summary>
        /// Settings for a port with no mapped variable, applied at construction and whenever the
        /// mapping is cleared. Unlike SetCommonValues, it also resets braking, command mode,
        /// power-on reset, switch control and loss-of-communication behavior.
        /// </summary>
        private void SetIgnoreValues()
        {
            OutputMode = PdmOutputMode.HBridge;
            OvercurrentMode = PdmOvercurrentMode.ManualReset;
            FeedbackType = PdmFeedbackType.CurrentFeedback;
            FeedbackVariable.DefaultDataType = CurrentFeedbackUnitAbbr;
            OvercurrentShutdownLevel = PdmOvercurrentShutdownLevel.Amps00p0;
            MotorModelBrakingEnabled = false;
            MotorModelCommandMode = PdmMotorModelCommandMode.PwmCommandMode;
            PowerOnResetValue = PdmPowerOnResetValue.Disabled;
            // Setting the source to Disabled already forces the mode through the setter; the next
            // line sets the same mode again.
            SwitchControlSource = PdmSwitchControlSource.Disabled;
            SwitchControlMode = PdmSwitchControlMode.OnIfHighOrLow;
            LossOfCommunicationMode = PdmLossOfCommunicationMode.Off;
            SoftStartStepSize = 255;
            MotorBulbMode = PdmMotorBulbMode.MotorMode;
        }

        /// <summary>
        /// Defaults applied when a variable is first mapped: high-side switch mode with current
        /// feedback. Settings not listed here keep their values.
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

        /// <summary>
        /// Reports an error when a power-on reset value whose enum name contains "Minus" is
        /// combined with high-side switch mode; a disabled value and H-bridge mode are never
        /// flagged.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            if (PowerOnResetValue != PdmPowerOnResetValue.Disabled && OutputMode == PdmOutputMode.HighSideSwitch)
            {
                if (PowerOnResetValue.ToString().Contains("Minus"))
                {
                    validationItems.Add(new ValidationError(
                        $"{PortName} power on reset value cannot be negative.  Negative values are only supported for H-Bridge mode.",
                        "Validation Error", ErrorLevel.Error, this));
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base behavior when serialization begins.
        /// </summary>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
        }

        #endregion
    }
}
