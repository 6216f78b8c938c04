/*
 * Models an analog output port that can run as a PID loop. It holds a default value, a feedback
 * input, an input channel with scale and offset factors, a logging flag, and eight variable
 * mappings for the gains, timing, integral limits, dead zone and throttle feedback. The
 * constructor creates every mapping object, and the PIDModeEnabled setter then configures them:
 * enabling gives each a default name and group and makes it own its variable, while disabling
 * releases that ownership. As in AnalogOutput, unmapping the port's own variable makes the
 * feedback input stop owning its variable.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class PIDLoopAnalogOutput : InputOutputPortBase
    {
        /// <summary>
        /// Entity class identifier for this port type; the property ordinals below run from 200 to
        /// 214.
        /// </summary>
        public static readonly EntityClass PIDLoopAnalogOutputClass = new EntityClass("PIDLoopAnalogOutput");
        /// <summary>
        /// None of the properties in this class is given a SerializerFormats argument, unlike the
        /// definition and indicator properties of AnalogInputOutputMapping.
        /// </summary>
        public static readonly EntityProperty DefaultValueProperty = new EntityProperty(200, "DefaultValue");
        public static readonly EntityProperty AnalogOutputFeedbackProperty = new EntityProperty(201, "AnalogOutputFeedback");
        public static readonly EntityProperty PIDModeEnabledProperty = new EntityProperty(202, "PIDModeEnabled");
        public static readonly EntityProperty InputChannelProperty = new EntityProperty(203, "InputChannel");
        // PID Controls
        public static readonly VariableMappingProperty KpVariableProperty = new VariableMappingProperty(204, "KpVariable");
        /// <summary>
        /// The gain, timing, limit, dead-zone and throttle properties are VariableMappingProperty
        /// instances, so the entity stores a mapping to a program variable rather than the number
        /// itself.
        /// </summary>
        public static readonly VariableMappingProperty KiVariableProperty = new VariableMappingProperty(205, "KiVariable");
        public static readonly VariableMappingProperty KdVariableProperty = new VariableMappingProperty(206, "KdVariable");
        public static readonly VariableMappingProperty DtVariableProperty = new VariableMappingProperty(207,  "DtVariable");

        public static readonly VariableMappingProperty IntegralLowerLimitVariableProperty = new VariableMappingProperty(208, "IntegralLowerLimitVariable");
        public static readonly VariableMappingProperty IntegralUpperLimitVariableProperty = new VariableMappingProperty(209, "IntegralUpperLimitVariable");
        public static readonly VariableMappingProperty DeadZoneErrorVariableProperty = new VariableMappingProperty(210, "DeadZoneErrorVariable");
        public static readonly EntityProperty InputScaleFactorProperty = new EntityProperty(211, "InputScaleFactor");
        public static readonly EntityProperty InputOffsetFactorProperty = new EntityProperty(212, "InputOffsetFactor");
        public static readonly VariableMappingProperty ThrottleFeedbackVariableProperty = new VariableMappingProperty(213, "ThrottleFeedbackVariable");
        public static readonly EntityProperty LoggingEnabledProperty = new EntityProperty(214, "LoggingEnabled");
        /// <summary>
        /// Setting this property also reconfigures the eight PID mapping objects, so they must
        /// already exist; the constructor creates them.
        /// </summary>
        public bool PIDModeEnabled
        {
            get
            {
                return GetValue<bool>(PIDModeEnabledProperty);
            }
            set
            {
                // The flag is stored first, and the mappings are then reconfigured on every set,
                // even when the value is unchanged.
                SetValue(PIDModeEnabledProperty, value);
                // Enabling gives each mapping a default variable name under the "PID." prefix (for
                // example "PID.Kp"), puts it in the "PID Loop" group, marks it initially valid and
                // makes it own its variable.
                if (value)
                {
                    KdVariable.DefaultVariableName = "PID.Kd";
                    KdVariable.DefaultGroupName = "PID Loop";
                    KdVariable.DefaultInitiallyInvalid = false;
                    KdVariable.OwnsVariable = true;

                    KiVariable.DefaultVariableName = "PID.Ki";
                    KiVariable.DefaultGroupName = "PID Loop";
                    KiVariable.DefaultInitiallyInvalid = false;
                    KiVariable.OwnsVariable = true;

                    KpVariable.DefaultVariableName = "PID.Kp";
                    KpVariable.DefaultGroupName = "PID Loop";
                    KpVariable.DefaultInitiallyInvalid = false;
                    KpVariable.OwnsVariable = true;

                    DtVariable.DefaultVariableName = "PID.Dt";
                    DtVariable.DefaultGroupName = "PID Loop";
                    DtVariable.DefaultInitiallyInvalid = false;
                    DtVariable.OwnsVariable = true;

                    DeadZoneErrorVariable.DefaultVariableName = "PID.DeadZoneError";
                    DeadZoneErrorVariable.DefaultGroupName = "PID Loop";
                    DeadZoneErrorVariable.DefaultInitiallyInvalid = false;
                    DeadZoneErrorVariable.OwnsVariable = true;

                    IntegralLowerLimitVariable.DefaultVariableName = "PID.IntegralLowerLimit";
                    IntegralLowerLimitVariable.DefaultGroupName = "PID Loop";
                    IntegralLowerLimitVariable.DefaultInitiallyInvalid = false;
                    IntegralLowerLimitVariable.OwnsVariable = true;

                    IntegralUpperLimitVariable.DefaultVariableName = "PID.IntegralUpperLimit";
                    IntegralUpperLimitVariable.DefaultGroupName = "PID Loop";
                    IntegralUpperLimitVariable.DefaultInitiallyInvalid = false;
                    IntegralUpperLimitVariable.OwnsVariable = true;

                    ThrottleFeedbackVariable.DefaultVariableName = "PID.ThrottleFeedback";
                    ThrottleFeedbackVariable.DefaultGroupName = "PID Loop";
                    ThrottleFeedbackVariable.DefaultInitiallyInvalid = false;
                    ThrottleFeedbackVariable.OwnsVariable = true;
                }
                else
                {
                    // Disabling only clears ownership on all eight mappings; the default names and
                    // group set when enabling stay in place.
                    KdVariable.OwnsVariable = false;
                    KiVariable.OwnsVariable = false;
                    KpVariable.OwnsVariable = false;
                    DtVariable.OwnsVariable = false;
                    DeadZoneErrorVariable.OwnsVariable = false;
                    IntegralLowerLimitVariable.OwnsVariable = false;
                    ThrottleFeedbackVariable.OwnsVariable = false;
                    IntegralUpperLimitVariable.OwnsVariable = false;
                }
            }
        }
        public bool LoggingEnabled
        {
            get
            {
                return GetValue<bool>(LoggingEnabledProperty);
            }
            set
            {
                SetValue(LoggingEnabledProperty, value);
            }
        }
        /// <summary>
        /// Like InputOffsetFactor, this is stored as a float while DefaultValue is a double; these
        /// setters only store the value and do nothing else.
        /// </summary>
        public float InputScaleFactor
        {
            get
            {
                return GetValue<float>(InputScaleFactorProperty);
            }
            set
            {
                SetValue(InputScaleFactorProperty, value);
            }
        }
        /// <summary>
        /// The channel number is stored as a plain integer with no range check in this class.
        /// </summary>
        public int InputChannel
        {
            get
            {
                return GetValue<int>(InputChannelProperty);
            }
            set
            {
                SetValue(InputChannelProperty, value);
            }
        }
        public float InputOffsetFactor
        {
            get
            {
                return GetValue<float>(InputOffsetFactorProperty);
            }
            set
            {
                SetValue(InputOffsetFactorProperty, value);
            }
        }
        /// <summary>
        /// Assigning a new mapping object through this or the other mapping setters does not apply
        /// the defaults PIDModeEnabled gave the previous object; they are applied only when
        /// PIDModeEnabled is set again.
        /// </summary>
        public VariableMappingEntityBaseSingle KpVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(KpVariableProperty);
            }
            set
            {
                SetValue(KpVariableProperty, value);
            }
        }
        public VariableMappingEntityBaseSingle ThrottleFeedbackVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(ThrottleFeedbackVariableProperty);
            }
            set
            {
                SetValue(ThrottleFeedbackVariableProperty, value);
            }
        }
        public VariableMappingEntityBaseSingle KiVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(KiVariableProperty);
            }
            set
            {
                SetValue(KiVariableProperty, value);
            }
        }
        public VariableMappingEntityBaseSingle KdVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(KdVariableProperty);
            }
            set
            {
                SetValue(KdVariableProperty, value);
            }
        }
        public VariableMappingEntityBaseSingle DtVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(DtVariableProperty);
            }
            set
            {
                SetValue(DtVariableProperty, value);
            }
        }
        public VariableMappingEntityBaseSingle IntegralLowerLimitVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(IntegralLowerLimitVariableProperty);
            }
            set
            {
                SetValue(IntegralLowerLimitVariableProperty, value);
            }
        }
        public VariableMappingEntityBaseSingle IntegralUpperLimitVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(IntegralUpperLimitVariableProperty);
            }
            set
            {
                SetValue(IntegralUpperLimitVariableProperty, value);
            }
        }
        public VariableMappingEntityBaseSingle DeadZoneErrorVariable
        {
            get
            {
                return GetValue<VariableMappingEntityBaseSingle>(DeadZoneErrorVariableProperty);
            }
            set
            {
                SetValue(DeadZoneErrorVariableProperty, value);
            }
        }
        public double DefaultValue
        {
            get
            {
                return GetValue<double>(DefaultValueProperty);
            }
            set
            {
                SetValue(DefaultValueProperty, value);
            }
        }
        /// <summary>
        /// The feedback input created in the constructor; NotifyPropertyChanged dereferences it
        /// without a null check.
        /// </summary>
        public StandardInput AnalogOutputFeedback
        {
            get
            {
                return GetValue<StandardInput>(AnalogOutputFeedbackProperty);
            }
            set
            {
                SetValue(AnalogOutputFeedbackProperty, value);
            }
        }

        /// <summary>
        /// Resolves the PID editor panel by assembly-qualified name; this returns null when the
        /// WindowsClient assembly cannot be loaded.
        /// </summary>
        public override Type UserInterfaceType
        {
            get { return Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.PIDLoopAnalogOutputPanel, IxtaTix.WindowsClient"); }
        }
        /// <summary>
        /// Unlike AnalogOutput, this constructor sets PortType to PIDAnalogOut. The feedback input
        /// is a StandardInput with an unspecified port type and the fixed name "Analog Output
        /// Feedback".
        /// </summary>
        public PIDLoopAnalogOutput()
        {
            PortType = InputOutputPortType.PIDAnalogOut;
            AnalogOutputFeedback = new StandardInput()
            {
                PortType = InputOutputPortType.Unspecified,
                PortName = "Analog Output Feedback"
            };
            // Each PID mapping starts as a fresh, unconfigured object; its defaults are applied
            // only later, when PIDModeEnabled is set to true.
            KpVariable = new VariableMappingEntityBaseSingle();
            KiVariable = new VariableMappingEntityBaseSingle();
            KdVariable = new VariableMappingEntityBaseSingle();
            DtVariable = new VariableMappingEntityBaseSingle();
            IntegralLowerLimitVariable = new VariableMappingEntityBaseSingle();
            IntegralLowerLimitVariable = new VariableMappingEntityBaseSingle();
            IntegralUpperLimitVariable = new VariableMappingEntityBaseSingle();
            DeadZoneErrorVariable = new VariableMappingEntityBaseSingle();
            ThrottleFeedbackVariable = new VariableMappingEntityBaseSingle();
        }

        /// <summary>
        /// Base handling runs first. Only a change to the port's own variable mapping that leaves
        /// MappedVariable empty is acted on; all other property changes go only through the base.
        /// </summary>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
            if (entityProperty == VariableMappingEntityBase.VariableProperty && string.IsNullOrEmpty(MappedVariable))
            {
                //this is so if a variable is unmapped the AnalogOutputFeedback will not get deleted
                AnalogOutputFeedback.OwnsVariable = false;
            }
        }
    }
}
