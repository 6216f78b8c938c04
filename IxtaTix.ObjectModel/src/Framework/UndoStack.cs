/*
 * Keeps an undo history as a linked list of command sets, newest at the end. AddUserActionSet
 * opens a set, the Add...Command methods append to the newest set (opening one if there is none),
 * and Undo pops the newest non-empty set and reverses its commands last to first.
 * SuspendUndoTracking and UndoInProgress both stop recording, so the changes Undo makes through
 * entities and lists are not pushed back onto the history.
 */
using System.Collections;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// Records property changes and collection adds and removes in sets, one set per user action,
    /// and undoes the newest set. Holds at most the given number of sets; the oldest go first.
    /// </summary>
    public class UndoStack
    {
        /// <summary>
        /// One recorded change. Target is the entity for a property change and the list for a
        /// collection change; Index is the item's position in that list, used only to reinsert a
        /// removed item.
        /// </summary>
        private class UndoCommand
        {
            public UserCommandType CommandType;
            public object Target;
            public EntityProperty Property;
            public object NewValue;
            public object OldValue;
            public int Index;
        }

        /// <summary>
        /// Oldest set first and newest last: trimming removes from the front, Undo from the back.
        /// </summary>
        private readonly LinkedList<List<UndoCommand>> sets = new LinkedList<List<UndoCommand>>();
        private readonly int capacity;

        public UndoStack(int capacity)
        {
            this.capacity = capacity;
        }

        /// <summary>
        /// While true, nothing is recorded.
        /// </summary>
        public bool SuspendUndoTracking { get; set; }

        /// <summary>
        /// True while Undo puts values back, so the changes it makes are not recorded again.
        /// </summary>
        public bool UndoInProgress { get; private set; }

        /// <summary>
        /// Empty sets can sit on the stack, so this looks for a set holding a command rather than
        /// testing the count.
        /// </summary>
        public bool CanUndo
        {
            get
            {
                foreach (List<UndoCommand> set in this.sets)
                {
                    if (set.Count > 0)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Starts a new set: the commands recorded from now on are undone together.
        /// </summary>
        public void AddUserActionSet()
        {
            if (this.SuspendUndoTracking || this.UndoInProgress)
                return;

            // An empty newest set is reused rather than stacked.
            if (this.sets.Count > 0 && this.sets.Last.Value.Count == 0)
                return;

            this.sets.AddLast(new List<UndoCommand>());
            // Beyond capacity the oldest sets drop, e.g. with capacity 3 and sets A, B, C, opening
            // D leaves B, C, D.
            while (this.sets.Count > this.capacity)
                this.sets.RemoveFirst();
        }

        public void AddPropertyChangeCommand(object target, EntityProperty property, object newValue, object oldValue)
        {
            this.AddCommand(new UndoCommand { CommandType = UserCommandType.PropertyChange, Target = target, Property = property, NewValue = newValue, OldValue = oldValue });
        }

        public void AddCollectionAddCommand(object collection, EntityProperty property, object item, int index)
        {
            this.AddCommand(new UndoCommand { CommandType = UserCommandType.AddedItem, Target = collection, Property = property, NewValue = item, Index = index });
        }

        public void AddCollectionRemoveCommand(object collection, EntityProperty property, object item, int index)
        {
            this.AddCommand(new UndoCommand { CommandType = UserCommandType.RemovedItem, Target = collection, Property = property, OldValue = item, Index = index });
        }

        private void AddCommand(UndoCommand command)
        {
            if (this.SuspendUndoTracking || this.UndoInProgress)
                return;

            // A command recorded before any set was opened gets a set of its own, so it is still
            // undoable.
            if (this.sets.Count == 0)
                this.AddUserActionSet();

            this.sets.Last.Value.Add(command);
        }

        /// <summary>
        /// Undoes the newest set that holds commands, newest command first.
        /// </summary>
        public void Undo()
        {
            // Empty trailing sets hold nothing to undo and are discarded first.
            while (this.sets.Count > 0 && this.sets.Last.Value.Count == 0)
                this.sets.RemoveLast();

            if (this.sets.Count == 0)
                return;

            List<UndoCommand> set = this.sets.Last.Value;
            // The set comes off the stack before its commands run, so an undo that throws part way
            // is not repeated by the next call.
            this.sets.RemoveLast();

            this.UndoInProgress = true;
            try
            {
                var restored = new List<IUndoRestore>();
                // Reverse order matters: a property changed twice in one set ends at its value
                // before the first change, and an item added then removed stays out of the list.
                for (int i = set.Count - 1; i >= 0; i--)
                {
                    UndoCommand command = set[i];
                    object touched = this.UndoCommandAction(command);
                    if (touched is IUndoRestore restore && !restored.Contains(restore))
                        restored.Add(restore);
                }

                // Each touched object that implements IUndoRestore is called once, after every
                // command of the set has been reversed, so it sees the final state.
                foreach (IUndoRestore restore in restored)
                    restore.RestoreUndoInfo();
            }
            finally
            {
                // Reset in finally so an exception does not leave recording switched off.
                this.UndoInProgress = false;
            }
        }

        private object UndoCommandAction(UndoCommand command)
        {
            switch (command.CommandType)
            {
                case UserCommandType.PropertyChange:
                    if (command.Target is IEntity entity)
                        entity.SetValue(command.Property, command.OldValue, true);
                    return command.Target;

                case UserCommandType.AddedItem:
                    if (command.Target is IList addedTo && addedTo.Contains(command.NewValue))
                        addedTo.Remove(command.NewValue);
                    return command.NewValue;

                case UserCommandType.RemovedItem:
                    if (command.Target is IList removedFrom && !removedFrom.Contains(command.OldValue))
                    {
                        // An index outside 0..Count appends instead, e.g. index 5 in a list of 3
                        // inserts at 3.
                        int index = command.Index < 0 || command.Index > removedFrom.Count ? removedFrom.Count : command.Index;
                        removedFrom.Insert(index, command.OldValue);
                    }
                    return command.OldValue;
            }

            return null;
        }

        public void Clear()
        {
            this.sets.Clear();
        }
    }
}
