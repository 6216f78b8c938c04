/*
 * A read/write flag telling whether an object has changes.
 */
namespace LanbeTro.Core
{
    public interface ITrackHasChanges
    {
        bool HasChanges { get; set; }
    }
}
