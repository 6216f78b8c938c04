/*
 * Keeps a bindable list of entities tied to an owning entity. Inserting sets each item's Parent to
 * the owner. Removing calls Delete on the item when the collection has an owner, then raises
 * CollectionChanged and records an undo command through the owner's FindUndoManager. The moving
 * flag, which Move sets on both source and destination, suppresses the Delete call and the
 * per-item notifications, so an item can change collections without being deleted. The
 * two-argument Move records its own undo commands and the three-argument one records none.
 * CreateUniqueName builds suffixed names from the IHasName items in any sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Framework
{
    [DataContract]
    public class EntityCollection<T> : SortableBindingList<T>, INotifyCollectionChanged, IEntityOwner, IIsMoving, IDeletedItem where T : IEntity
    {
        private EntityBase owner;
        /// <summary>
        /// True only inside a Move call, and set on the destination as well. RemoveItem and
        /// InsertItem read it to decide whether to delete and notify.
        /// </summary>
        private bool moving = false;

        /// <summary>
        /// Holds the entity being removed while RemoveItem runs, exposed through IDeletedItem, and
        /// is reset to null when the removal completes.
        /// </summary>
        private object deletedItem;

        public bool IsMoving
        {
            get { return moving; }
        }

        public bool IgnoreInBinaryFormats { get; set; }

        object IDeletedItem.DeletedItem
        {
            get { return deletedItem; }
        }

        EntityBase IEntityOwner.Owner
        {
            get { return this.owner; }
            // Setting the owner also re-parents items already in the list, so items added before
            // an owner was assigned point to it.
            set
            {
                this.owner = value;

                // reassign parents
                foreach (var item in this)
                {
                    item.Parent = owner;
                }
            }
        }

        EntityProperty IEntityOwner.OwnerEntityProperty { get; set; }

        protected override void ClearItems()
        {
            // Reverse buffers a copy of the items, so removing during the loop is allowed. Going
            // through Remove sends each item through RemoveItem, so each one gets its own Delete
            // call, notification and undo command instead of a single reset.
            foreach (var item in this.Items.Reverse())
            {
                this.Remove(item);
            }
        }

        protected override void RemoveItem(int index)
        {
            var entity = (IEntity)this[index];
            // Set before Delete so code run during the deletion can see the entity through
            // IDeletedItem.
            this.deletedItem = entity;

            if (!this.moving)
            {
                if (entity != null && this.owner != null)
                {
                    // Skipped during a move so an entity that only changes collections is not
                    // deleted. An entity in an unowned collection is never deleted here.
                    entity.Delete();
                }
            }

            this.deletedItem = entity;

            // The index is looked up again after Delete, so the removal uses the entity's position
            // at this point; if it is no longer in the list, nothing is removed from it.
            index = this.IndexOf((T)entity);
            if (index >= 0)
            {
                base.RemoveItem(index);
            }

            if (!this.moving)
            {
                NotifyChildRemoved(entity, index);
            }

            this.deletedItem = null;

            // HasChanged is static, so a removal from any collection marks the whole model as
            // changed, including removals made by Move.
            if (!EntityBase.SuspendChangeNotification)
            {
                EntityBase.HasChanged = true;
            }
        }

        protected override void InsertItem(int index, T item)
        {
            // Unowned collections leave the item's Parent as it is.
            if (this.owner != null)
            {
                item.Parent = owner;
            }

            base.InsertItem(index, item);
            if (!this.moving)
            {
                NotifyChildAdded(item, index);
            }
        }

        /// <summary>
        /// Moves an item to the end of the destination without delete or add events, then records a
        /// remove and an add command itself. The remove command uses the old index and the add
        /// command the item's index in the destination. No commands are recorded if this collection
        /// has no owner.
        /// </summary>
        public void Move(EntityCollection<T> destination, T item)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            // The flags are cleared in finally, so an exception here does not leave either
            // collection in moving mode.
            this.moving = true;
            destination.moving = true;
            try
            {
                // If item is not in this collection, IndexOf gives -1 and the indexer read in
                // RemoveItem throws; the finally block still clears both flags.
                var oldIndex = this.IndexOf(item);
                this.RemoveItem(oldIndex);
                destination.Add(item);
                var newIndex = destination.IndexOf(item);

                // The undo manager comes from this collection's owner, and both commands go into
                // it even when the destination has a different owner.
                var undoManager = this.owner?.FindUndoManager();
                if (undoManager != null && undoManager.UndoManager != null)
                {
                    undoManager.UndoManager.AddCollectionRemoveCommand(this, ((IEntityOwner)this).OwnerEntityProperty, item, oldIndex);
                    undoManager.UndoManager.AddCollectionAddCommand(destination, ((IEntityOwner)destination).OwnerEntityProperty, item, newIndex);
                }
            }
            finally
            {
                this.moving = false;
                destination.moving = false;
            }
        }

        /// <summary>
        /// Same as the two-argument Move but inserts at the given destination index, and it records
        /// no remove or add undo commands for the move.
        /// </summary>
        public void Move(EntityCollection<T> destination, T item, int index)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            this.moving = true;
            destination.moving = true;
            try
            {
                this.RemoveItem(this.IndexOf(item));
                destination.Insert(index, item);
            }
            finally
            {
                this.moving = false;
                destination.moving = false;
            }
        }

        public T[] ToArray()
        {
            // Returns a snapshot array, so later changes to the collection do not affect it.
            return new List<T>(this).ToArray();
        }

        public EntityBase FindByKey(string guidKey)
        {
            // Uses plain string equality, so the key must match GuidAsString exactly. Returns null
            // when nothing matches or the match is not an EntityBase.
            return this.Where(n => n.GuidAsString == guidKey).FirstOrDefault() as EntityBase;
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    this.Add(item);
                }
            }
        }

        private static readonly Regex reg = new Regex("_[0-9]+$", RegexOptions.Compiled);
        private static readonly Regex reg2 = new Regex("[0-9]*$", RegexOptions.Compiled);

        /// <summary>
        /// Items without IHasName are ignored, and a suggested name that is not taken is returned
        /// as is.
        /// </summary>
        public static string CreateUniqueName(IEnumerable list, string suggestedName)
        {
            var names = new List<string>();
            foreach (var item in list)
            {
                if (item is IHasName) names.Add(((IHasName)item).Name);
            }

            var baseName = suggestedName;
            var count = 1;

            var name = suggestedName;

            // Example: with Seat and Seat_1 taken, Seat has no _digits suffix and becomes Seat_1.
            // That name is taken and does match, so its trailing 1 is parsed, count becomes 2 and
            // the result is Seat_2. A taken Row_3 becomes Row_4.
            while (names.Contains(name))
            {
                if (reg.IsMatch(name))
                {
                    // reg2 takes the trailing digits, which exist here because reg just matched.
                    count = int.Parse(reg2.Match(name).Value) + 1;
                    name = reg.Replace(name, "_" + count.ToString());
                }
                else
                {
                    name = string.Format("{0}_{1}", baseName, count);
                }
            }

            return name;
        }


        public string CreateUniqueName(string suggestedName)
        {
            return EntityCollection<T>.CreateUniqueName(this, suggestedName);
        }

        public EntityBase FindByName(string suggestedName)
        {
            foreach (var item in this)
            {
                if (item is IHasName && ((IHasName)item).Name == suggestedName)
                {
                    return item as EntityBase;
                }
            }

            return null;
        }

        #region INotifyCollectionChanged Members
        private event NotifyCollectionChangedEventHandler InternalCollectionChanged;
        /// <summary>
        /// Implemented explicitly, so handlers can only be attached through the
        /// INotifyCollectionChanged interface; the private event stores them.
        /// </summary>
        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
        {
            add { this.InternalCollectionChanged += value; }
            remove { this.InternalCollectionChanged -= value; }
        }

        internal void NotifyChildRemoved(object element, int index)
        {
            // On a background thread neither the event nor the undo command is produced.
            if (Thread.CurrentThread.IsBackground) return;

            this.InternalCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, element, index));

            var entity = element as EntityBase;
            // Entities flagged IgnoreInChangeNotification still raise CollectionChanged but get no
            // undo command.
            if (entity != null && entity.IgnoreInChangeNotification) return;

            if (this.owner != null)
            {
                var undoManager = this.owner.FindUndoManager();
                if (undoManager != null && undoManager.UndoManager != null)
                {
                    undoManager.UndoManager.AddCollectionRemoveCommand(this, ((IEntityOwner)this).OwnerEntityProperty, element, index);
                }
            }
        }

        /// <summary>
        /// Mirrors NotifyChildRemoved, using the Add action and an add command.
        /// </summary>
        internal void NotifyChildAdded(object element, int index)
        {
            if (Thread.CurrentThread.IsBackground) return;

            this.InternalCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, element, index));

            var entity = element as EntityBase;
            if (entity != null && entity.IgnoreInChangeNotification) return;

            if (this.owner != null)
            {
                var undoManager = this.owner.FindUndoManager();
                if (undoManager != null && undoManager.UndoManager != null)
                {
                    undoManager.UndoManager.AddCollectionAddCommand(this, ((IEntityOwner)this).OwnerEntityProperty, element, index);
                }
            }
        }

        #endregion
    }
}
