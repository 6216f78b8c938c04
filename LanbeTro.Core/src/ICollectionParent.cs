/*
 * Lets a parent object be told when one of its child collections changes.
 */
using System.Collections.Specialized;

namespace LanbeTro.Core
{
    public interface ICollectionParent
    {
        void ChildCollectionChanged(object sender, NotifyCollectionChangedEventArgs e);
    }
}
