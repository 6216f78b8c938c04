/*
 * Provides a generic base view model that holds a model of type M and a parent of type P, raises
 * PropertyChanged with cached args, and keeps per-property errors for INotifyDataErrorInfo. A
 * property change raised with causeChanges true, or any child collection change, walks GetParent
 * links to the topmost ancestor. It sets HasChanges there if that root implements
 * ITrackHasChanges.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Linq;

namespace LanbeTro.Core
{
    public class ViewModelBase<M, P> : INotifyPropertyChanged, ICollectionParent, IViewModel<M>, //View Model Specific Interface
                                      IHasParentViewModel, //View Model Specific Interface
                                      INotifyDataErrorInfo
    {
        /// <summary>
        /// Caches one PropertyChangedEventArgs per property name. Entries are never removed, and
        /// access is not synchronized.
        /// </summary>
        private readonly Dictionary<string, PropertyChangedEventArgs> eventArgsCache;

        private M modelObject;
        private P parentObject;

        public M ModelObject
        {
            get
            {
                return modelObject;
            }
            set
            {
                modelObject = value;
            }
        }

        public P ParentViewModelObject
        {
            get
            {
                return parentObject;
            }
            set
            {
                parentObject = value;
            }
        }

        protected ViewModelBase(M modelObject, P parentViewModel)
        {
            this.modelObject = modelObject;
            parentObject = parentViewModel;
            eventArgsCache = new Dictionary<string, PropertyChangedEventArgs>();
        }

        #region Abstract Methods and Default Implementations

        public IHasParentViewModel GetParent()
        {
            return parentObject as IHasParentViewModel;
        }

        /// <summary>
        /// Follows GetParent until it returns null. With a chain A, B, C, a change in A sets
        /// HasChanges on C only. A root without ITrackHasChanges is left untouched, and the chain
        /// must contain no cycle or the loop never ends.
        /// </summary>
        public void SetHasChangedTrue()
        {
            IHasParentViewModel currentparent = this;
            while (currentparent.GetParent() != null)
            {
                currentparent = currentparent.GetParent();
            }
            if (currentparent is ITrackHasChanges)
            {
                (currentparent as ITrackHasChanges).HasChanges = true;
            }
        }

        /// <summary>
        /// ViewModelCollection calls this on every add, remove or replace. Overrides must keep the
        /// SetHasChangedTrue call to keep change tracking working.
        /// </summary>
        public virtual void ChildCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetHasChangedTrue();
        }

        #endregion Abstract Methods and Default Implementations

        #region PropertyChanged Methods

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a setter can call
        /// OnPropertyChanged() with no arguments.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "", bool causeChanges = true)
        {
            OnPropertyChangedExplicit(propertyName, causeChanges);
        }

        /// <summary>
        /// Reads the member name from a lambda such as () =&gt; Name. A body that is not a
        /// MemberExpression, such as () =&gt; a + b, makes the cast throw InvalidCastException.
        /// </summary>
        protected void OnPropertyChanged<TProperty>(Expression<Func<TProperty>> projection, bool causeChanges = true)
        {
            var body = (MemberExpression)projection.Body;
            OnPropertyChangedExplicit(body.Member.Name, causeChanges);
        }

        private void OnPropertyChangedExplicit(string propertyName, bool causeChanges = true)
        {
            if (!eventArgsCache.TryGetValue(propertyName, out PropertyChangedEventArgs args))
            {
                args = new PropertyChangedEventArgs(propertyName);
                eventArgsCache.Add(propertyName, args);
            }
            OnPropertyChanged(args, causeChanges);
        }

        /// <summary>
        /// Handlers run first; only after they return, and only when causeChanges is true, is the
        /// root of the chain marked as changed.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs args, bool causeChanges = true)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, args);
            if (causeChanges)
            {
                SetHasChangedTrue();
            }
        }
        #endregion PropertyChanged Methods
        #region Error Handling

        /// <summary>
        /// Each name maps to a list holding at most one message, because AddError replaces the
        /// list. HasErrors stays true while any key remains.
        /// </summary>
        private Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// A null propertyName makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            if (errors.ContainsKey(propertyName))
            {
                return errors[propertyName];
            }
            return new List<string>();
        }

        public bool HasErrors
        {
            get
            {
                return errors.Count > 0;
            }
        }

        public bool IsValid
        {
            get
            {
                return !HasErrors;
            }
        }

        /// <summary>
        /// Overwrites any earlier message, so two AddError calls for the same property leave only
        /// the second.
        /// </summary>
        public void AddError(string propertyName, string error)
        {
            errors[propertyName] = new List<string> { error };

            NotifyErrorsChanged(propertyName);
        }

        /// <summary>
        /// Raises ErrorsChanged even when the name had no error.
        /// </summary>
        public void RemoveError(string propertyName)
        {
            if (errors.ContainsKey(propertyName))
            {
                errors.Remove(propertyName);
            }

            NotifyErrorsChanged(propertyName);
        }

        public void ClearErrors()
        {
            // Iterates over a copy of the keys, because RemoveError edits the dictionary while the
            // loop runs.
            foreach (string propertyName in errors.Keys.ToArray())
            {
                RemoveError(propertyName);
            }
        }

        public void NotifyErrorsChanged(string propertyName)
        {
            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Adds parent if it implements INotifyDataErrorInfo, then recurses into each element of
        /// every public property whose type implements IList. Null lists are skipped.
        /// </summary>
        private void GetErrorObjects(object parent, List<INotifyDataErrorInfo> errorItems)
        {
            if (parent is INotifyDataErrorInfo)
            {
                errorItems.Add(parent as INotifyDataErrorInfo);
            }

            PropertyInfo[] properties = parent.GetType().GetProperties();
            foreach (PropertyInfo t in properties)
            {
                if (typeof(IList).IsAssignableFrom(t.PropertyType))
                {
                    if (t.GetValue(parent, null) is IList list)
                    {
                        foreach (var child in list)
                        {
                            GetErrorObjects(child, errorItems);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queries GetErrors for every public property name, so an error stored under a name that
        /// matches no property is never listed.
        /// </summary>
        public IEnumerable<string> GetErrorsDescriptions()
        {
            List<string> errorDescriptions = new List<string>();

            List<INotifyDataErrorInfo> errorObjects = new List<INotifyDataErrorInfo>();
            GetErrorObjects(this, errorObjects);
            foreach (var errorObject in errorObjects)
            {
                PropertyInfo[] properties = errorObject.GetType().GetProperties();
                foreach (PropertyInfo property in properties)
                {
                    string propertyName = property.Name;
                    if (errorObject != null)
                    {
                        foreach (var error in errorObject.GetErrors(propertyName))
                        {
                            errorDescriptions.Add(propertyName + " has an error:" + error);
                        }
                    }
                }
            }
            return errorDescriptions.AsEnumerable();
        }

        #endregion Error Handling

    }
}
