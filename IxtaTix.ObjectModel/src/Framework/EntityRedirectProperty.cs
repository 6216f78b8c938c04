/*
 * Exposes another property's value under a second name, the original name plus "Redirected"
 * (Target becomes TargetRedirected), written as a 4-byte int.
 */
using System;
using System.Text;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework
{
    public class EntityRedirectProperty : EntityProperty
    {
        private EntityProperty relatedProperty;

        public EntityRedirectProperty(int ordinal, EntityProperty property)
            : base(ordinal, property.PropertyName + "Redirected")
        {
            Arg.ValidateNotNull("property", property);

            this.relatedProperty = property;
            this.PropertyType = typeof(int);
        }

        public override bool IsObjectPointer
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The related property's GetValue runs with this serializer, so a related pointer property
        /// yields its object ID. The result must unbox as int.
        /// </summary>
        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            return BitConverter.GetBytes((int)this.relatedProperty.GetValue(entity, serializer));
        }
    }
}
