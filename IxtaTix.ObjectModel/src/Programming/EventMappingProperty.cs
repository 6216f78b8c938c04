/*
 * Serializes a property whose value is an event mapping entity. The config-tool format reads and
 * writes the mapping itself, while any other format reads the mapped event pointer through
 * EventMappingEntityBase.EventProperty and ignores writes.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Text;

namespace IxtaTix.ObjectModel.Programming
{
    public class EventMappingProperty : EntityProperty
    {
        public override bool IsObjectPointer
        {
            get
            {
                return false;
            }
        }

        public EventMappingProperty(int ordinal, string propertyName) : base(ordinal, propertyName)
        {
        }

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
            else
            {
                // For other formats, the stored mapping is unwrapped and its MappedEvent property
                // value is read with the same serializer.
                EventMappingEntityBase eventMapping = base.GetValue(entity, serializer) as EventMappingEntityBase;
                return EventMappingEntityBase.EventProperty.GetValue(eventMapping, serializer);
            }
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

            // Writes in any other format are dropped without error.
            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                base.SetValue(entity, value, serializer);
            }
        }

        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            // The value is cast to Int32, so this works only where GetValue returns a boxed int;
            // it yields four bytes in BitConverter's platform byte order.
            return BitConverter.GetBytes((Int32)GetValue(entity, serializer));
        }
    }

}
