/*
 * Gives access to the object's UndoStack through a read-only property.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IUndoManager
    {
        UndoStack UndoManager { get; }
    }
}
