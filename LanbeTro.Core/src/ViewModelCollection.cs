/*
 * Provides an ObservableCollection that reports every change to the ICollectionParent given at
 * construction.
 */
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Windows;

namespace LanbeTro.Core
{
    public class ViewModelCollection<T> : ObservableCollection<T>
    {
        private ICollectionParent parentObject;

        public ICollectionParent ParentModelObject { get { return parentObject; } }

        public ViewModelCollection(ICollectionParent parentObject)
        {
            this.parentObject = parentObject;
        }
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            // Runs after base, so collection listeners see the change before the parent marks its
            // root as changed.
            parentObject.ChildCollectionChanged(this, e);
        }
    }
}
