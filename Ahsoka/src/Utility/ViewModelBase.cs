/*
 * Base for view models that raise PropertyChanged whenever a setter helper sees a different value.
 * Before the change, it passes the old and new values to every attached behavior. Derived setters
 * pass their backing field by reference to OnSetValue for value types or OnSetObject for reference
 * types, and the caller's member name supplies the property name. GetPropertyMap reflects over the
 * public properties to describe their current values.
 */
using Ahsoka.ServiceFramework;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using ParameterData=Ahsoka.ServiceFramework.ParameterData;

namespace Ahsoka.Utility
{
    public class ViewModelBase : global::System.ComponentModel.INotifyPropertyChanged,IHasParent
    {
        /// <summary>
        /// A view model is always a root: it reports no parent.
        /// </summary>
        IHasParent IHasParent.Parent=>null;

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        List<IViewModelBehavior> behaviors = new List<IViewModelBehavior>();
        public ViewModelBase()
        {
            // OnConstruct runs from the base constructor. An override therefore executes after
            // derived field initializers but before the derived constructor's body.
            OnConstruct();
        }

        protected virtual void OnConstruct()
        {
        }

        public void AddBehavior(IViewModelBehavior behavior)
        {
            // The behavior is initialised before it joins the list, so it gets no set callbacks
            // until InitBehavior has returned.
            behavior.InitBehavior(this);
            behaviors.Add(behavior);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string memberName = "")
        {
            PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(memberName));
        }

        protected virtual void OnSetValue<T>(ref T baseValue, T newValue,uint propertyId=0, [CallerMemberName] string memberName = "") where T : struct
        {
            if (!baseValue.Equals(newValue))
            {
                // Behaviors run, in the order they were added, while the field still holds the old
                // value. The assignment and PropertyChanged happen only when the values differ.
                RunSetBehaviors<T>(baseValue, newValue,propertyId, memberName);

                baseValue = newValue;
                OnPropertyChanged(memberName);
            }
        }

        protected void RunSetBehaviors<T>(T baseValue, T newValue, uint propertyId, string memberName)
        {
            foreach (var behavior in behaviors)
            {
                behavior.OnSetValue<T>(baseValue, newValue, propertyId, memberName);
            }
        }

        protected virtual void OnSetObject<T>(ref T baseValue, T newValue, uint propertyId=0, [CallerMemberName] string memberName = "") where T : class
        {
            // When the stored value is null the change path always runs, even if the new value is
            // also null; otherwise Equals decides.
            if (!(baseValue?.Equals(newValue) ?? false))
            {
                RunSetBehaviors<T>(baseValue, newValue, propertyId, memberName);
                baseValue = newValue;
                OnPropertyChanged(memberName);
            }
        }

        public SystemParameterData GetPropertyMap()
        {
            var data=new SystemParameterData();
            OnGetPropertyMap(data);
            data.AssignKeys(null);
            return data;
        }
        protected virtual void OnGetPropertyMap(SystemParameterData parms)
        {
            parms.SystemName=GetType().Namespace;
            var objectName=GetType().Name;
            // Reads every public property, inherited ones included, and records its current value
            // as the default. SystemName is the runtime type's namespace.
            foreach (var info in GetType().GetProperties()) 
            { 
                var pType = info.PropertyType;
                parms.Add(new ParameterData()
                {
                    ObjectName = objectName,
                    Name = info.Name,
                    DefaultValue = info.GetValue(this),
                    ValueType=ParameterData.GetValueType(info.PropertyType),
                });
            }
            
        }

    }
    public class ViewModelPropertyBaseAttribute : Attribute
    {
        public ViewModelPropertyBaseAttribute()
        {
        }
    }
}
