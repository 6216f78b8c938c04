using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// The LampData class is used to determine if a specific gauge object should be shown or hidden based on a variable value.
    /// You can specify a range by which to determine visibility, or a static "Active" (<see cref="Inactive"/> == false) condition which is determined by whether or not the variable is <see cref="Framework.ISyncFromLibera"/> enabled (in dynamic simulation this will always be false)
    /// </summary>
    public class LampData : EntityBase, IListBinding
    {

        #region Entity Class and Properties

        /// <summary>
        /// The Class
        /// </summary>
        public static readonly EntityClass LampDataClass = new EntityClass("LampData");

        /// <summary>
        /// The minimum range of where this object is displayed
        /// </summary>
        public static readonly EntityProperty MinimumRangeProperty = new EntityProperty(208, "MinimumRange", "Minimum Value", "(Visible Condition)") { DecimalPlaces = 10, DisplayOrdinal = 1, MinValue = decimal.MinValue, MaxValue = decimal.MaxValue, HelpText = "Show this object when the Expression Variable is greater than this value." };
        /// <summary>
        /// The maximum range of where the object is displayed
        /// </summary>
        public static readonly EntityProperty MaximumRangeProperty = new EntityProperty(209, "MaximumRange", "Maximum Value", "(Visible Condition)") { DecimalPlaces = 10, DisplayOrdinal = 2, MinValue = decimal.MinValue, MaxValue = decimal.MaxValue, HelpText = "Show this object when the Expression Variable is less than this value." };
        /// <summary>
        /// When true, the lamp is Active when the variable has <see cref="Framework.ISyncFromLibera.IsSyncEnabled"/> set to false
        /// </summary>
        public static readonly EntityProperty InactiveProperty = new EntityProperty(210, "Inactive", "Show When Inactive", "(Visible Condition)") { DisplayOrdinal = 3, HelpText = "Show this object when the Lamp Variable is not valid." };//Lamp shows off until the lamp property resolves from the ViewModel to an Ethernet/IP address, resulting in the property being enabled.  Then lamp toggles on/off depending on range.
        /// <summary>
        /// When true the lamp is shown when the value is not in any range
        /// </summary>
        public static readonly EntityProperty DefaultProperty = new EntityProperty(211, "Default", "Shown Out of Range", "(Visible Condition)") { DisplayOrdinal = 3, HelpText = "Show this object when the Lamp Variable not in the range of any lamped items on this page" };
        /// <summary>
        /// Indicates whether the condition variable should be compared to the maximum value using greater/less than (default = false) or greater than or equal/less than or equal to (Discrete = true)
        /// </summary>
        public static readonly EntityProperty DiscreteProperty = new EntityProperty(213, "Discrete", "Include Max Value", "(Visible Condition)") { DisplayOrdinal = 3, HelpText = "When comparing the lamp value to the maximum value include the maximum value (<= as opposed to <)" };
        /// <summary>
        /// This is the Guid for the condition variable
        /// </summary>
        public static readonly EntityPointerProperty LampDataGuidProperty = new EntityPointerProperty(214, "LampDataGuid") { DisplayOrdinal = 0, Label = "Condition Variable", Group = "(Visible Condition)", HelpText = "Use this variable to determine if this object should be shown" };
        /// <summary>
        /// This is the units for the minimum and maximum ranges. The maximum and minimum ranges are not automatically converted using units of measure.
        /// </summary>
        public static readonly EntityProperty LampUnitProperty = new EntityProperty(216, "LampUnit", "Variable Unit", "(Visible Condition)") { DisplayOrdinal = 0, SerializationType = SerializerFormats.ConfigToolFormat, HelpText = "Use this Unit Of Measure when defining the max and min value" };
        /// <summary>
        /// Not used
        /// </summary>
        public static readonly EntityProperty LampMultiplyProperty = new EntityProperty(218, "LampMultiply", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { IgnoreInChangeNotification = true };
        /// <summary>
        /// Not used
        /// </summary>
        public static readonly EntityProperty LampPostAddProperty = new EntityProperty(219, "LampPostAdd", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { IgnoreInChangeNotification = true };
        /// <summary>
        /// True to always show the parent item in the Dynamic Gauge Simulation and Designer. This is the default.  False to make the item invisible unless it meets it's range criteria.
        /// </summary>
        public static readonly EntityProperty ShowInDesignerProperty = new EntityProperty(220, "ShowInDesigner", "Show in Designer", "(Visible Condition)") { DisplayOrdinal = 3, HelpText = "Always show this object when dynamic simulation is not running", SerializationType = SerializerFormats.ConfigToolFormat };
        /// <summary>
        /// The list lamp element
        /// </summary>
        public static readonly EntityProperty ListLampElementProperty = new EntityProperty(230, "ListBinding", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// LampType to identify numeric and string types
        /// </summary>
        public static readonly EntityProperty LampTypeProperty = new EntityProperty(231, "LampType", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Expression if item needs to use multiple controls for lamping
        /// </summary>
        public static readonly ExpressionEntityProperty ExpressionProperty = new ExpressionEntityProperty(232, "Expression") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat }; //List Expression for single comparison against a value.

        #endregion

        /// <summary>
        /// Gets or sets the expression.
        /// </summary>
        /// <value>
        /// The expression.
        /// </value>
        public Expression Expression
        {
            get { return GetValue<Expression>(ExpressionProperty); }
            set { SetValue(ExpressionProperty, value); }
        }

        /// <summary>
        /// The type of the Lamp
        /// </summary>
        public LampType LampType
        {
            get { return GetValue<LampType>(LampTypeProperty); }
            set { SetValue(LampTypeProperty, value); }
        }

        /// <summary>
        /// Returns true if the Ethernet/IP tag was specified and it supports Numeric values
        /// </summary>
        public bool SupportsNumericBinding
        {
            get
            {
                // Numeric binding is always reported as supported, whatever tag is bound.
                return true;
            }
        }

        /// <summary>
        /// Returns true if the Ethernet/IP tag was specified and it supports String values.
        /// </summary>
        public bool SupportsStringBinding
        {
            // String binding is never reported as supported.
            get { return false; }
        }

        /// <summary>
        /// A textual description of the list binding.  List Name and List Column Name.
        /// </summary>
        public string ListLampDescription
        {
            get
            {
                if (ListBinding != null)
                {
                    // Throws if ListName is null; ListColumnName may be null and then adds nothing
                    // after the dot.
                    return ListBinding.ListName.ToString() + "." + ListBinding.ListColumnName;
                }
                else
                {
                    return "(None)";
                }
            }
        }

        public ListBinding ListBinding
        {
            get { return GetValue<ListBinding>(ListLampElementProperty); }
            set { SetValue(ListLampElementProperty, value); }
        }

        public float LampMultiply
        {
            get { return GetValue<float>(LampMultiplyProperty); }
            set { SetValue(LampMultiplyProperty, value); }
        }

        public float LampPostAdd
        {
            get { return GetValue<float>(LampPostAddProperty); }
            set { SetValue(LampPostAddProperty, value); }
        }


        /// <summary>
        /// true to always display the entity in the gauge studio (default to true for lamps that could be out of the min/max range)
        /// </summary>
        public bool ShowInDesigner
        {
            get { return GetValue<bool>(ShowInDesignerProperty); }
            set { SetValue(ShowInDesignerProperty, value); }
        }

        public string LampDataGuid
        {
            get { return GetValue<string>(LampDataGuidProperty); }
            set
            {
                SetValue(LampDataGuidProperty, value);
                // After the guid is stored, the unit is brought in line with the new variable.
                Variable v = Variable.FindVariable(value);//find the variable this one links to
                if (v != null && v.InputUnit != null)
                {//update lampunit if the variable has a unit of measure and it's not selectable
                    // Reached only when the found variable has an InputUnit.
                    ConfigListItemCollection cpc = v.InputUnit.ToUnitNames;
                    // LampUnit is changed only when the variable's own unit is one of the
                    // selectable units and the current LampUnit is not, so a valid unit the user
                    // chose is kept.
                    if (cpc.Contains(v.InputUnit.UnitAbbr))
                    {
                        if (!cpc.Contains(LampUnit))
                        {
                            LampUnit = v.InputUnit.UnitAbbr;
                        }
                    }
                }
            }
        }

        public string LampUnit
        {
            get { return GetValue<string>(LampUnitProperty); }
            set { SetValue(LampUnitProperty, value); }
        }

        /// <summary>
        /// Find a friendly name for the lampdata id, or "No Value"
        /// </summary>
        public string LampDataDisplayName
        {
            get
            {
                Variable v = Variable.FindVariable(LampDataGuid);
                // Falls back to "No Value" when the guid is empty or does not match a variable.
                if (v != null) return v.NameIdentifier;
                return "No Value";
            }
        }

        public double MinRangeAsDouble
        {
            // These wrappers pass straight through to the double properties; any rounding comes
            // from the entity storage, whose property metadata allows 10 decimal places.
            get { return MinimumRange; }
            set { MinimumRange = value; }
        }

        public double MaxRangeAsDouble
        {
            get { return MaximumRange; }
            set { MaximumRange = value; }
        }

        /// <summary>
        /// Defines the minimum value as a double
        /// </summary>
        public double MinimumRange
        {
            get { return GetValue<double>(MinimumRangeProperty); }
            set { SetValue(MinimumRangeProperty, value); }
        }

        /// <summary>
        /// Defines the maximum value as a double
        /// </summary>
        public double MaximumRange
        {
            get { return GetValue<double>(MaximumRangeProperty); }
            set { SetValue(MaximumRangeProperty, value); }
        }

        /// <summary>
        /// When true (discrete mode) the lamp is active whenever the value is less than or equal to the max value, when false (default) the value is active when it's less than the max value
        /// </summary>
        public bool Discrete
        {
            get { return GetValue<bool>(DiscreteProperty); }
            set { SetValue(DiscreteProperty, value); }
        }

        public bool Inactive
        {
            get { return GetValue<bool>(InactiveProperty); }
            set { SetValue(InactiveProperty, value); }
        }

        /// <summary>
        /// Defines default display behavior
        /// </summary>
        public bool Default
        {
            get { return GetValue<bool>(DefaultProperty); }
            set { SetValue(DefaultProperty, value); }
        }
        /// <summary>
        /// default constructor
        /// </summary>
        public LampData()
        {
            // Every lamp starts with its own Expression, so the getter does not return null on a
            // new instance.
            Expression = new Expression() { Description = "Lamp Expression" };
        }

        #region EntityBase Members
        /// <summary>
        /// Called by entity base when a property value has been changed
        /// </summary>
        /// <param name="entityProperty">The entity property.</param>
        /// <param name="value">The value.</param>
        /// <param name="previousValue">The previous value.</param>
        /// <param name="reference">The reference.</param>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
            // The change is passed on to the owning entity, so the parent item updates when a
            // visibility setting changes. If there is no parent, only this entity is notified.
            Parent?.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
        }
        #endregion EntityBase Members
    }
}
