/*
 * Concrete, otherwise unchanged form of the reserved-string mapping base, with its own entity
 * class.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming
{
    public class ReservedStringMappingEntityBaseSingle : ReservedStringMappingEntityBase
    {
        public static readonly EntityClass ReservedStringMappingEntityBaseSingleClass = new EntityClass("ReservedStringMappingEntityBaseSingle");

        public ReservedStringMappingEntityBaseSingle()
        {
        }
    }
}
