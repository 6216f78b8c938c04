/*
 * A read-write flag marking whether the object has changes.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface ITrackHasChanges
    {
        bool HasChanges
        {
            get;
            set;
        }
    }
}
