/*
 * Describes a menu entry that borrows its variable name, unit, label and decimal places from its
 * first child when that child is a variable-editing or enum item, and otherwise defers to the base
 * class. The menu security value keeps a copy of what it held before its first change through the
 * setter. When serializing to any format other than the config tool format, the security value is
 * packed as a byte into bits 16 and up of MenuItemData.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class MenuDataItem : MenuDataItemBase
    {

        #region Entity Methods
        public static readonly EntityClass MenuDataItemClass = new EntityClass("MenuDataItem");

        public static readonly EntityProperty MenuSecurityProperty = new EntityProperty(150, "MenuSecurity") { SerializationType = SerializerFormats.ConfigToolFormat };

        #endregion

        /// <summary>
        /// Only the first child is checked. The result is null when there are no children or when
        /// the first child does not derive from MenuDataItemEditVariableBase.
        /// </summary>
        public VariableMappingEntityBaseSingle ChildsMappedVariable
        {
            get
            {
                if(MenuDataItems.Count>0)
                    {
                        if(MenuDataItems[0] is MenuDataItemEditVariableBase)
                        {
                            return ((MenuDataItemEditVariableBase)MenuDataItems[0]).MappedVariable;
                        }
                    }
                    return null;
            }
        }
        #region Variables
        public bool MenuSecurityOverride { get; set; }
        public MenuSecurityEnumeration MenuSecurityOriginal { get; set; }
        
        public MenuSecurityEnumeration MenuSecurity
        {
            get { return GetValue<MenuSecurityEnumeration>(MenuSecurityProperty); }
            set {
                // On the first assignment only, the current value is saved to MenuSecurityOriginal
                // before it is overwritten. Later assignments leave that saved copy alone, so it
                // always holds the value from before the first change.
                if(!MenuSecurityOverride)
                {
                    MenuSecurityOriginal = MenuSecurity;
                    MenuSecurityOverride = true;
                }
                    SetValue(MenuSecurityProperty, value); }
        }



        #endregion

        #region Constructor
        public MenuDataItem() : base()
        {
            // Starting with the flag cleared is what lets the first MenuSecurity assignment
            // capture the original value.
            MenuSecurityOverride = false;

        }
        #endregion

        #region Public Methods
        internal override string GetVariable()
        {
            // Returns the child's mapped variable name when the first child maps one; otherwise
            // the base implementation supplies it.
            if (this.ChildsMappedVariable != null)
                return ChildsMappedVariable.MappedVariable;
            return base.GetVariable();
        }
        internal override string GetUnit()
        {
            // With no children this returns an empty string without asking the base. A first child
            // of type MenuDataItemEditVariable supplies the unit of its current selector.
            if (this.MenuDataItems.Count == 0)
                return string.Empty;
            var child = this.MenuDataItems[0] as MenuDataItemEditVariable;
            if (child != null)
                return child.GetCurrentSelector().Unit;
            return base.GetUnit();
        }

        internal override StringInstanceSet GetLabel()
        {
            // With no children the result is null. An enum child whose current enum is null also
            // yields null, and in that case the base is never consulted.
            if (this.MenuDataItems.Count == 0)
                return null;
            var child = this.MenuDataItems[0] as MenuDataItemEditVariable;
            if(child!=null)
                return child.GetCurrentSelector().UnitLabel;
            var child1 = this.MenuDataItems[0] as MenuDataItemEnumVariable;
            if(child1!=null)
            {
                VariableEnumeration value = child1.GetCurrentEnum();
                if(value!=null)
                    return value.DisplayValue;
                return null;
            }
            return base.GetLabel();
        }

        internal override int GetDecimalPlaces()
        {
            // With no children the result is zero. Otherwise the current selector of an
            // edit-variable child decides the decimal places.
            if (this.MenuDataItems.Count == 0)
                return 0;
            var child = this.MenuDataItems[0] as MenuDataItemEditVariable;
            if (child != null)
                return child.GetCurrentSelector().DecimalPlaces;
            return base.GetDecimalPlaces();
        }
        #endregion
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            // The config tool format skips the packing. For other formats the security byte is
            // shifted and ORed in, so bits already set stay set. For example, a value of 3 ORs in
            // 3 << 16 = 196608 (0x30000).
            if(serializer.Format != SerializerFormats.ConfigToolFormat)
            {
                byte now = (byte)MenuSecurity;

                MenuItemData |= (now << 16);
            }

        }

        }
}
