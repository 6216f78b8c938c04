/*
 * Receives a child collection's change notifications, matching the
 * NotifyCollectionChangedEventHandler signature.
 */
using System.Collections.Specialized;

namespace IxtaTix.ObjectModel.Framework
{
    public interface ICollectionParent
    {
        void ChildCollectionChanged(object sender, NotifyCollectionChangedEventArgs e);
    }
}
