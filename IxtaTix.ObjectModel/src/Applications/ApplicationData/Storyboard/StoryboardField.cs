/*
 * Describes one field of a Storyboard event: its type, its name and where its value comes from.
 * Every field holds both a variable mapping and a reserved-string mapping, and FieldType selects
 * which one MappedItem, MappedItemDescription and OwnsMappedItem read and write: the
 * reserved-string mapping for String, the variable mapping for any other type. Changing the type
 * carries ownership and description over to the newly selected mapping. The name sets both
 * mappings' default names, and DeserializationComplete repeats this after loading.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Ahsoka.Utility;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard
{
	public class StoryboardField : EntityBase
	{
		#region Entity Class Descriptors

		public static readonly EntityClass StoryboardFieldClass = new EntityClass("StoryboardField");

		public static readonly EntityProperty FieldTypeProperty =
			new EntityProperty(100, "FieldType");

		public static readonly EntityProperty StoryboardNameProperty =
			new EntityProperty(101, "StoryboardName");

		public static readonly VariableMappingProperty MappedVariableProperty =
			new VariableMappingProperty(102, "MappedVariable");

		public static readonly ReservedStringMappingProperty MappedReservedStringProperty =
			new ReservedStringMappingProperty(103, "MappedReservedString");

		#endregion

		public string MappedItemDescription
		{
			get
			{
				if (FieldType == StoryboardFieldType.String)
				{
					return MappedReservedString.ReservedStringDescription;
				}
				else
				{
					return MappedVariable.VariableDescription;
				}
			}
			set
			{
				if (FieldType == StoryboardFieldType.String)
				{
					MappedReservedString.ReservedStringDescription = value;
				}
				else
				{
					MappedVariable.VariableDescription = value;
				}
			}
		}

		public bool OwnsMappedItem
		{
			get
			{
				if (FieldType == StoryboardFieldType.String)
				{
					return MappedReservedString.OwnsReservedString;
				}
				else
				{
					return MappedVariable.OwnsVariable;
				}
			}
			set
			{
				if (FieldType == StoryboardFieldType.String)
				{
					MappedReservedString.OwnsReservedString = value;
				}
				else
				{
					MappedVariable.OwnsVariable = value;
				}
			}
		}

		public string MappedItem
		{
			get
			{
				if (FieldType == StoryboardFieldType.String)
				{
					return MappedReservedString.MappedReservedString;
				}
				else
				{
					return MappedVariable.MappedVariable;
				}
			}
			set
			{
				if (FieldType == StoryboardFieldType.String)
				{
					MappedReservedString.MappedReservedString = value;
				}
				else
				{
					MappedVariable.MappedVariable = value;
				}
			}

		}
		#region Public Properties

		public VariableMappingEntityBaseSingle MappedVariable
		{
			get { return this.GetValue<VariableMappingEntityBaseSingle>(MappedVariableProperty); }
			set { this.SetValue(MappedVariableProperty, value); }
		}

		public ReservedStringMappingEntityBaseSingle MappedReservedString
		{
			get { return this.GetValue<ReservedStringMappingEntityBaseSingle>(MappedReservedStringProperty); }
			set { this.SetValue(MappedReservedStringProperty, value); }
		}

		public StoryboardFieldType FieldType
		{
			get 
			{
				return GetValue<StoryboardFieldType>(FieldTypeProperty);
			}
			set
			{
				GetValue<StoryboardFieldType>(FieldTypeProperty);
				// The description is read before the type changes, while it still comes from the
				// old mapping.
				var oldDesc = this.MappedItemDescription;
				// Ownership is carried across only when the item is owned and String is the old or
				// new type; for example, String to Float32 releases the reserved string, then
				// marks the variable owned and gives it the old description.
				bool shouldRetainOwnsMapping = this.OwnsMappedItem && (this.FieldType == StoryboardFieldType.String || value == StoryboardFieldType.String);
				if (shouldRetainOwnsMapping)
				{
					// if we are consuming it then the base properties *should* clear Looking at you, MappedReservedStringProperty.
					// but it doesn't and that means you will end up with an empty mapped string / mapped variable
					this.OwnsMappedItem = false;
				}
				this.SetValue(FieldTypeProperty, value);
				if (shouldRetainOwnsMapping)
				{
					// FieldType now holds the new value, so ownership and description go to the
					// mapping it now selects.
					this.OwnsMappedItem = true;
					this.MappedItemDescription = oldDesc;
				}
			}
		}

		/// <summary>
		/// Returns the Storyboard engine-consumable format string qualifier
		/// </summary>
		public string FieldTypeQualifier
		{
			get
			{
				// Float32 and String have their own letters; every other type value yields "i".
				switch (this.FieldType)
				{
					case StoryboardFieldType.Float32:	return "d";
					case StoryboardFieldType.String:	return "s";
					default:							return "i";
				}
			}
		}

		/// <summary>
		/// Returns the type code taken from the last three characters of the type's description
		/// </summary>
		public string FieldTypeString
		{
			get
			{
				string info = this.FieldType.GetDescription();
				return info.Substring(info.Length - 3);
			}
			set
			{
				// Every enum value is checked and each match assigns FieldType, so if several
				// types share a code the last in Enum.GetValues order wins, and a code matching
				// none leaves the type unchanged; each assignment runs the FieldType setter's
				// ownership transfer.
				foreach (StoryboardFieldType type in Enum.GetValues(typeof (StoryboardFieldType)))
				{
					string info = type.GetDescription();
					if (value == info.Substring(info.Length - 3))
					{
						this.FieldType = type;
					}
				}
			}
		}

		public string StoryboardName
		{
			get { return this.GetValue<string>(StoryboardNameProperty); }
			set
			{
				this.SetValue(StoryboardNameProperty, value);
				// Both mappings get the same default name, so "speed" gives "Storyboard.speed"
				// whichever mapping FieldType selects.
				this.MappedVariable.DefaultVariableName = this.MappedReservedString.DefaultReservedStringName = "Storyboard." + this.StoryboardName;
			}
		}
		#endregion

		public StoryboardField()
		{
			// Both mappings must exist before StoryboardName is set, because its setter writes to
			// both.
			MappedVariable = new VariableMappingEntityBaseSingle();
			MappedReservedString = new ReservedStringMappingEntityBaseSingle();

			MappedVariable.DefaultGroupName = MappedReservedString.DefaultGroupName = "Storyboard";
			StoryboardName = "NewStoryboardField";
			// Applied to the variable mapping only; the reserved-string mapping keeps its own
			// default.
			MappedVariable.DefaultInitiallyInvalid = false;

		}

		/// <summary>
		/// Both mapping entities are deleted, not just the one the current type selects.
		/// </summary>
		protected override void OnDelete()
		{
			base.OnDelete();
			((IEntity)this.MappedVariable).Delete();
			((IEntity)this.MappedReservedString).Delete();
		}

		public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
		{
			base.DeserializationComplete(entityDataSerializer, element);

			// Recomputes both default names from the loaded StoryboardName, as its setter does.
			this.MappedVariable.DefaultVariableName = this.MappedReservedString.DefaultReservedStringName = "Storyboard." + this.StoryboardName;
		}
	}
}
