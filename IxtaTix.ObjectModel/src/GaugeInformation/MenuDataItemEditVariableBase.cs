/*
 * Describes a menu item that owns exactly one mapped variable. Every read stamps default group and
 * variable names onto it, DefaultValue converts between decimal and the variable's double, and
 * deleting the item deletes the variable too.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class MenuDataItemEditVariableBase : MenuDataItemBase
    {
        #region Entity Methods
        public static readonly VariableMappingProperty MappedVariableProperty = new VariableMappingProperty(200, "MappedVariable");
        #endregion Entity Methods

        #region Base Entity
        protected override void OnDelete()
        {
            base.OnDelete();
            // The owned variable is deleted after the base deletion, but only when one is present.
            if (MappedVariable != null)
            {
                ((IEntity)MappedVariable).Delete();
            }
        }
        #endregion Base Entity

        #region Properties
        public VariableMappingEntityBaseSingle MappedVariable
        {
            get
            {
                // The default names are assigned on every read, so any other names set on the
                // variable directly are replaced the next time this property is read.
                var variable = GetValue<VariableMappingEntityBaseSingle>(MappedVariableProperty);

                variable.DefaultGroupName = "Menu Items";
                variable.DefaultVariableName = "Menu Variable";
                return variable;
            }

            set { SetValue(MappedVariableProperty, value); }
        }
        public decimal DefaultValue
        {
            get { return (decimal)MappedVariable.DefaultValue; }
            set { MappedVariable.DefaultValue = (double)value; }
        }
        #endregion

        public MenuDataItemEditVariableBase()
        {
            // The variable must exist before DefaultValue is touched, because both of
            // DefaultValue's accessors dereference MappedVariable.
            MappedVariable = new VariableMappingEntityBaseSingle();
            
            // Round-trips the variable's own default through decimal and back to double, which
            // stores it again in place.
            DefaultValue = (decimal)MappedVariable.DefaultValue;
        }

    }
}
