/*
 * Stores an IPv4 address as dotted text for the ConfigTool format, and packs it into a uint with
 * the first octet highest for device formats.
 */
using System;
using System.Linq;
using System.Text;

namespace IxtaTix.ObjectModel.Framework
{
    public class EntityTcpipAddressProperty : EntityProperty
    {
        public EntityTcpipAddressProperty(int ordinal, string propertyName)
            : base(ordinal, propertyName)
        {
            this.PropertyType = typeof(int);
        }

        public override bool IsObjectPointer
        {
            get
            {
                return false;
            }
        }

        public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
            // A null serializer reads as null and makes SetValue return without doing anything,
            // instead of throwing.
            if (serializer == null)
            {
                return null;
            }

            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                return base.GetValue(entity, serializer);
            }
            else
            {
                string[] ipparts = base.GetValue(entity, serializer).ToString().Split('.');
                return (uint.Parse(ipparts[0]) << 24) | (uint.Parse(ipparts[1]) << 16) | (uint.Parse(ipparts[2]) << 8) | uint.Parse(ipparts[3]);
            }
        }

        public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer)
        {
            if (serializer == null)
            {
                return;
            }

            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                base.SetValue(entity, value, serializer);
            }
            else
            {
                // Reverses the packing. The value must be a boxed uint, and each byte is masked
                // out to rebuild the dotted text.
                uint longip = (uint)value;
                string a = ((longip >> 24) & 0xFF).ToString();
                string b = ((longip >> 16) & 0xFF).ToString();
                string c = ((longip >> 8) & 0xFF).ToString();
                string d = ((longip) & 0xFF).ToString();
                string ip = String.Join(".", new string[] { a, b, c, d });
                base.SetValue(entity, ip, serializer);
            }
        }

        /// <summary>
        /// Needs a device-format serializer so that GetValue returns the packed uint.
        /// </summary>
        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            return BitConverter.GetBytes((uint)GetValue(entity, serializer));
        }
    }
}
