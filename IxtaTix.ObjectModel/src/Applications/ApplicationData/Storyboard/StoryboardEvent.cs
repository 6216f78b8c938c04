/*
 * Models one Storyboard event: its name, group, description, type, preferred sync action, a
 * mapping to a programming event, and an ordered list of StoryboardField entities. The Name and
 * GroupName setters push derived defaults into the mapping entity, and DeserializationComplete
 * repeats that derivation after loading. Format is a text view of the field list: reading renders
 * type and name pairs, and writing rebuilds the list, reusing fields whose names survive and
 * dropping the rest. Validation reports an unmapped event, a None type, unmapped fields and
 * duplicate field names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using Image=System.Drawing.Image;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard
{
	public class StoryboardEvent : EntityBase, IHasName, IHasDescription, IProgrammingItem, IHasGroup, ICacheable
	{
		#region Entity Class Descriptors

		public static readonly EntityClass StoryboardEventClass = new EntityClass("StoryboardEvent");

		public static readonly EntityProperty NameProperty =
			new EntityProperty(100, "Name");

		public static readonly EntityProperty DescriptionProperty =
			new EntityProperty(101, "Description", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		public static readonly EntityProperty GroupNameProperty =
			new EntityProperty(102, "GroupName", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		public static readonly EventMappingProperty MappedEventProperty =
			new EventMappingProperty(103, "MappedEvent");

		public static readonly EntityProperty EventTypeProperty =
			new EntityProperty(104, "EventType");

		public static readonly EntityProperty PreferredSyncActionProperty =
			new EntityProperty(105, "PreferredSyncAction", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		public static readonly EntityProperty FieldsProperty =
			new EntityProperty(106, "Fields");

		/// <summary>
		/// Serialized in no format; it only holds fields temporarily while GenerateFieldsFromFormat
		/// rebuilds Fields.
		/// </summary>
		public static readonly EntityProperty DiscardedFieldsProperty =
			new EntityProperty(107, "DiscardedFields", SerializerFormats.None);

		#endregion

		#region Public Properties

		public String Name
		{
			get { return this.GetValue<String>(NameProperty); }
			set { 
				// The mapping's default event name follows the name, so "Speed" gives
				// "Storyboard.Speed"; MappedEvent must already exist for this to run.
				this.SetValue(NameProperty, value);
				MappedEvent.DefaultEventName = "Storyboard." + value;
			}
		}

		public String GroupName
		{
			get { return this.GetValue<string>(GroupNameProperty); }
			set {
				this.SetValue(GroupNameProperty, value);
				MappedEvent.DefaultGroupName = value;
			}
		}

		/// <summary>
		/// A text round trip of Fields: reading joins each field's type code and name, writing
		/// replaces Fields to match the parsed text.
		/// </summary>
		public string Format
		{
			get
			{
				return RenderFormatFromFields();
			}
			set
			{
				GenerateFieldsFromFormat(value);
			}
		}

		public EventMappingEntitySingle MappedEvent
		{
			get { return this.GetValue<EventMappingEntitySingle>(MappedEventProperty); }
			set { this.SetValue(MappedEventProperty, value); }
		}

		public string Description
		{
			get { return this.GetValue<string>(DescriptionProperty); }
			set { this.SetValue(DescriptionProperty, value); }
		}

		public StoryboardSyncActions PreferredSyncAction
		{
			get { return this.GetValue<StoryboardSyncActions>(PreferredSyncActionProperty); }
			set { this.SetValue(PreferredSyncActionProperty, value); }
		}

		public StoryboardEventType EventType
		{
			get { return this.GetValue<StoryboardEventType>(EventTypeProperty); }
			set { this.SetValue(EventTypeProperty, value); }
		}

		public EntityCollection<StoryboardField>  Fields
		{
			get { return this.GetValue<EntityCollection<StoryboardField>>(FieldsProperty); }
			private set { this.SetValue(FieldsProperty, value); }
		}

		public EntityCollection<StoryboardField> DiscardedFields
		{
			get { return this.GetValue<EntityCollection<StoryboardField>>(DiscardedFieldsProperty); }
			private set { this.SetValue(DiscardedFieldsProperty, value); }
		}
		
		#endregion

		public Image Image
		{
			get { return Properties.Resources.plugin_link; }
		}

		public string TypeDescription
		{
			get { return "Storyboard Event"; }
		}

		public StoryboardEvent()
		{
			// MappedEvent is created before GroupName is set because the GroupName setter writes
			// into it.
			MappedEvent = new EventMappingEntitySingle();
			Fields = new EntityCollection<StoryboardField>();
			DiscardedFields = new EntityCollection<StoryboardField>();
			GroupName = "Storyboard";
		}

		public void MoveFieldUp(StoryboardField field)
		{
			int index = Fields.IndexOf(field);

			// A field already at index 0 stays put, and a field not in the list gives -1, which
			// also moves nothing.
			if (index > 0)
			{
				Fields.Move(Fields, field, index - 1);
			}
		}

		public void MoveFieldDown(StoryboardField field)
		{
			int index = Fields.IndexOf(field);

			// The last field has nowhere further down to go and stays where it is.
			if (index < Fields.Count - 1)
			{
				Fields.Move(Fields, field, index + 1);
			}
		}

		/// <summary>
		/// Deleting the event also deletes its event mapping entity.
		/// </summary>
		protected override void OnDelete()
		{
			base.OnDelete();

			((IEntity)MappedEvent).Delete();
		}

		public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
		{
			base.DeserializationComplete(entityDataSerializer, element);

			// Re-derives the mapping defaults from the loaded Name and GroupName, the same way
			// their setters do.
			MappedEvent.DefaultEventName = "Storyboard." + Name;
			MappedEvent.DefaultGroupName = GroupName;
		}

		protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource =null)
		{
			base.OnValidate(validationItems);
			
			// An event mapping whose value still equals the empty Guid's string form counts as
			// unmapped.
			if (MappedEvent.MappedEvent == Guid.Empty.ToString())
			{
				validationItems.Add(new ValidationError("Storyboard event " + Name + " does not have a mapped event.", "Storyboard",
														ErrorLevel.Error, this));                
			}

			if (EventType ==	StoryboardEventType.None)
			{
				validationItems.Add(new ValidationError("Storyboard event " + Name + " cannot be of type None.", "Storyboard",
														ErrorLevel.Error, this));                
			}

			foreach (StoryboardField field in this.Fields)
			{
				// MappedItem comes from the variable or reserved-string mapping depending on the
				// field's type; null, empty and the empty Guid string all count as unmapped.
				if (string.IsNullOrEmpty(field.MappedItem) || field.MappedItem == Guid.Empty.ToString())
				{
					validationItems.Add(new ValidationError(string.Format("Storyboard event {0} field {1} must be mapped to a variable.", Name, field.StoryboardName), "Storyboard",
															ErrorLevel.Error, this));
				}
			}

			// check if there are any duplicated identifiers
			List<string> dupes = Fields.GroupBy(fields => fields.StoryboardName).ToDictionary(group => group.Key, group => group.ToList()).Where(kvp => kvp.Value.Count() > 1).Select(kvp => kvp.Key).ToList();
			// For fields named a, b, a, dupes holds only "a". A message already present word for
			// word is not added again, so validating twice into one collection reports each
			// duplicate once.
			foreach(string dupe in dupes) {
				string errorDesc = $"There is more than 1 field in Storyboard Event \"{Name}\" with the identifier name \"{dupe}\".  Rename one of them to avoid conflicts.";
				if (!validationItems.Any(item => item.Message == errorDesc)) {
					validationItems.Add(new ValidationError(errorDesc, "Storyboard", ErrorLevel.Error, this));
				}
			}
		}

		private string RenderFormatFromFields()
		{
			StringBuilder sb = new StringBuilder();

			foreach (StoryboardField field in Fields)
			{
				// Each field appends "type name " and the final Trim drops the trailing space; two
				// fields give "T1 a T2 b", and an empty list gives an empty string.
				sb.Append(String.Format("{0} {1} ", field.FieldTypeString, field.StoryboardName));
			}

			return sb.ToString().Trim();
		}

		private void GenerateFieldsFromFormat(string value)
		{
			// A null or empty format returns early and leaves Fields untouched, so assigning one
			// does not clear the list.
			if (string.IsNullOrEmpty(value))
			{
				return;
			}

			string[] formatData = value.Split(' ');

			// move all Fields to DiscardedFields
			foreach (StoryboardField storyboardField in Fields.ToArray())
			{
				// Moving rather than deleting keeps each old field, with its mappings, available
				// for reuse by name below; iterating a ToArray copy lets Fields change during the
				// loop.
				Fields.Move(DiscardedFields, storyboardField);
			}

			// Tokens are read in type and name pairs; an odd trailing token is ignored, so "t1 a
			// t2 b t3" yields fields a and b only.
			for (int i = 0; i + 1 < formatData.Length; i += 2)
			{
				// get the field's type and name
				string typeChar = formatData[i];
				string fieldName = formatData[i + 1];

				// see if we can find it among the discarded fields
				StoryboardField storyboardField = DiscardedFields.FirstOrDefault(x => x.StoryboardName == fieldName);

				// if so use it
				if (storyboardField != null)
				{
					// A field found by name keeps its mappings and only takes the new type; if a
					// name appears twice in the format, the second lookup finds nothing because
					// the first match has left DiscardedFields, so a new field is created.
					storyboardField.FieldTypeString = typeChar;
					DiscardedFields.Move(Fields, storyboardField);
				}
				else
				{
					// if not create a new one
					storyboardField = new StoryboardField
					{
						FieldTypeString = typeChar,
						StoryboardName = fieldName
					};
					Fields.Add(storyboardField);
				}
			}

			// any fields remaning in DiscardedFields can be deleted
			foreach (StoryboardField storyboardField in DiscardedFields.ToList())
			{
				// The ToList copy lets each field be removed from DiscardedFields while the loop
				// runs.
				DiscardedFields.Remove(storyboardField);
			}
		}

		#region Import

		public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
		{
			// With a null package nothing is imported and the event is not added to the
			// configuration.
			if (package == null)
			{
				return;
			}

			base.ImportItem(package, exportItem, reprocessItems, nameShifts);

			// After the base import, the name is made unique among the current configuration's
			// Storyboard events, and only then is the event added to that collection.
			this.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StoryboardEvents.CreateUniqueName(this.Name);

			ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StoryboardEvents.Add(this);
		}


		#endregion
	}
}
