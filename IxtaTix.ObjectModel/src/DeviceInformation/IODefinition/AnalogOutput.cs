/*
 * Models an analog output port with a default value, a selected-curve reference and a feedback
 * input that is created along with it. When the port's own variable is unmapped,
 * NotifyPropertyChanged makes the feedback input stop owning its variable.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class AnalogOutput : InputOutputPortBase
    {
        public static readonly EntityClass AnalogOutputClass = new EntityClass("AnalogOutput");
        public static readonly EntityProperty DefaultValueProperty = new EntityProperty(200, "DefaultValue");
        public static readonly EntityProperty AnalogOutputFeedbackProperty = new EntityProperty(201, "AnalogOutputFeedback");
        /// <summary>
        /// SelectedCurve is declared as an EntityPointerProperty but exposed as a string; the
        /// constructor starts it as empty rather than null.
        /// </summary>
        public static readonly EntityPointerProperty SelectedCurveProperty = new EntityPointerProperty(202, "SelectedCurve");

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
        public string SelectedCurve
        {
            get
            {
                return GetValue<string>(SelectedCurveProperty);
            }
            set
            {
                SetValue(SelectedCurveProperty, value);
            }
        }

        public override Type UserInterfaceType
        {
            get { return Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.AnalogOutputPanel, IxtaTix.WindowsClient"); }
        }
        /// <summary>
        /// PortType is not set here; only the feedback input gets one, an unspecified port type,
        /// along with the fixed name "Analog Output Feedback".
        /// </summary>
        public AnalogOutput()
        {
            SelectedCurve = string.Empty;
            AnalogOutputFeedback = new StandardInput()
            {
                PortType = InputOutputPortType.Unspecified,
                PortName = "Analog Output Feedback"
            };
        }

        /// <summary>
        /// Base handling runs first. Only a change to the port's own VariableProperty that leaves
        /// MappedVariable empty touches the feedback input, and this relies on AnalogOutputFeedback
        /// being non-null, as the constructor makes it.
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
