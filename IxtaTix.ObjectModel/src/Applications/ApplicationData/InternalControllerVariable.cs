/*
 * Holds an application's data as three collections (variables, reserved strings and events) plus a
 * DataSource string, and defines the three item types kept in those collections. Each item type
 * stores an InternalControllerName and copies it into its inherited default name, so setting that
 * name is how an item's default mapping name is chosen. New items start named after their own
 * entity class name and are grouped under ApplicationGroupName.
 */
using System;
using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class InternalControllerData : Programming.ApplicationDataBase
    {
        public static readonly EntityClass InternalControllerClass = new EntityClass("InternalController");
        public static readonly EntityProperty VariablesProperty = new EntityProperty(100, "Variables");

        public EntityCollection<InternalControllerVariable> Variables
        {
            get
            {
                return GetValue<EntityCollection<InternalControllerVariable>>(VariablesProperty);
            }
            set
            {
                SetValue(VariablesProperty, value);
            }
        }

        public static readonly EntityProperty StringsProperty = new EntityProperty(101, "Strings");

        public EntityCollection<InternalControllerString> Strings
        {
            get
            {
                return GetValue<EntityCollection<InternalControllerString>>(StringsProperty);
            }
            set
            {
                SetValue(StringsProperty, value);
            }
        }

        public static readonly EntityProperty EventsProperty = new EntityProperty(102, "Events");

        public EntityCollection<InternalControllerEvent> Events
        {
            get
            {
                return GetValue<EntityCollection<InternalControllerEvent>>(EventsProperty);
            }
            set
            {
                SetValue(EventsProperty, value);
            }
        }

        /// <summary>
        /// DataSource is only serialized in the ConfigToolFormat (XML) and large device formats.
        /// </summary>
        public static readonly EntityProperty DataSourceProperty = new EntityProperty(103, "DataSource", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        public string DataSource
        {
            get
            {
                return GetValue<string>(DataSourceProperty);
            }
            set
            {
                SetValue(DataSourceProperty, value);
            }
        }

        /// <summary>
        /// All three collections start empty, and DataSource is left unset.
        /// </summary>
        public InternalControllerData()
        {
            Variables = new EntityCollection<InternalControllerVariable>();
            Strings = new EntityCollection<InternalControllerString>();
            Events = new EntityCollection<InternalControllerEvent>();
        }

        /// <summary>
        /// Each item type's constructor copies this into DefaultGroupName, so all items of this
        /// application share one group.
        /// </summary>
        public static readonly string ApplicationGroupName = "Internal Controller Application";
    }

    public class InternalControllerVariable : VariableMappingEntityBase
    {
        public static readonly EntityClass InternalControllerVariableClass = new EntityClass("InternalControllerVariable");
        public static readonly EntityProperty InternalControllerNameProperty = new EntityProperty(104, "InternalControllerName");

        // This field holds the internal controller variable name associated with this instance.
        public string InternalControllerName
        {
            get { return GetValue<string>(InternalControllerNameProperty); }
            // The property is written first, then the default variable name. The two stay equal
            // unless DefaultVariableName is later set on its own. Example: setting "Speed" makes
            // the default variable name "Speed".
            set
            {
                SetValue(InternalControllerNameProperty, value);
                DefaultVariableName = value;
            }
        }

        /// <summary>
        /// A new item is named "InternalControllerVariable". Only this variable type is marked
        /// initially invalid; the string and event types do not set that flag.
        /// </summary>
        public InternalControllerVariable()
        {
            InternalControllerName = InternalControllerVariableClass.ClassName;
            DefaultGroupName = InternalControllerData.ApplicationGroupName;
            DefaultInitiallyInvalid = true;
        }
    }

    public class InternalControllerString : ReservedStringMappingEntityBase
    {
        public static readonly EntityClass InternalControllerStringClass = new EntityClass("InternalControllerString");
        public static readonly EntityProperty InternalControllerNameProperty = new EntityProperty(104, "InternalControllerName");

        // This field holds the internal controller Reserved String name associated with this instance.
        public string InternalControllerName
        {
            get { return GetValue<string>(InternalControllerNameProperty); }
            // Same pairing as for variables: the value is stored, then copied into
            // DefaultReservedStringName.
            set
            {
                SetValue(InternalControllerNameProperty, value);
                DefaultReservedStringName = value;
            }
        }

        /// <summary>
        /// A new string is named "InternalControllerString" and joins the shared group.
        /// </summary>
        public InternalControllerString()
        {
            InternalControllerName = InternalControllerStringClass.ClassName;
            DefaultGroupName = InternalControllerData.ApplicationGroupName;
        }
    }

    public class InternalControllerEvent : EventMappingEntityBase
    {
        public static readonly EntityClass InternalControllerEventClass = new EntityClass("InternalControllerEvent");
        public static readonly EntityProperty InternalControllerNameProperty = new EntityProperty(104, "InternalControllerName");

        // This field holds the internal controller event name associated with this instance.
        public string InternalControllerName
        {
            get { return GetValue<string>(InternalControllerNameProperty); }
            // The value is stored, then copied into DefaultEventName, so an event's default name
            // follows the controller name.
            set
            {
                SetValue(InternalControllerNameProperty, value);
                DefaultEventName = value;
            }
        }

        /// <summary>
        /// A new event is named "InternalControllerEvent" and joins the shared group. Unlike the
        /// variable type, it sets no initially-invalid flag.
        /// </summary>
        public InternalControllerEvent()
        {
            InternalControllerName = InternalControllerEventClass.ClassName;
            DefaultGroupName = InternalControllerData.ApplicationGroupName;
        }
    }
}
