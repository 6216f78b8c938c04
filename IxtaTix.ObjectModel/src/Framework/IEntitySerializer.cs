/*
 * Turns an entity into a MemoryStream and a stream back into a typed entity.
 */
using System.IO;

namespace IxtaTix.ObjectModel.Framework
{
    public interface IEntitySerializer
    {
        T DeserializeEntity<T>(Stream bytes) where T:EntityBase;
        MemoryStream SerializeEntity(EntityBase entity);
    }
}
