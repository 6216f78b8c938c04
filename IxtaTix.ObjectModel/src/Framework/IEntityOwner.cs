/*
 * Holds an owner entity, the owning property, and a binary-format exclusion flag.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IEntityOwner
    {
        bool IgnoreInBinaryFormats { get; set; }
        EntityBase Owner { get; set; }
        EntityProperty OwnerEntityProperty { get; set; }
    }
}
