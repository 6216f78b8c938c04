/*
 * Defines a pointer property whose value is inherited up the menu item tree in every format except
 * the config tool format. A null or zero value is replaced by the nearest MenuDataItemBase
 * ancestor's value.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class MenuStylePointerProperty : EntityPointerProperty
    {
        public MenuStylePointerProperty(int ordinal, string propertyName) : base(ordinal, propertyName)
        {
        }
        public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
            Arg.ValidateNotNull("serializer", serializer);
            if (serializer.Format == SerializerFormats.ConfigToolFormat)
                return base.GetValue(entity, serializer);
            var element = entity as MenuDataItemBase;

            object temp = null;
            // Climbs while the value is null or unboxes to int zero. For example, an item with 0
            // under a parent with 0 under a grandparent with 7 yields 7. The loop stops at the
            // first nonzero value or at a parent that is not a MenuDataItemBase; an entity that is
            // not a MenuDataItemBase gives null.
            while ((temp == null || (int)temp == 0) && element != null)
            {
                temp = base.GetValue(element, serializer);

                element = element.Parent as MenuDataItemBase;
            }
            return temp;
        }
    }
}
