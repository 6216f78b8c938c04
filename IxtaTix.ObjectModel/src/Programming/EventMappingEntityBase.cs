/*
 * Links an entity to one configuration event through the event's GUID string; a missing link reads
 * as the disabled event GUID. When OwnsEvent is set, the mapping creates its own event in the
 * current configuration's event list. It removes that event again when ownership is dropped or the
 * mapping is deleted. On export, an owned event travels as a deep copy in the package's secondary
 * items, while a borrowed event is referred to by name through ExternalKey. On import, the owned
 * copy is added and renamed if needed, and a borrowed name is resolved back to a GUID either at
 * once or later in ReprocessImport.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.Programming
{
    public abstract class EventMappingEntityBase : EntityBase, IHasName
    {
        public static readonly EntityPointerProperty EventProperty = new(102, "MappedEvent") { Label = "Mapped Event" };
        public static readonly EntityProperty OwnsEventProperty = new(103, "OwnsEvent", SerializerFormats.ConfigToolFormat) { Label = "Owns Event" };

        /// <summary>
        /// The setter discards the value; the name always follows EventDescription, for example
        /// "Event mapped to Door Open".
        /// </summary>
        public virtual string Name
        {
            get
            {
                return "Event mapped to " + EventDescription;
            }
            set
            {
            }
        }

        /// <summary>
        /// The receive data type, name and group are used only when CreateDefaultEvent builds an
        /// owned event; the constructor sets the names to "My Event" and "My Group".
        /// </summary>
        public Type DefaultEventReceiveDataType
        {
            get;
            set;
        }

        public string DefaultEventName { get; set; }
        public string DefaultGroupName { get; set; }

        /// <summary>
        /// When true, an imported owned event whose name clashes is renamed and the change is
        /// recorded in nameShifts; when false, it is added under its clashing name.
        /// </summary>
        public virtual bool RenameOnImport
        {
            get { return true; }
        }

        public string MappedEvent
        {
            get
            {
                string eventKey = GetValue<string>(EventProperty);
                // A null stored key reads as the disabled event GUID, so this property never
                // returns null.
                return eventKey ?? ConfigurationEventBase.DISABLED_EVENT_GUID;
            }
            set
            {
                SetValue(EventProperty, value);
            }
        }

        public ConfigurationEventBase MappedEventObject
        {
            get
            {
                return ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FirstOrDefault(x => x.GuidAsString == MappedEvent);
            }
        }

        public bool OwnsEvent
        {
            get
            {
                return GetValue<bool>(OwnsEventProperty);
            }
            set
            {
                // Assigning the same value returns early, so side effects run only on a real
                // change; the stored flag is written last, after the event has been created or
                // removed.
                if (value == OwnsEvent)
                    return;

                if (value == true)
                    CreateDefaultEvent();
                else
                {
                    // Only the first event with the mapped GUID is removed, and the loop stops
                    // right after Remove so it does not go on over the changed collection; the
                    // mapping then points at the disabled event.
                    if (MappedEvent != ConfigurationEventBase.DISABLED_EVENT_GUID)
                    {
                        //remove this item since we no longer own it.
                        foreach (var item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                        {
                            if (item.GuidAsString == MappedEvent)
                            {
                                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Remove(item);
                                MappedEvent = ConfigurationEventBase.DISABLED_EVENT_GUID;
                                break;
                            }
                        }
                    }
                }

                SetValue(OwnsEventProperty, value);
            }
        }

        public string EventDescription
        {
            get
            {
                // Returns the name of the first event whose GUID matches, or the disabled event
                // name when none does.
                foreach (var item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                {
                    if (item.GuidAsString == MappedEvent)
                    {
                        return item.Name;
                    }
                }
                return ConfigurationEventBase.DISABLED_EVENT_NAME;
            }
            set
            {
                // Renames every matching event, then raises a change for EventProperty unless
                // notifications are suspended or there is no current configuration.
                foreach (var item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                {
                    if (item.GuidAsString == MappedEvent)
                    {
                        item.Name = value;
                    }
                }

                if (SuspendChangeNotification == false)
                {
                    if (ConfigurationService.CurrentConfiguration != null)
                    {
                        NotifyPropertyChanged(EventProperty, this, null);
                    }
                }
            }
        }

        /// <summary>
        /// When set, this is parsed as the GUID of the next default event; Guid.Parse throws on
        /// text that is not a GUID.
        /// </summary>
        public string LegacyEvent { get; set; }

        protected EventMappingEntityBase()
        {
            // Assigning false goes through the OwnsEvent setter, which returns at once when the
            // stored flag already reads false, so no event is created or removed here.
            OwnsEvent = false;
            DefaultEventName = "My Event";
            DefaultGroupName = "My Group";
        }

        /// <summary>
        /// Base deletion runs first; an owned event is then removed from the configuration and
        /// MappedEvent is set to null, which reads back as the disabled GUID.
        /// </summary>
        protected override void OnDelete()
        {
            base.OnDelete();
            if (OwnsEvent == true)
            {
                foreach (var item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
                {
                    if (item.GuidAsString == MappedEvent)
                    {
                        MappedEvent = null;
                        ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Remove(item);
                        break;
                    }
                }
            }
        }

        protected virtual ConfigurationEventBase CreateDefaultEvent()
        {
            return CreateDefaultEvent<ConfigurationEvent>();
        }

        /// <summary>
        /// Sets the GUID (from LegacyEvent when present), a name made unique by the event list's
        /// CreateUniqueName, the group, the receive type and Owner (this mapping's GUID string). It
        /// then adds the event and only afterwards points MappedEvent at it; the parameterless
        /// overload creates a ConfigurationEvent.
        /// </summary>
        protected T CreateDefaultEvent<T>() where T : ConfigurationEventBase, new()
        {
            //Create the default event 
            T defaultEvent = new T();

            if (string.IsNullOrEmpty(LegacyEvent) == false)
            {
                defaultEvent.Guid = Guid.Parse(LegacyEvent);
            }


            defaultEvent.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.CreateUniqueName(GenerateEventName());
            defaultEvent.GroupName = GenerateGroupName();
            defaultEvent.ReceiveDataTypeAsType = DefaultEventReceiveDataType;
            defaultEvent.Owner = GuidAsString;

            ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(defaultEvent);
            //Hook it up.
            MappedEvent = defaultEvent.GuidAsString;
            return defaultEvent;
        }

        /// <summary>
        /// These are hooks for subclasses; the base versions return DefaultEventName and
        /// DefaultGroupName unchanged.
        /// </summary>
        protected virtual string GenerateEventName()
        {
            return DefaultEventName;
        }

        protected virtual string GenerateGroupName()
        {
            return DefaultGroupName;
        }

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // A null validation list or package returns before the base export runs, so nothing is
            // prepared.
            if (validationitems == null)
            {
                return;
            }

            if (package == null)
            {
                return;
            }

            base.PrepareForExport(package, validationitems);
            ConfigurationEventBase item = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(n => n.GuidAsString == MappedEvent).FirstOrDefault();

            if (item != null)
            {
                // A borrowed event is exported by name only, with an item of level NONE recording
                // the dependency; an owned event is deep-copied into the package and prepares its
                // own export.
                if (OwnsEvent == false)
                {
                    ExternalKey = item.Name;


                    validationitems.Add(new ValidationError("A " + GetType().Name + " is dependent on the event " + item.Name, "Export", ErrorLevel.NONE, item));
                }
                else
                {
                    package.SecondaryItems.Add(item.CopyDeep<ConfigurationEventBase>(false, true));
                    item.PrepareForExport(package, validationitems);
                }
            }
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            if (reprocessItems == null)
            {
                return;
            }

            if (package == null)
            {
                return;
            }

            if (nameShifts == null)
            {
                return;
            }

            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // An owned event is taken from the package only when no event with its GUID exists
            // yet, so re-importing into a configuration that already has it adds nothing.
            if (OwnsEvent == true)
            {
                var mevent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(n => n.GuidAsString == MappedEvent).FirstOrDefault();
                if (mevent == null)
                {
                    var importedEvent = package.SecondaryItems.Where(n => n.GuidAsString == MappedEvent).FirstOrDefault() as ConfigurationEventBase;
                    if (importedEvent != null)
                     {
                        string uniqueName = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.CreateUniqueName(importedEvent.Name);
                        // When CreateUniqueName returns a different name, the old-to-new pair goes
                        // into nameShifts so other imported items can follow the rename.
                        if (!string.Equals(uniqueName, importedEvent.Name) && RenameOnImport)
                        {
                            nameShifts.Add(importedEvent.Name, uniqueName);
                            importedEvent.Name = uniqueName;
                        }
                        ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(importedEvent);
                    }
                }
            }
            else
            {
                // A borrowed event is looked up by its exported name. When found, the key is
                // cleared; otherwise the mapping is disabled for now and queued for
                // ReprocessImport.
                ConfigurationEventBase cfgEvent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(item => item.Name == ExternalKey).FirstOrDefault();
                if (cfgEvent != null)
                {
                    MappedEvent = cfgEvent.GuidAsString;
                    ExternalKey = string.Empty;
                }
                else
                {
                    MappedEvent = ConfigurationEventBase.DISABLED_EVENT_GUID;
                    reprocessItems.Add(this);
                }
            }
        }

        public override void ReprocessImport(Dictionary<string, string> renamedItems)
        {
            if (renamedItems == null)
            {
                return;
            }

            base.ReprocessImport(renamedItems);


            // This is an exact-key rename: ExternalKey "Door Open" with {"Door Open": "Door Open
            // 1"} is looked up as "Door Open 1".
            if (ExternalKey != null && renamedItems.ContainsKey(ExternalKey))
            {
                ExternalKey = renamedItems[ExternalKey];
            }

            // An unmatched name leaves the mapping on the disabled event, and the key is cleared
            // either way.
            ConfigurationEventBase cfgEvent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(item => item.Name == ExternalKey).FirstOrDefault();
            if (cfgEvent != null)
            {
                MappedEvent = cfgEvent.GuidAsString;
            }
            else
            {
                MappedEvent = ConfigurationEventBase.DISABLED_EVENT_GUID;
            }

            ExternalKey = string.Empty;
        }
    }
}
