/*
 * Extends BindingList with sorting. ApplySortCore sorts the underlying list by a property
 * descriptor and raises a single Reset. IsSortedCore checks adjacent pairs against the stored
 * property and direction. The two Sort methods reorder through an ArrayList wrapper, using either
 * a given comparer or the items' own comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxtaTix.ObjectModel.Framework
{
    public class SortableBindingList<T> : BindingList<T>
    {
        ListSortDirection sortDirection;
        PropertyDescriptor sortProperty;

        public SortableBindingList()
            : base()
        {
        }

        /// <summary>
        /// Adds items one by one instead of wrapping the given list, so they live in the
        /// List&lt;T&gt; that BindingList creates, which ApplySortCore relies on when it casts
        /// Items.
        /// </summary>
        public SortableBindingList(IList<T> list)
            : base()
        {
            foreach (var item in list)
            {
                this.Add(item);
            }
        }

        public void Sort(IComparer comparer)
        {
            // Sorts this list in place with the given comparer; the stored sort property and
            // direction are left unchanged.
            ArrayList.Adapter(this).Sort(comparer);
        }

        public void Sort()
        {
            // Uses each item's own comparison; an empty list is skipped.
            if (this.Count > 0)
            {
                ArrayList.Adapter(this).Sort();
            }
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get
            {
                //look for out-of-order pairs
                for (var i = 0; i < this.Items.Count - 1; i++)
                {
                    var i1 = this.Items[i];
                    var i2 = this.Items[i + 1];
                    var prop = this.SortPropertyCore;
                    if (prop != null)
                    {
                        var obj1 = i1 == null ? null : prop.GetValue(i1);
                        var obj2 = i2 == null ? null : prop.GetValue(i2);

                        var p = 0;
                        // A null value on the left counts as smaller, even when both are null.
                        if (obj1 == null) p = -1;
                        else if (obj2 == null) p = 1;
                        else p = Comparer.Default.Compare(obj1, obj2);

                        if (this.SortDirectionCore == ListSortDirection.Descending) p = -p;

                        // p >= 0 counts equal neighbours as out of order, so ascending 1, 1, 2
                        // reports false and 1, 2, 3 reports true. A list of zero or one items
                        // reports true even with no sort property.
                        if (p >= 0) return false;
                    }
                    else
                    {
                        // no sort property, so the list is not sorted
                        return false;
                    }
                }
                return true;
            }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortProperty; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            sortProperty = prop;
            // Items can be cast to List<T> because both constructors use the base constructor,
            // which backs the list with one.
            sortDirection = direction;
            ((List<T>)this.Items).Sort((lhs, rhs) =>
            {
                try
                {
                    if (this.sortProperty != null)
                    {
                        var obj1 = lhs == null ? null : this.sortProperty.GetValue(lhs);
                        var obj2 = rhs == null ? null : this.sortProperty.GetValue(rhs);

                        var p = 0;
                        // Nulls sort before other values when ascending and after them when
                        // descending.
                        if (obj1 == null && obj2 == null) p = 0;
                        else if (obj1 == null) p = -1;
                        else if (obj2 == null) p = 1;
                        else p = Comparer.Default.Compare(obj1, obj2);

                        if (this.sortDirection == ListSortDirection.Descending) p = -p;

                        return p;
                    }
                    else
                    {
                        return 0;
                    }
                }
                catch
                {
                    // A property getter or comparison that throws makes the pair count as equal
                    // instead of ending the sort.
                    return 0;
                }
            });
            // Sorting the inner list directly raises no per-item events, so one Reset tells bound
            // views to reload.
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }


        protected override void RemoveSortCore()
        {
            // Clears the stored sort but leaves the items in their current order.
            sortDirection = ListSortDirection.Ascending;
            sortProperty = null;
        }
    }
}
