/*
 * PWM output port with four variable mappings: duty cycle, frequency, current feedback and voltage
 * feedback. The constructor creates each mapping, and each gets a default variable name when its
 * property changes. The editor panel type is looked up by name.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class PWMOutput : InputOutputPortBase
    {
        #region EntityClass
        public readonly static EntityClass PWMOutputClass = new EntityClass(nameof(PWMOutput));
        #endregion

        #region *Properties
        public readonly static VariableMappingProperty DutyCycleProperty = new VariableMappingProperty(200, nameof(DutyCycle)); //Expression property and variable
        public readonly static VariableMappingProperty FrequencyProperty = new VariableMappingProperty(201, nameof(Frequency));
        public readonly static VariableMappingProperty CurrentFeedbackProperty = new VariableMappingProperty(202, nameof(CurrentFeedback));
        public readonly static VariableMappingProperty VoltageFeedbackProperty = new VariableMappingProperty(203, nameof(VoltageFeedback));

        public VariableMappingEntityBaseSingle DutyCycle { get => GetValue<VariableMappingEntityBaseSingle>(DutyCycleProperty); set => SetValue(DutyCycleProperty, value); }
        public VariableMappingEntityBaseSingle Frequency { get => GetValue<VariableMappingEntityBaseSingle>(FrequencyProperty); set => SetValue(FrequencyProperty, value); }
        public VariableMappingEntityBaseSingle CurrentFeedback { get => GetValue<VariableMappingEntityBaseSingle>(CurrentFeedbackProperty); set => SetValue(CurrentFeedbackProperty, value); }
        public VariableMappingEntityBaseSingle VoltageFeedback { get => GetValue<VariableMappingEntityBaseSingle>(VoltageFeedbackProperty); set => SetValue(VoltageFeedbackProperty, value); }
        #endregion
        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.PWMOutputPanel, IxtaTix.WindowsClient");     
        /// <summary>
        /// Gives every mapping property a new object, so all four getters return non-null after
        /// construction.
        /// </summary>
        public PWMOutput()
        {
            DutyCycle = new VariableMappingEntityBaseSingle();
            Frequency = new VariableMappingEntityBaseSingle();
            CurrentFeedback = new VariableMappingEntityBaseSingle();
            VoltageFeedback = new VariableMappingEntityBaseSingle();
        }
        /// <summary>
        /// Base handling runs first. Then, if the changed property is one of the four mappings, a
        /// fixed default variable name is written onto the object that property now holds, read
        /// back through its getter. Example: assigning a new Frequency mapping leaves it with
        /// DefaultVariableName "PWMFrequency". Changes to other properties touch no mapping. Only
        /// the name default is set here; initial value, group and persistence defaults are not
        /// touched.
        /// </summary>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            if (entityProperty == DutyCycleProperty)
            {
                DutyCycle.DefaultVariableName = "PWMDutyCycle";
            }

            if (entityProperty == FrequencyProperty)
            {
                Frequency.DefaultVariableName = "PWMFrequency";
            }

            if (entityProperty == CurrentFeedbackProperty)
            {
                CurrentFeedback.DefaultVariableName = "PWMCurrentFeedback";
            }

            if (entityProperty == VoltageFeedbackProperty)
            {
                VoltageFeedback.DefaultVariableName = "PWMVoltageFeedback";
            }
        }
    }
}
