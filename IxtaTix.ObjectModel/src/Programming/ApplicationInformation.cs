/*
 * Holds one programmed application's settings as an entity: name, description, lock flag, a data
 * entity, and collections of actions, variables, gauge objects, events, reserved strings and
 * lists. Every value is kept through EntityBase's GetValue and SetValue, keyed by the static
 * EntityProperty descriptors below. For the large-device serializer format, SerializationStarted
 * builds three packed byte arrays from the events, reserved strings and variables in Ordinal
 * order, and SerializationCompleted sets them back to null, so those arrays hold data only between
 * the two calls. The matching hardware application is found by name in the current configuration,
 * with a generic one as fallback, and it supplies the export objects.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxtaTix.ObjectModel.Programming
{
    public class ApplicationInformation : EntityBase, IHasName
    {
        public static readonly EntityClass ApplicationInformationClass = new EntityClass("ApplicationInformation")
        {
            //This is exactly how it'll be in the new schema, the legacy code was wrong to
            //choose Application as the base class, it implies the inheritance hierarchy INSIDE the device!
            LegacyName = "Application"
        };
        public static readonly EntityProperty ApplicationNameProperty = new EntityProperty(100, "ApplicationName");
        public static readonly EntityProperty ApplicationDescriptionProperty = new EntityProperty(101, "ApplicationDescription", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty ApplicationLockedProperty = new EntityProperty(102, "ApplicationLocked", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty AppActionsProperty = new EntityProperty(103, "AppActions");
        /// <summary>
        /// Each packed byte-array property carries LargeDeviceFormat and is filled only in
        /// SerializationStarted for that format, while its collection counterpart carries
        /// ConfigToolFormat.
        /// </summary>
        public static readonly EntityProperty VariablesProperty = new EntityProperty(105, "Variables", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty VariablesPackedProperty = new EntityProperty(106, "VariablesPacked", SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty GaugeObjectsProperty = new EntityProperty(107, "GaugeObjects", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty EventsProperty = new EntityProperty(109, "Events", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty EventsPackedProperty = new EntityProperty(110, "EventsPacked", SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty ApplicationDataEntityProperty = new EntityProperty(111, "ApplicationDataEntity");
        public static readonly EntityProperty SupportsApplicationWidgetProperty = new EntityProperty(112, "SupportsApplicationWidget", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty ReservedStringsProperty = new EntityProperty(113, "ReservedStrings", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty ReservedStringsPackedProperty = new EntityProperty(114, "ReservedStringsPacked",SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty ApplicationListsProperty = new EntityProperty(115, "ApplicationLists", SerializerFormats.ConfigToolFormat);


        /// <summary>
        /// Resolved again on every read by a linear search of the current configuration's hardware
        /// applications, comparing names with ==; the first match wins. The result can change
        /// whenever ConfigurationService.CurrentConfiguration changes.
        /// </summary>
        public HardwareApplication HardwareApplication
        {
            get
            {
                foreach (var hardwareApp in ConfigurationService.CurrentConfiguration.HardwareDefinition.Applications)
                {
                    if (hardwareApp.ApplicationName == ApplicationName)
                        return hardwareApp;
                }
                // With no match, a new GenericHardwareApplication is built on each call, so two
                // reads never return the same instance.
                return new GenericHardwareApplication(ApplicationTypes.GenericApp, ApplicationName);
            }
        }

        public EntityCollection<ApplicationAction> AppActions
        {
            get => GetValue<EntityCollection<ApplicationAction>>(AppActionsProperty);
            set => SetValue(AppActionsProperty, value);
        }
        public EntityCollection<ApplicationVariable> Variables
        {
            get => GetValue<EntityCollection<ApplicationVariable>>(VariablesProperty);
            set => SetValue(VariablesProperty, value);
        }
        public byte[] VariablesPacked
        {
            get => GetValue<byte[]>(VariablesPackedProperty);
            set => SetValue(VariablesPackedProperty, value);
        }
        public EntityCollection<ApplicationGaugeObject> GaugeObjects
        {
            get => GetValue<EntityCollection<ApplicationGaugeObject>>(GaugeObjectsProperty);
            set => SetValue(GaugeObjectsProperty, value);
        }
        public EntityCollection<ApplicationEvent> Events
        {
            get => GetValue<EntityCollection<ApplicationEvent>>(EventsProperty);
            set => SetValue(EventsProperty, value);
        }
        public byte[] EventsPacked
        {
            get => GetValue<byte[]>(EventsPackedProperty);
            set => SetValue(EventsPackedProperty, value);
        }
        public string ApplicationName
        {
            get => GetValue<string>(ApplicationNameProperty);
            set => SetValue(ApplicationNameProperty, value);
        }
        /// <summary>
        /// Name only forwards to ApplicationName, so both names read and write one stored value.
        /// </summary>
        public string Name
        {
            get => ApplicationName;
            set => ApplicationName = value;
        }
        public bool ApplicationLocked
        {
            get => GetValue<bool>(ApplicationLockedProperty);
            set => SetValue(ApplicationLockedProperty, value);
        }
        public string ApplicationDescription
        {
            get => GetValue<string>(ApplicationDescriptionProperty);
            set => SetValue(ApplicationDescriptionProperty, value);
        }
        public ApplicationDataBase ApplicationDataEntity
        {
            // The stored value is read as a plain EntityBase. Anything that is not an
            // ApplicationDataBase, null included, yields a fresh ApplicationDataEmpty. That object
            // is not stored back, so changes made to it are lost unless it is assigned through the
            // setter.
            get
            {
                var appData = GetValue<EntityBase>(ApplicationDataEntityProperty);
                if (appData is ApplicationDataBase)
                    return appData as ApplicationDataBase;
                else
                    return new ApplicationDataEmpty();
            }
            set => SetValue(ApplicationDataEntityProperty, value);
        }
        public bool SupportsApplicationWidget
        {
            get => GetValue<bool>(SupportsApplicationWidgetProperty);
            set => SetValue(SupportsApplicationWidgetProperty, value);
        }
        public EntityCollection<ApplicationReservedString> ReservedStrings
        {
            get => GetValue<EntityCollection<ApplicationReservedString>>(ReservedStringsProperty);
            set => SetValue(ReservedStringsProperty, value);
        }
        public byte[] ReservedStringsPacked
        {
            get => GetValue<byte[]>(ReservedStringsPackedProperty);
            set => SetValue(ReservedStringsPackedProperty, value);
        }
        public EntityCollection<ApplicationList> ApplicationLists
        {
            get => GetValue<EntityCollection<ApplicationList>>(ApplicationListsProperty);
            set => SetValue(ApplicationListsProperty, value);
        }
        /// <summary>
        /// Sets empty collections so a new entity's collection getters do not return null. The
        /// packed arrays, description and widget flag stay at their defaults.
        /// </summary>
        public ApplicationInformation()
        {
            GaugeObjects = new EntityCollection<ApplicationGaugeObject>();
            AppActions = new EntityCollection<ApplicationAction>();
            Events = new EntityCollection<ApplicationEvent>();
            Variables = new EntityCollection<ApplicationVariable>();
            ApplicationLocked = false;
            ApplicationDataEntity = new ApplicationDataEmpty();
            ReservedStrings = new EntityCollection<ApplicationReservedString>();
            ApplicationLists = new EntityCollection<ApplicationList>();

        }
        /// <summary>
        /// Base deletion runs first. The action, variable, event, gauge object and reserved string
        /// collections are then emptied.
        /// </summary>
        protected override void OnDelete()
        {
            base.OnDelete();
            AppActions.Clear();
            Variables.Clear();
            Events.Clear();
            GaugeObjects.Clear();
            ReservedStrings.Clear();
        }

        public override string ToString()
        {
            // Only null falls back to the base text; an empty name is returned as is.
            if (ApplicationName != null)
                return ApplicationName;

            return base.ToString();
        }

        /// <summary>
        /// The base step runs first. Each packed array is a run of 16-bit values from BitConverter,
        /// in machine byte order, with one value per entry. For example, events with ordinals 0, 1
        /// and 2 mapped to objects 5, nothing and 9 give six bytes holding 5, 0 and 9.
        /// </summary>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            if (serializer.Format == SerializerFormats.LargeDeviceFormat)
            {
                //Programming event, variables only exist at region (application) scope
                //but will be referenced from different apps
                //so, the array size is directly tied to the number of total events
                List<byte> linearData = new List<byte>();

                //The event data, variable data and reserved strings must be first "compacted"
                //then they should be linearized so that they are continuous for later storage

                foreach (var eventItem in Events.OrderBy(x => x.Ordinal))
                {
                    // An application event mapped to no configuration event is written as ID 0,
                    // which names no event, as an unset event pointer is written.
                    ConfigurationEventBase eventBase = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FirstOrDefault(x => x.GuidAsString == eventItem.MappedEvent);
                    linearData.AddRange(BitConverter.GetBytes((short)(eventBase?.ObjectId ?? 0)));
                }
                EventsPacked = linearData.ToArray();
                // The one buffer is reused, so it must be emptied here or the reserved string
                // values would follow the event bytes in the next array.
                linearData.Clear();
                //The reserved strings can be accessed easily by enumerating them in proper
                //order given the positional nature of this collection
                foreach (var item in ReservedStrings.OrderBy(x => x.Ordinal))
                {
                    // Null entries add no bytes, so the array can be shorter than the collection.
                    // The value is read through ReservedStringProperty.GetValue with the active
                    // serializer rather than through the string property.
                    if(item != null)
                        linearData.AddRange(BitConverter.GetBytes((short)(int)ApplicationReservedString.ReservedStringProperty.GetValue(item,serializer)));
                }
                ReservedStringsPacked = linearData.ToArray();
                linearData.Clear();

                // Variable Ordinal is -1 for a device name missing from the hardware list, so such
                // entries sort ahead of every matched one. For example, ordinals 2, -1 and 0 are
                // written in the order -1, 0, 2.
                foreach (var variableItem in Variables.OrderBy(x => x.Ordinal))
                {
                    if(variableItem != null)
                    {
                        // As with events, an application variable mapped to no programming
                        // variable is written as ID 0.
                        Variable variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.GuidAsString == variableItem.MappedVariable);
                        linearData.AddRange(BitConverter.GetBytes((short)(variable?.ObjectId ?? 0)));
                    }
                }
                VariablesPacked = linearData.ToArray();
                linearData.Clear();

            }
        }
        /// <summary>
        /// The base step runs first. Other formats leave the packed arrays untouched.
        /// </summary>
        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
            if (entityDataSerializer.Format == SerializerFormats.LargeDeviceFormat)
            {
                //Once serialization has completed, these fields are no longer going to be used
                //So, we can remove them
                EventsPacked = ReservedStringsPacked = VariablesPacked = null;
            }
        }
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            // A null collection skips base validation entirely. Otherwise base is called with only
            // the item collection.
            if (validationItems == null)
                return;

            base.OnValidate(validationItems);
        }
        //Used to serialize the application as an element in the ApplicationStructure, which
        //deviates from other entities. This is a change that indirectly breaks the entity further:
        //The other change is using Ordinals as the keys instead of IDs, i.e. foreign data is only referenced, not keys

        public List<EntityBase> GetExportObjects()
        {
            // Delegates to whatever HardwareApplication resolves to, which is the generic fallback
            // when no hardware application has this name.
            return HardwareApplication.GetExportObjects(this);
        }
    }

    /// <summary>
    /// Base type for the data entity; ToString returns the same fixed text for every subtype that
    /// does not override it.
    /// </summary>
    public abstract class ApplicationDataBase : EntityBase
    {
        public override string ToString()
        {
            return "(Custom Data Structure)";
        }

    }
    /// <summary>
    /// Placeholder data entity, used by the constructor and by the ApplicationDataEntity getter
    /// when no usable value is stored.
    /// </summary>
    public class ApplicationDataEmpty : ApplicationDataBase
    {
        public static readonly EntityClass ApplicationDataEmptyClass = new EntityClass("ApplicationDataEmpty");
    }
}
