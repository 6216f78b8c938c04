/*
 * Thermocouple input port with two variable mappings: the thermocouple type and a break indicator.
 * When either mapping property gets a non-null object, NotifyPropertyChanged fills in that
 * object's default name, initial value, group, persistence and validity. CreateEnum and
 * CreateBreakIndicatorEnum then give the bound variables named values if they have none. The
 * constructor assigns both mappings.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;

namespace IxtaTix.ObjectModel.DeviceInformation.IODefinition
{
    public class ThermocoupleInput : InputOutputPortBase
    {

        #region EntityClass
        public readonly static EntityClass ThermocoupleInputClass = new EntityClass(nameof(ThermocoupleInput));
        #endregion

        #region Properties
        public readonly static VariableMappingProperty ThermocoupleTypeProperty = new VariableMappingProperty(200, nameof(ThermocoupleType)); //Expression property and variable
        public readonly static VariableMappingProperty BreakIndicatorProperty = new VariableMappingProperty(201, nameof(BreakIndicator));

        public VariableMappingEntityBaseSingle ThermocoupleType { get => GetValue<VariableMappingEntityBaseSingle>(ThermocoupleTypeProperty); set => SetValue(ThermocoupleTypeProperty, value); }
        public VariableMappingEntityBaseSingle BreakIndicator { get => GetValue<VariableMappingEntityBaseSingle>(BreakIndicatorProperty); set => SetValue(BreakIndicatorProperty, value); }
        #endregion
        public override Type UserInterfaceType => Type.GetType("IxtaTix.WindowsClient.DeviceInformation.IOPanels.ThermocoupleInputPanel, IxtaTix.WindowsClient");


        public ThermocoupleInput()
        {
            ThermocoupleType = new VariableMappingEntityBaseSingle();
            BreakIndicator = new VariableMappingEntityBaseSingle();
        }
        /// <summary>
        /// Base handling runs first, and the null checks mean that setting a mapping to null
        /// changes no defaults. Both variables default to initial value 0 in group "Input Output
        /// Port Manager". The type variable is persisted and starts valid; the break indicator is
        /// not persisted and starts invalid.
        /// </summary>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            if (entityProperty == ThermocoupleTypeProperty && this.ThermocoupleType != null)
            {
                ThermocoupleType.DefaultVariableName = "ThermocoupleType";
                ThermocoupleType.DefaultInitialValue = 0;
                ThermocoupleType.DefaultGroupName = "Input Output Port Manager";
                ThermocoupleType.DefaultPersisted = true;
                ThermocoupleType.DefaultInitiallyInvalid = false;
            }

            if (entityProperty == BreakIndicatorProperty && this.BreakIndicator != null)
            {
                BreakIndicator.DefaultVariableName = "BreakIndicator";
                BreakIndicator.DefaultInitialValue = 0;
                BreakIndicator.DefaultGroupName = "Input Output Port Manager";
                BreakIndicator.DefaultPersisted = false;
                BreakIndicator.DefaultInitiallyInvalid = true;
            }
        }

        /// <summary>
        /// Adds entries only when the type variable has none, so repeated calls add nothing, and a
        /// list with any entry already is left alone. Value 0 is "Type J" and 1 is "Type K", so the
        /// default initial value 0 means Type J.
        /// </summary>
        public void CreateEnum()
        {
            //take the variable, add enum if enum list is empty            
            var v = this.ThermocoupleType.GetVariable();
            if (v.Enumerations.Count == 0)
            {
                v.Enumerations.Add(new VariableEnumeration() { Value = 0, Name = "Type J" });
                v.Enumerations.Add(new VariableEnumeration() { Value = 1, Name = "Type K" });                
            }
        }

        /// <summary>
        /// Uses the same empty-only rule for the break variable: 0 is "Good Circuit" and 1 is
        /// "Broken Circuit". The default initial value 0 thus reads as a good circuit, though the
        /// variable starts flagged invalid.
        /// </summary>
        public void CreateBreakIndicatorEnum()
        {
            //take the variable, add enum if enum list is empty            
            var v = this.BreakIndicator.GetVariable();
            if (v.Enumerations.Count == 0)
            {
                v.Enumerations.Add(new VariableEnumeration() { Value = 0, Name = "Good Circuit" });
                v.Enumerations.Add(new VariableEnumeration() { Value = 1, Name = "Broken Circuit" });
            }
        }
    }
}
