/*
 * In the config tool format this property stores its value normally. In every other format,
 * reading it turns the entity held in the property into the ID that the serializer's strings cache
 * gives the mapped reserved string's instance set, and writing it does nothing.
 */
using System;
using System.Linq;

using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming
{
    public class ReservedStringMappingProperty : EntityProperty
    {
        public override bool IsObjectPointer
        {
            get
            {
                return false;
            }
        }

        public ReservedStringMappingProperty(int ordinal, string propertyName)
            : base(ordinal, propertyName)
        { }

        /// <summary>
        /// Returns 0 when the property holds no ReservedStringMappingEntityBase or when no reserved
        /// string matches its GUID.
        /// </summary>
        public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }

            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                return base.GetValue(entity, serializer);
            }

            // The entity's stored value is read directly, not through base.GetValue, because the
            // non-config formats want the mapped string's ID rather than the stored object.
            ReservedStringMappingEntityBase eventItem = ((IEntity)entity).GetValue(this) as ReservedStringMappingEntityBase;

            StringsList stringList = serializer.GetStringsCache();

            ReservedString rstr = eventItem == null ? null : ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == eventItem.MappedReservedString);
            if (rstr != null)
            {
                return stringList.GetStringID(rstr.StringInstance);
            }

            return 0;
        }

        public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }

            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                base.SetValue(entity, value, serializer);
            }
        }

        /// <summary>
        /// The int is converted with BitConverter, so the byte order follows the machine's
        /// endianness.
        /// </summary>
        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            return BitConverter.GetBytes((int)GetValue(entity, serializer));
        }
    }
}
