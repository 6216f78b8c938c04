/*
 * Exposes the removed object, typed only as object, through one read-only property.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IDeletedItem
    {
        object DeletedItem { get; }
    }
}
