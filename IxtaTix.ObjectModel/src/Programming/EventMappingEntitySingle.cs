/*
 * A concrete event mapping that inherits all its behaviour from EventMappingEntityBase and adds
 * only its own entity class registration.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming
{
    public class EventMappingEntitySingle : EventMappingEntityBase
    {
        public static readonly EntityClass EventMappingEntitySingleClass = new("EventMappingEntitySingle");

        public EventMappingEntitySingle()
        {
        }
    }
}
