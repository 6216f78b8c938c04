/*
 * Core entity contract: parent link, read-only identifiers, value access keyed by EntityProperty,
 * and Delete; SetValue's flag defaults to false.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IEntity
    {
        EntityBase Parent { get; set; }
        string GuidAsString { get; }
        int ObjectId { get; }

        object GetValue(EntityProperty entityProperty);
        void SetValue(EntityProperty entityProperty, object value, bool ignoreCacheMiss = false);

        void Delete();
    }
}
