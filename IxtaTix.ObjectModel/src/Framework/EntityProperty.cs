/*
 * Defines a serializable entity property: its ordinal, name, editor metadata and the formats it
 * takes part in, with virtual hooks that subclasses override to convert values per format. Values
 * are read and written through the entity's IEntity implementation. GetByteValue turns the current
 * value into the bytes a binary format writes, choosing the encoding from PropertyType.
 */
using System;
using System.Collections.Generic;
using System.Text;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework
{
    public class EntityProperty
    {
        /// <summary>
        /// Defaults are a range bounded by the int limits, no decimal places, and membership in all
        /// three serializer formats. The overloads below chain here and then set label, group or
        /// formats.
        /// </summary>
        public EntityProperty(int ordinal, string propertyName)
        {
            this.MaxValue = int.MaxValue;
            this.MinValue = int.MinValue;
            this.DecimalPlaces = 0;
            this.Ordinal = ordinal;
            this.PropertyName = propertyName;
            this.SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat;
        }

        public EntityProperty(int ordinal, string propertyName, string label, string group)
            : this(ordinal, propertyName)
        {
            this.Group = group;
            this.Label = label;
        }

        public EntityProperty(int ordinal, string propertyName, SerializerFormats serializationType, string label, string group)
            : this(ordinal, propertyName, serializationType)
        {
            this.Group = group;
            this.Label = label;
        }

        public EntityProperty(int ordinal, string propertyName, SerializerFormats serializationType)
            : this(ordinal, propertyName)
        {
            this.SerializationType = serializationType;
        }

        public virtual object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // The serializer is ignored here; overrides use its Format to convert per format.
            return ((IEntity)entity).GetValue(this);
        }

        public virtual void SetValue(EntityBase entity, object value, EntityDataSerializer serializer)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            ((IEntity)entity).SetValue(this, value, false);
        }

        public bool IsAdvanced { get; set; }

        public bool HideInScripting { get; set; }

        /// <summary>
        /// The property can be bound to data (a variable) in the editor.
        /// </summary>
        public bool CanDataBind { get; set; }

        public string HelpText { get; set; }

        public Type PropertyType { get; set; }

        public bool IgnoreInChangeNotification { get; set; }

        public int FixedSizeProperty { get; set; }

        public int Ordinal { get; private set; }

        public int DisplayOrdinal { get; set; }

        public string PropertyName { get; private set; }

        public decimal MaxValue { get; set; }

        public decimal MinValue { get; set; }

        public int DecimalPlaces { get; set; }

        public string Label { get; set; }

        public string Group { get; set; }

        public SerializerFormats SerializationType { get; set; }

        /// <summary>
        /// False for fixed-size properties, which CalculateSize counts at their fixed length.
        /// Otherwise true for strings, lists and entity types; a null PropertyType gives false.
        /// </summary>
        public virtual bool IsObjectPointer
        {
            get
            {
                if (this.FixedSizeProperty > 0)
                {
                    return false;
                }

                return typeof(string).IsAssignableFrom(this.PropertyType) ||
                    typeof(System.Collections.IList).IsAssignableFrom(this.PropertyType) ||
                    typeof(EntityBase).IsAssignableFrom(this.PropertyType);
            }
        }

        public string EditMask { get; set; }

        /// <summary>
        /// Color is tested before the ValueType branch because it is itself a value type but needs
        /// RGBA conversion. Strings are encoded, as UTF-8, only when fixed-size; any other type,
        /// such as a plain string or a list, returns null.
        /// </summary>
        public virtual byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            Arg.ValidateNotNull("serializer", serializer);

            object value = this.GetValue(entity, serializer);

            if (this.PropertyType == typeof(StringInstanceSet))
            {
                // A StringInstanceSet is written as the ID the serializer's strings cache assigns
                // to it.
                StringsList stringsCache = serializer.GetStringsCache();
                StringInstanceSet stringInstanceSet = value as StringInstanceSet;
                return BitConverter.GetBytes(stringsCache.GetStringID(stringInstanceSet));
            }
            else if (this.PropertyType == typeof(System.Drawing.Color))
            {
                return BitConverter.GetBytes(ConvertToRGBA(serializer, (uint)((System.Drawing.Color)value).ToArgb()));
            }
            else if (typeof(ValueType).IsAssignableFrom(this.PropertyType))
            {
                return GetValueTypeBytes(value);
            }
            else if (this.PropertyType == typeof(byte[]))
            {
                return (byte[])value;
            }
            else if (this.PropertyType == typeof(string) && this.FixedSizeProperty > 0)
            {
                return System.Text.Encoding.UTF8.GetBytes((string)value);
            }

            return null;
        }

        /// <summary>
        /// Small devices take ARGB unchanged; other formats move the alpha byte to the end.
        /// Example: 0x80FF0000 shifted left by 8 drops alpha to give 0xFF000000, then OR with 0x80
        /// gives 0xFF000080.
        /// </summary>
        private uint ConvertToRGBA(EntityDataSerializer serializer, uint color)
        {
            if (serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                return color;
            }
            else
            {
                return (color << 8) | ((color & 0xFF000000) >> 24);
            }
        }

        /// <summary>
        /// Covers the listed primitive types and enums. A bool becomes a 4-byte Int32 (1 or 0), a
        /// byte becomes a single byte, and any other type, such as decimal or char, returns null.
        /// </summary>
        public static byte[] GetValueTypeBytes(object value)
        {
            Arg.ValidateNotNull("value", value);

            if (value.GetType() == typeof(int))
            {
                return BitConverter.GetBytes((int)value);
            }
            else if (value.GetType() == typeof(uint))
            {
                return BitConverter.GetBytes((uint)value);
            }
            else if (value.GetType() == typeof(byte))
            {
                return new byte[] { (byte)value };
            }
            else if (value.GetType() == typeof(short))
            {
                return BitConverter.GetBytes((short)value);
            }
            else if (value.GetType() == typeof(bool))
            {
                return BitConverter.GetBytes(Convert.ToInt32((bool)value));
            }
            else if (value.GetType() == typeof(double))
            {
                return BitConverter.GetBytes((double)value);
            }
            else if (value.GetType() == typeof(float))
            {
                return BitConverter.GetBytes((float)value);
            }
            else if (typeof(Enum).IsAssignableFrom(value.GetType()))
            {
                // Enums are unboxed as int, giving 4 bytes.
                return BitConverter.GetBytes((int)value);
            }
            else if (value.GetType() == typeof(ulong))
            {
                return BitConverter.GetBytes((ulong)value);
            }
            else if (value.GetType() == typeof(long))
            {
                return BitConverter.GetBytes((long)value);
            }

            return null;
        }
    }
}
