/*
 * Stores a reference to another entity as a GUID string and converts it to and from the integer
 * object ID that device formats carry. Reading for a device format maps the GUID through the
 * serializer. Writing stores the raw ID as text and queues the entity, and FixKey later replaces
 * that text with the GUID the serializer resolves.
 */
using System;
using System.Text;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework
{
    public class EntityPointerProperty : EntityProperty, ICacheableReference 
    {
        public EntityPointerProperty(int ordinal, string propertyName)
            : base (ordinal, propertyName)
        {
        }

        public bool ThrowsOnCacheMiss { get; set; } = true;

        public override bool IsObjectPointer
        {
            get
            {
                return false;
            }
        }

        public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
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
                // GetObjectId turns a null or empty GUID into 0, the same value GetGuid turns back
                // into an empty string.
                return GetObjectId(serializer, base.GetValue(entity, serializer) as string);
            }
        }

        public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer)
        {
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
                // A null value leaves the property unchanged and queues nothing.
                if (value != null)
                {
                    serializer.AddToBinaryProcessingQueue(entity, this);
                    base.SetValue(entity, value.ToString(), serializer);
                }
            }
        }

        /// <summary>
        /// The stored value must still be the numeric text written by SetValue, since it is parsed
        /// with int.Parse. For example, "17" is replaced by the GUID the serializer maps to 17, and
        /// "0" by an empty string.
        /// </summary>
        public void FixKey(EntityBase entity, EntityDataSerializer serializer)
        {
            string guid = GetGuid(serializer, int.Parse((string)base.GetValue(entity, serializer)));
            base.SetValue(entity, guid, serializer);
        }

        /// <summary>
        /// Needs a device-format serializer, where GetValue returns the mapped int ID.
        /// </summary>
        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            return BitConverter.GetBytes((int)GetValue(entity, serializer));
        }

        protected virtual int GetObjectId(EntityDataSerializer serializer, string value)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }

            if (!String.IsNullOrEmpty(value))
            {
                return serializer.GetObjectIdFromGuid(value);
            }

            return 0;
        }

        protected virtual string GetGuid(EntityDataSerializer serializer, int value)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }

            // IDs of zero or below yield an empty string without asking the serializer.
            if (value > 0)
            {
                return serializer.GetGuidFromObjectid(value);
            }

            return string.Empty;
        }
    }
}
