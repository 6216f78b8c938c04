/*
 * Defines an entity property whose value read throws ArgumentNullException when the entity or
 * serializer is null, and otherwise returns whatever the base EntityProperty read gives.
 */
namespace IxtaTix.ObjectModel.CultureInformation
{
    using IxtaTix.ObjectModel.Framework;
    using System;

    public class LowCostPlatformImageProperty : EntityProperty
    {
        public LowCostPlatformImageProperty(int ordinal, string propertyName)
            : base(ordinal, propertyName)
        {
        }

        public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }
              
            // Both null checks run first, so the base read only ever sees non-null arguments.
            return base.GetValue(entity, serializer);
        }
    }
}
