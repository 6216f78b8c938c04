/*
 * Makes an entity's identity property depend on the format: the ConfigTool format reads and writes
 * the stored value, while device formats substitute the entity's integer ObjectId.
 */
using System;
using System.Text;

namespace IxtaTix.ObjectModel.Framework
{
    public class EntityGuidProperty : EntityProperty
    {
        public EntityGuidProperty(int ordinal, string propertyName)
            : base(ordinal, propertyName)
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
                return entity.ObjectId;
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

            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                base.SetValue(entity, value, serializer);
            }
            else
            {
                // Device formats unbox the incoming value, so it must be a boxed int; the stored
                // property value is not touched.
                entity.ObjectId = (int)value;
            }
        }

        /// <summary>
        /// A Guid value becomes its 16 bytes. Any other value is unboxed as int and becomes 4
        /// bytes, which is what device formats produce.
        /// </summary>
        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            object value = GetValue(entity, serializer);

            if (value is Guid)
            {
                return ((Guid)value).ToByteArray();
            }
            else
            {
                return BitConverter.GetBytes((int)value);
            }
        }
    }
}
