/*
 * Reports through a read-only flag whether the object is currently moving.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IIsMoving
    {
        bool IsMoving
        { get; }
    }
}
