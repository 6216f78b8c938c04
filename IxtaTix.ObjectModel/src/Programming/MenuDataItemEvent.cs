using System.Linq;
using System.Reflection.Emit;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Programming
{
    /// <summary>
    /// Data Item for this implementation of the Menu Parameters with an Event-Based Interface
    /// </summary>
    public class MenuDataItemEvent:MenuDataItemBase
    {
        /// <summary>
        /// Gets or Sets the MappedEvent that will be sent to RVC devices or DV.
        /// </summary>
        new public EventMappingEntitySingle MappedEvent
        {
            get
            {
                return this.GetValue<EventMappingEntitySingle>(MappedEventProperty);
            }
            set
            {
                this.SetValue(MappedEventProperty, value);
            }
        }

        /// <summary>
        /// Gets or Sets the security level of this menu item.
        /// </summary>
        public MenuSecurityEnumeration MenuSecurity
        {
            get
            {
                return this.GetValue<MenuSecurityEnumeration>(MenuSecurityProperty);
            }
            set
            {
                this.SetValue(MenuSecurityProperty, value);
            }
        }

        #region IEntity Members

        /// <summary>
        /// Entity Class
        /// </summary>
        public static readonly EntityClass MenuDataItemClass = new EntityClass("MenuDataItemEvent");

        /// <summary>
        /// The mapped event.
        /// </summary>
        public static readonly EventMappingProperty MappedEventProperty = new EventMappingProperty(200, "MappedEvent");

        /// <summary>
        /// The menu security.
        /// </summary>
        public static readonly EntityProperty MenuSecurityProperty = new EntityProperty(202, "MenuSecurity")
        {
            SerializationType = SerializerFormats.ConfigToolFormat
        };

        #endregion

        /// <summary>
        /// Creates a new instance of this type.
        /// </summary>
        public MenuDataItemEvent()
        {
            // A new item always has its own mapped event, which OnDelete later deletes with it.
            this.MappedEvent = new EventMappingEntitySingle();
        }

        #region Overrides

        /// <summary>
        /// Override this method to delete data entered in this entity that isn't
        /// owned by the base entity, such as an entity or blob.
        /// </summary>
        protected override void OnDelete()
        {
            // The mapped event is owned by this item, so it is deleted along with it.
            base.OnDelete();
            ((IEntity)this.MappedEvent).Delete();
        }

        /// <summary>
        /// Overridden to fix the high integer value of the Menu Item Data for a consolidated Serializer Format
        /// </summary>
        /// <param name="serializer"></param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            if (serializer.Format != SerializerFormats.ConfigToolFormat)
            {
                //Extract the MenuData from the MenuItemData
                int Data = this.MenuItemData;
                byte menuSecurity = (byte)this.MenuSecurity;
                // For non-native formats the security level is ORed into bits 16-23, so level 2
                // adds 0x20000. Bits 16-23 are cleared before the OR each time serialization starts.
                this.MenuItemData &= ~(0xFF << 16);
                this.MenuItemData |= (menuSecurity << 16);
            }
        }

        #endregion
    }
}
