/*
 * A single method for restoring an object from its saved undo information.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IUndoRestore
    {
        void RestoreUndoInfo();
    }
}
