/*
 * Common base for configuration events. It declares their entity property descriptors, exposes
 * typed accessors over them, and keeps the rest of the configuration consistent when an event
 * changes. Renaming an event derives a new identifier and rewrites references to it in the scripts
 * of the current configuration. Deleting one retargets state actions and event mappings to a
 * disabled placeholder and removes condition events that output to it. Export and import walk the
 * event's actions and timers, and after serialization in the config tool or small device format
 * the packed action bytes are dropped.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;

namespace IxtaTix.ObjectModel.Programming
{
	public abstract class ConfigurationEventBase : EntityBase, IProgrammingItem, IHasGroup
	{
		#region Entity program properties
		public static readonly EntityProperty EventNameProperty = new EntityProperty((int)EntityPropertyOrdinals.EventNameProperty, "Name", SerializerFormats.ConfigToolFormat) 
		{ Label = "Name" };
		public static readonly EntityProperty ReceiveDataTypeProperty = new EntityProperty((int)EntityPropertyOrdinals.ReceiveDataTypeProperty, "ReceiveDataType", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty EventDescriptionProperty = new EntityProperty((int)EntityPropertyOrdinals.EventDescriptionProperty, "EventDescription", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty TimersProperty = new EntityProperty((int)EntityPropertyOrdinals.TimersProperty, "Timers");
		public static readonly EntityProperty EventActionsProperty = new EntityProperty((int)EntityPropertyOrdinals.EventActionsProperty, "EventActions", SerializerFormats.ConfigToolFormat);
		/// <summary>
		/// Packed actions are carried only by the device formats, while the EventActions collection
		/// is carried by the config tool format.
		/// </summary>
		public static readonly EntityProperty EventActionsPackedProperty = new EntityProperty((int)EntityPropertyOrdinals.EventActionsPackedProperty, "EventActionsPacked", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
		/// <summary>
		/// Uses the conditional property so device output can leave out identifiers that neither a
		/// debug flag nor a script needs; the initializer repeats the config tool serialization
		/// type that the constructor already sets.
		/// </summary>
		public static readonly ConditionalEventIdentifierProperty NameIdentifierProperty = new ConditionalEventIdentifierProperty((int)EntityPropertyOrdinals.NameIdentifierProperty, "NameIdentifier") 
		{ SerializationType = SerializerFormats.ConfigToolFormat, Label = "Name" };
		public static readonly EntityProperty GroupNameProperty = new EntityProperty((int)EntityPropertyOrdinals.GroupName, "GroupName", SerializerFormats.ConfigToolFormat) { Label = "Group Name" };
		public static readonly EntityProperty OwnerProperty = new EntityProperty((int)EntityPropertyOrdinals.OwnerProperty, "Owner", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty IncludeInDebugProperty = new EntityProperty((int)EntityPropertyOrdinals.IncludeInDebugProperty, "IncludeInDebug", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty IncludeInAPIProperty = new EntityProperty((int)EntityPropertyOrdinals.IncludeInAPIProperty, "IncludeInAPI", SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty CountProperty = new EntityProperty((int)EntityPropertyOrdinals.CountProperty, "Count");
		public static readonly EntityProperty CcmBlockDurationProperty = new EntityProperty((int)EntityPropertyOrdinals.CcmBlockDurationProperty, "CcmBlockDuration");

		/// <summary>
		/// Sentinel name: the Name setter refuses to change an event away from it or to it.
		/// </summary>
		public static string DISABLED_EVENT_NAME = "<Disabled>";
		/// <summary>
		/// Written into state actions and event mappings that pointed at a deleted event, in place
		/// of that event's Guid.
		/// </summary>
		public static string DISABLED_EVENT_GUID = Guid.Empty.ToString();

		#endregion
		#region Entity constructors

		/// <summary>
		/// The collections are created up front so HasChildItems, OnDelete and export can enumerate
		/// them. The name and identifier are written through SetValue rather than the Name setter,
		/// so no scripts are touched for a new event.
		/// </summary>
		public ConfigurationEventBase()
		{
			Timers = new EntityCollection<EventTimer>();
			EventActions = new EntityCollection<ConfigurationEventAction>();
			this.GroupName = "User Events";

			SetValue(EventNameProperty, "New User Event", false);
			SetValue(NameIdentifierProperty, "New_User_Event", false);
		}

        #endregion

		#region Entity program data access

		/// <summary>
		/// Message IDs marked as being included within the EV_API as events.
		/// </summary>
		public bool IncludeInAPI
        {
            get
            {
                return GetValue<bool>(IncludeInAPIProperty);
            }
            set
            {
                SetValue(IncludeInAPIProperty, value, false);
            }
        }

        public bool IncludeInDebug
        {
            get
            {
				return GetValue<bool>(IncludeInDebugProperty);
			}
            set
            {
                SetValue(IncludeInDebugProperty, value, false);
            }
        }

		/// <summary>
		/// The type of data that is expected from event sender.
		/// </summary>
        public string ReceiveDataType
        {
            get
            {
                return GetValue<string>(ReceiveDataTypeProperty);
            }
            set
            {
                SetValue(ReceiveDataTypeProperty, value, false);
            }
        }

		/// <summary>
		/// Convenience accessor for converting between strong-type entity
		/// The Type Name Stored in model
		/// </summary>
		public Type ReceiveDataTypeAsType
        {
            get
            {
				// A null or empty type name maps to null, and the setter stores string.Empty for a
				// null Type, so null round-trips. Other values go through the entity class
				// registry by class name in both directions.
				if (String.IsNullOrEmpty(ReceiveDataType)) 
				{
					return null;
				}
				return EntityClass.GetEntityClass(ReceiveDataType).DeclaringType; 
			}
            set
            {
				if (value != null)
				{
					ReceiveDataType = EntityClass.GetEntityClass(value).ClassName;
				}
				else
				{
					ReceiveDataType = string.Empty;
				}
            }
        }

		public string Owner
		{
			get
			{
				return GetValue<string>(OwnerProperty);
			}
			set
			{
				SetValue(OwnerProperty, value, false);
			}
		}

		public override int ObjectId
		{
			get
			{
				return base.ObjectId;
			}
			set
			{
				base.ObjectId = value;
			}
		}

		/// <summary>
		/// If this is a transition event, report the state machine for this event
		/// </summary>
		public string StateMachineOuputObject
		{
			get
			{
				// Only transition events are searched. Every transition of every state of every
				// state machine is compared by Guid string against MappedEvent, and the first
				// match yields that machine's Guid. No match, or any other event kind, gives an
				// empty string.
				if (this is ConfigurationEventTransition)
				{
					foreach (StateMachine sm in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines)
					{
						foreach (State state in sm.States)
						{
							foreach (StateTransition trans in state.StateTransitions)
							{
								if (trans.MappedEvent == this.GuidAsString)
								{
									return sm.GuidAsString;
								}
							}
						}
					}
				}

				return string.Empty;
			}
		}

		public Image Image
        {
            get
            {
				// Condition events (the PLU subclasses) get the condition icon and label; every
				// other kind is shown as an event.
				if (this is ConfigurationEventPLU)
					return Resources.Condition;
				else
					return Resources.Event;
			}
        }

		public string TypeDescription
		{
			get
			{
				if (this is ConfigurationEventPLU)
					return "Condition";
				else
					return "Event";
			}
		}

		/// <summary>
		/// Identifier for the event.
		/// </summary>
		public string NameIdentifier
		{
			get
			{
				return GetValue<string>(NameIdentifierProperty);
			}
			set
			{
				SetValue(NameIdentifierProperty, value, false);
			}
		}

		/// <summary>
		/// Name of the user group that the event will be shown as in the event work space grouping.
		/// </summary>
		public string GroupName
		{
			get
			{
				string groupName = GetValue<string>(GroupNameProperty);
				// An unset group reads as "(Not Grouped)", so the getter never returns null or
				// empty even though the stored value can be.
				return String.IsNullOrEmpty(groupName) ? "(Not Grouped)" : groupName;
			}
			set
			{
				SetValue(GroupNameProperty, value, false);
			}
		}

		/// <summary>
		/// Name of the event.
		/// </summary>
		public string Name 
		{
			get
			{
				return GetValue<string>(EventNameProperty);
			}
			set
			{
				// If the name is disabled just return
				if (this.Name == ConfigurationEventBase.DISABLED_EVENT_NAME)
					return;

				// Renaming to the sentinel is ignored as well, so disabled status can neither be
				// given nor removed through this setter.
				if (value == ConfigurationEventBase.DISABLED_EVENT_NAME)
					return;

				// Get the old name
				string oldName = this.Name ?? String.Empty;
				// The old identifier must be read before the new name is stored, because the
				// identifier is overwritten right after. When Name is null the old name is empty
				// and the script pass below is skipped.
				var oldIdentifier = this.Name != null ? this.NameIdentifier : String.Empty;

				// Set the new name
				SetValue(EventNameProperty, value, false);

				// Create the identifier for the this name
				this.NameIdentifier = Script.CreateIdentifier(this.Name);

				// check for script locations
				if (!String.IsNullOrEmpty(oldName) && !(this.Parent is ExportPackage))
				{
					// Each script of the current configuration is updated. $-delimited name tokens
					// are replaced only in scripts whose text contains the old name, while
					// EventIDs identifiers are replaced in every script. Example: renaming "Door
					// Open" to "Door Closed" turns "$Door Open$" into "$Door Closed$" and
					// EventIDs.<old identifier> into EventIDs.<new identifier>. Events whose
					// parent is an ExportPackage leave scripts alone.
					foreach (Script script in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts)
					{
						// replace the script identifer and text name
						if (script.ScriptText.Contains(oldName))
						{
							script.ScriptText = script.ScriptText.Replace('$' + oldName + '$', '$' + this.Name + '$');
						}

						script.ReplaceIdentifier("EventIDs." + oldIdentifier, "EventIDs." + this.NameIdentifier);
					}
				}
			}
		}

		/// <summary>
		/// Description of the events intended use
		/// </summary>
		public string EventDescription
		{
			get
			{
				return GetValue<string>(EventDescriptionProperty);
			}
			set
			{
				SetValue(EventDescriptionProperty, value, false);
			}
		}

		/// <summary>
		/// Actions that the event performs
		/// </summary>
		public EntityCollection<ConfigurationEventAction> EventActions
		{
			get
			{
				return GetValue<EntityCollection<ConfigurationEventAction>>(EventActionsProperty);
			}
			set
			{
				SetValue(EventActionsProperty, value, false);
			}
		}

		/// <summary>
		/// Binary packed version of the event actions
		/// </summary>
		public byte[] EventActionsPacked
		{
			get
			{
				return GetValue<byte[]>(EventActionsPackedProperty);
			}
			set
			{
				SetValue(EventActionsPackedProperty, value, false);
			}
		}

		/// <summary>
		/// A collection of timers which control when the event is triggered.
		/// </summary>
		public EntityCollection<EventTimer> Timers
		{
			get
			{
				return GetValue<EntityCollection<EventTimer>>(TimersProperty);
			}
			set
			{
				SetValue(TimersProperty, value, false);
			}
		}

		/// <summary>
		/// Counter for the number of calls that the event has received since system start.
		/// </summary>
		public int Count
		{
			get
			{
				return GetValue<int>(CountProperty);
			}
			set
			{
				SetValue(CountProperty, value, false);
			}
		}

		/// <summary>
		/// Auto-Block duration for CCM events
		/// </summary>
		public float CcmBlockDuration
		{
			get
			{
				return GetValue<float>(CcmBlockDurationProperty);
			}
			set
			{
				SetValue(CcmBlockDurationProperty, value, false);
			}
		}

		/// <summary>
		/// True when Owner names an entity that FindChildEntity can find, whatever its type; false
		/// when Owner is empty or unresolved. The scan of an owning application's events only
		/// returns true earlier.
		/// </summary>
		public bool IsOwnedEvent
		{
			get
			{
				if (!String.IsNullOrEmpty(Owner))
				{
					EntityBase owner = ConfigurationService.CurrentConfiguration.FindChildEntity(Owner);
					if (owner == null)
					{
						return false;
					}

					ApplicationInformation app = owner as ApplicationInformation;
					if (app != null)
					{
						foreach (ApplicationEvent evt in app.Events)
						{
							if (evt.Name == this.Name)
								return true;
						}
					}

					return true;
				}

				return false;
			}
		}


		#endregion

		#region Entity base overrides

		/// <summary>
		/// True if the event has any timer or action, or if any condition event in the
		/// configuration outputs to this event's Guid.
		/// </summary>
		public bool HasChildItems()
		{
			return this.Timers.Count > 0 || this.EventActions.Count > 0 ||
				ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(n => n is ConfigurationEventPLU && ((ConfigurationEventPLU)n).PLUOutputObject == this.GuidAsString).Count() > 0;
		}

		protected override void OnDelete()
		{
			base.OnDelete();

			// Clear all references
			string disabledEventGuid = ConfigurationEventBase.DISABLED_EVENT_GUID;

			// Clear state machines
			foreach (ValidationError error in ConfigurationService.CurrentConfiguration.FindReferencedEntities(this))
			{
				// FindReferencedEntities reports each referencing entity wrapped in a
				// ValidationError. Each one is tested against three kinds, and each test applies
				// only when that entity points at this event's Guid.
				StateAction action = error.Entity as StateAction;
				// State actions that fire this event are kept but retargeted to the disabled Guid.
				if (action != null && action.ActionData == this.GuidAsString)
					action.ActionData = disabledEventGuid;

				// Check the PLU event expressions
				ConfigurationEventPLU pluEvent = error.Entity as ConfigurationEventPLU;
				if (pluEvent != null && pluEvent.PLUOutputObject == this.GuidAsString)
				{
					// Condition events that output to this event are removed outright instead of
					// being retargeted.
					ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Remove(pluEvent);
				}

				// Clear the mapped events 
				EventMappingEntityBase mapping = error.Entity as EventMappingEntityBase;
				if (mapping != null && mapping.MappedEvent == this.GuidAsString)
				{
					// Mappings stay in place but now refer to the disabled Guid.
					mapping.MappedEvent = disabledEventGuid;
				}
			}

			// Clear the timers and actions
			this.Timers.Clear();
			this.EventActions.Clear();
		}

		public override string ToString()
		{
			// Name must be non-null here, or this throws.
			return this.Name.ToString();
		}

		public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
		{
			Arg.ValidateNotNull("validationitems", validationitems);
			base.PrepareForExport(package, validationitems);

			ExportEngine.AddObjectChildren(package, GuidAsString);

			// Add any reference events
			foreach (ConfigurationEventAction action in EventActions)
			{
				// Each action's ExternalKey is rebuilt as a description of its application, name
				// and data before the dependency checks.
				action.ExternalKey = StateAction.CreateActionDescription(true, action.ActionApplication, action.ActionName, action.ActionData, action);
				// ActionData is compared by Guid string with every event and every variable. A hit
				// only adds an Information-level entry naming that dependency.
				ConfigurationEventBase evnt = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FirstOrDefault(x => x.GuidAsString == action.ActionData);
				if (evnt != null)
				{
					validationitems.Add(new ValidationError(
						String.Format("A State Machine Action is dependent on the event {0}", evnt.Name),
						"Export",
						IxtaTix.ObjectModel.Framework.ErrorLevel.Information,
						evnt));
				}

				Variable variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.GuidAsString == action.ActionData);
				if (variable != null)
				{
					validationitems.Add(new ValidationError(
						String.Format("A State Machine Action is dependent on the variable {0}", variable.Name),
						"Export",
						IxtaTix.ObjectModel.Framework.ErrorLevel.Information,
						variable));
				}

				// Save any extra App data in Reference file
				if (action.ActionDataEntity != null)
				{
					package.SecondaryItems.Add(action.ActionDataEntity.Copy<ApplicationDataBase>(false));
				}
			}

			// Export the children items of this object
			foreach(EventTimer timer in this.Timers)
			{
				// Timers are prepared after all actions and add their own entries to the same
				// package and collection.
				timer.PrepareForExport(package, validationitems);
			}
		}

		public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
		{
			// A null reprocess list or package ends the import silently, before the base import
			// runs.
			if (reprocessItems == null)
				return;

			if (package == null)
				return;

			base.ImportItem(package, exportItem, reprocessItems, nameShifts);

			// An existing event is matched by name only. When none exists this instance is added;
			// otherwise the existing one becomes the target for the condition events below.
			ConfigurationEventBase evnt = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(item => item.Name == this.Name).FirstOrDefault();
			if (evnt == null)
			{
				ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Add(this);
			}

			// Import all children objects
			foreach (EventTimer timer in this.Timers)
			{
				timer.ImportItem(package, exportItem, reprocessItems, nameShifts);
			}

			foreach (EntityBase entity in package.SecondaryItems)
			{
				ConfigurationEventPLU pluEvent = entity as ConfigurationEventPLU;
				// Secondary condition events that output to this instance's Guid are redirected to
				// the matched existing event and its group when there is one. They are then queued
				// for reprocessing and imported.
				if (pluEvent != null && pluEvent.PLUOutputObject == GuidAsString)
				{
					// Match group?
					if (evnt != null)
						pluEvent.SetPLUOutputObject(evnt.GuidAsString, evnt.GroupName);
					reprocessItems.Add(pluEvent);
					pluEvent.ImportItem(package, null, reprocessItems, nameShifts);
				}
			}

			// Add any reference events
			foreach (ConfigurationEventAction action in this.EventActions)
			{
				// Actions are only queued for the reprocessing pass, not imported here.
				reprocessItems.Add(action);
			}
		}

		#endregion

		#region Event identifier

		internal static string CreateIdentifier(string item)
		{
			// Wraps the text in double quotes with no escaping, e.g. Door becomes "Door".
			return "\"" + item + "\"";
		}

		#endregion

		#region Validation

		protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
		{
			// Base validation runs first, then each action and each timer in turn, all writing
			// into the same collection; every call gets null instead of the cancellation source.
			base.OnValidate(validationItems, null);

			// Validate event actions
			foreach (ConfigurationEventAction action in this.EventActions)
			{
				action.Validate(validationItems, null);
			}

			// Validate timers
			foreach (EventTimer timer in this.Timers)
			{
				timer.Validate(validationItems, null);
			}
		}

		#endregion

		#region Serialization callbacks

		public override void SerializationStarted(EntityDataSerializer serializer)
		{
			// Rejects a null serializer before the base callback runs.
			Arg.ValidateNotNull("serializer", serializer);
			base.SerializationStarted(serializer);
		}

		public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
		{
			base.SerializationCompleted(entityDataSerializer);

			// This is an equality test, not a flag test: only these two exact formats drop the
			// packed bytes, so the large device format keeps them.
			if (entityDataSerializer.Format == SerializerFormats.ConfigToolFormat || entityDataSerializer.Format == SerializerFormats.SmallDeviceFormat)
			{
				this.EventActionsPacked = null;
			}
		}

		#endregion
	}
}
