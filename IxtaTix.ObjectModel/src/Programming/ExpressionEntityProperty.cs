/*
 * Serializes an expression according to the serializer's format. Small-device output is the
 * expression's RPN string, while the combined config-tool and large-device format writes an
 * integer index looked up in the serializer's expression cache. Other formats fall back to the
 * base property value.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxtaTix.ObjectModel.Programming
{
    public class ExpressionEntityProperty : EntityProperty
    {
        public override bool IsObjectPointer
        {
            get
            {
                // HasFlag with the combined value needs both flags set, so the property counts as
                // a pointer unless the platform format includes config-tool and large-device
                // together.
                return !ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
            }
        }

        public ExpressionEntityProperty(int ordinal, string propertyName) : base(ordinal, propertyName)
        {
            PropertyType = typeof(string);
        }

        public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }

            // Small-device is checked first, so it wins whenever its flag is present; the
            // expression is the entity itself if it implements IExpression, otherwise the stored
            // property value.
            if (serializer.Format.HasFlag(SerializerFormats.SmallDeviceFormat))
            {
                return ExpressionManagement.GetRPNString(entity as IExpression ?? base.GetValue(entity, serializer) as IExpression);
            }

            if (serializer.Format.HasFlag(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat))
            {
                IExpression exp = entity as IExpression ?? base.GetValue(entity, serializer) as IExpression;
                string exprString = ExpressionManagement.GetRPNString(exp);
                Dictionary<string, int> expressionCache = serializer.GetExpressionCache();

                int outInt = 0;
                if (expressionCache.TryGetValue(exprString, out outInt))
                {
                    return outInt;
                }

                // An RPN string missing from the cache yields -1; if the cache maps it to 3, the
                // result is 3.
                return -1;
            }

            return base.GetValue(entity, serializer);
        }

        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            // Small-device values become the UTF-8 bytes of the RPN string; every other format is
            // cast to Int32 and written as four bytes.
            if (serializer.Format.HasFlag(SerializerFormats.SmallDeviceFormat))
            {
                string str = (string)GetValue(entity, serializer);
                return Encoding.UTF8.GetBytes(str);
            }
            else
            {
                return BitConverter.GetBytes((Int32)GetValue(entity, serializer));
            }
        }
    }
}
