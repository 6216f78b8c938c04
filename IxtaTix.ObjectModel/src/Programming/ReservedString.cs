/*
 * Models a named, grouped string variable whose per-language values are held in a
 * StringInstanceSet and sized to StringLength. The Name setter derives NameIdentifier and the
 * default event name, and rewrites references to the old identifier in every script. CreateStrings
 * builds or repairs one placeholder value per configured language. The StringLength setter, the
 * constructor, loading, and each serialization pass all call it, so lengths and language counts
 * are brought back in line before data is used. An Owner GUID ties the string to the entity that
 * created it, and VerifyOwners clears owners that no longer exist.
 */
namespace IxtaTix.ObjectModel.Programming
{
	using ICSharpCode.SharpZipLib.Zip;
	using IxtaTix.ObjectModel.CultureInformation;
	using IxtaTix.ObjectModel.Framework;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.Drawing;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Xml.Linq;


	public class ReservedString : EventMappingEntityBase, IProgrammingItem
	{
		public static readonly EntityClass ReservedStringClass = new EntityClass("ReservedString");

		public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name") { Label = "Name", SerializationType = SerializerFormats.ConfigToolFormat };
		
		public static readonly EntityProperty GroupNameProperty = new EntityProperty(101, "GroupName") { Label = "Group Name", SerializationType = SerializerFormats.ConfigToolFormat };
		
		public static readonly EntityProperty StringLengthProperty = new EntityProperty(104, "StringLength") { Label = "String Length" };
		
		public static readonly EntityProperty DescriptionProperty = new EntityProperty(105, "Description", SerializerFormats.ConfigToolFormat);
		
		/// <summary>
		/// The per-language values are stored under the name StringInstance and are written only in
		/// the two device formats.
		/// </summary>
		public static readonly EntityProperty SystemStringProperty = new EntityProperty(106, "StringInstance", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
		
		public static readonly EntityProperty DefaultValueProperty = new EntityProperty(107, "DefaultValue");
		
		/// <summary>
		/// The derived identifier is kept in the config tool and large device formats, so the
		/// config tool keeps the identifier that was computed when the name was set.
		/// </summary>
		public static readonly EntityProperty NameIdentifierProperty = new EntityProperty(108, "NameIdentifier", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { Label = "Name" };

		public static readonly EntityProperty OwnerProperty = new EntityProperty(109, "Owner", SerializerFormats.ConfigToolFormat);

		public static readonly EntityProperty IncludeInAPIProperty = new EntityProperty(110, "IncludeInAPI", SerializerFormats.ConfigToolFormat);

		public static readonly EntityProperty APIGroupNameProperty = new EntityProperty(111, "APIGroupName", SerializerFormats.ConfigToolFormat);
		
		public static readonly EntityProperty PersistenceEnumProperty = new EntityProperty(112, "PersistenceEnum", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		/// <summary>
		/// GetMaxReservedStringLength returns this when the platform format has the
		/// SmallDeviceFormat flag.
		/// </summary>
		public static int MaxLengthLCPReservedString = 100;

		/// <summary>
		/// GetMaxReservedStringLength returns this for platforms without the SmallDeviceFormat
		/// flag. Both limits are mutable statics, so a change applies to every instance.
		/// </summary>
		public static int MaxLengthMCPReservedString = 2048;

		public string APIGroupName {
			get {
				return GetValue<string>(APIGroupNameProperty);
			}
			set {
				SetValue(APIGroupNameProperty, value, false);
			}
		}

		public bool IncludeInAPI {
			get {
				return GetValue<bool>(IncludeInAPIProperty);
			}
			set {
				SetValue(IncludeInAPIProperty, value, false);
			}
		}


		/// <summary>
		/// This holds the backing value for StaticSimulationValue. Null means the value has not
		/// been set yet.
		/// </summary>
		private string simulationValue;

		/// <summary>
		/// The getter fills in NameIdentifier + "_value" the first time the backing value is null.
		/// Setting null stores an empty string instead, so that default is not produced again
		/// afterwards.
		/// </summary>
		public object StaticSimulationValue {
			get {
				if (this.simulationValue == null)
				{
					this.simulationValue = NameIdentifier + "_value";

				}
				return this.simulationValue;
			}
			set {
				this.simulationValue = value != null ? value.ToString() : string.Empty;
			}
		}


		public string TypeDescription {
			get {
				return "String";
			}
		}

		public string SimulationValueDescription {
			get
			{
				return "String Value";
			}
		}

		public string SimulationDataType { get { return "String"; } }
		
		/// <summary>
		/// Renaming also changes the identifier and the event name, and rewrites script references.
		/// For example, if the old identifier is A and the new one is B, each script is asked to
		/// replace StringIDs.A with StringIDs.B.
		/// </summary>
		public override string Name {
			get { return GetValue<string>(NameProperty); }

			set {
				// The old name and identifier are read before SetValue, because the identifier is
				// overwritten two lines later. A null old name gives empty strings, so the first
				// naming of a new object skips the script rewrite.
				string previousName = Name ?? string.Empty;
				string idName = Name != null ? NameIdentifier : string.Empty;

				SetValue(NameProperty, value, false);

				NameIdentifier = Script.CreateIdentifier(Name);

				if (!string.IsNullOrEmpty(previousName))
				{
					foreach (var script in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts)
					{
						script.ReplaceIdentifier("StringIDs." + idName, "StringIDs." + NameIdentifier);
					}
				}

				DefaultEventName = NameIdentifier + "_Changed";
			}
		}

		public string NameIdentifier {
			get { return GetValue<string>(NameIdentifierProperty); }
			set {
				SetValue(NameIdentifierProperty, value, false);
			}
		}

		/// <summary>
		/// An empty or null stored group reads as "(Not Grouped)". The stored value itself stays
		/// empty.
		/// </summary>
		public string GroupName {
			get {
				string grp = GetValue<string>(GroupNameProperty);
				if(string.IsNullOrEmpty(grp))
				{
					return "(Not Grouped)";
				}
				return grp;
			}

			set {
				// The group is copied into DefaultGroupName as well as this entity's own property.
				DefaultGroupName = value;
				SetValue(GroupNameProperty, value, false);
			}
		}

		public string DefaultValue {
			get { return GetValue<string>(DefaultValueProperty); }
			set {
				SetValue(DefaultValueProperty, value, false);
			}
		}

		public int StringLength {
			get {

				// Platforms with the SmallDeviceFormat flag cap the reported length at 128, while
				// the stored value keeps what was set, e.g. a stored 200 reads as 128.
				if (ConfigurationService.CurrentConfiguration.HardwareDefinition != null && ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.SmallDeviceFormat))
				{
					return Math.Min(128, GetValue<int>(StringLengthProperty));
				}

				return GetValue<int>(StringLengthProperty);
			}
			// Every length change rebuilds the per-language values to the new length through
			// CreateStrings.
			set {
				SetValue(StringLengthProperty, value, false);
				CreateStrings();
			}
		}

		public Image Image {
			get {
				return Properties.Resources.font;
			}
		}

		public StringInstanceSet StringInstance {
			get { return GetValue<StringInstanceSet>(SystemStringProperty); }
			set {
				SetValue(SystemStringProperty, value, false);
			}
		}

		public string Description {
			get {
				return GetValue<string>(DescriptionProperty); }
			set {
				SetValue(DescriptionProperty, value, false);
			}
		}

		public string Owner {
			get { return GetValue<string>(OwnerProperty); }
			set {
				SetValue(OwnerProperty, value, false);
			}
		}

		/// <summary>
		/// Renaming is offered only while no entity owns this string. Clearing Owner, as
		/// VerifyOwners does, enables it again.
		/// </summary>
		public bool NameChangeEnabled { get { return string.IsNullOrEmpty(Owner); } }

		public VariablePersistance PersistenceEnum
		{
			get { return GetValue<VariablePersistance>(PersistenceEnumProperty); }
			set
			{
				SetValue(PersistenceEnumProperty, value, false);
			}
		}

		public ReservedString()
		{
			// Because this goes through the StringLength setter, CreateStrings runs during
			// construction and builds values for the languages configured at that moment.
			StringLength = 36;
			DefaultValue = string.Empty;
		}

		/// <summary>
		/// Each placeholder is the culture name's hash code followed by GuidAsString, padded with X
		/// and cut to exactly StringLength. For example, a 6-character seed with length 10 becomes
		/// the seed plus XXXX, and a 40-character seed keeps only its first 10 characters.
		/// </summary>
		public void CreateStrings()
		{
			if (StringInstance == null)
			{
				StringInstance = new StringInstanceSet();
				// The loop below indexes the set by language position, so VerifyLanguages must
				// leave an entry for each configured language.
				ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(StringInstance);

				for (int ii = 0; ii < ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages.Count; ii++)
				{
					string culture = ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages[ii].Name;
					string initialval = culture.GetHashCode().ToString() + GuidAsString;
					StringInstance[ii].Value = initialval.PadRight(StringLength, 'X').Substring(0, StringLength);
				}

			}
			else
			{
				for (int ii = 0; ii < ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages.Count; ii++)
				{
					// Languages past the end of the set are appended as empty instances, matched
					// to the configuration by position.
					if (ii > StringInstance.StringInstances.Count - 1)
					{
						StringInstance.AddEmptyInstance(ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages[ii].Name);
					}

					// A value whose length already equals StringLength is kept. Any other value is
					// replaced by a fresh placeholder rather than padded.
					if (StringInstance[ii].Value.Length != StringLength)
					{
						string culture = ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages[ii].Name;
						string initialval = culture.GetHashCode().ToString() + GuidAsString;
						StringInstance[ii].Value = initialval.PadRight(StringLength, 'X').Substring(0, StringLength);
					}
				}
			}
		}

		/// <summary>
		/// An owner is cleared when it matches the GuidAsString of no entity from GatherEntities. A
		/// null sequence is ignored.
		/// </summary>
		public static void VerifyOwners(IEnumerable<ReservedString> resStrings)
		{
			if (resStrings == null)
				return;

			var guids = from x in ConfigurationService.CurrentConfiguration.GatherEntities() select x.GuidAsString;

			foreach (var rs in resStrings)
			{
				if (!string.IsNullOrEmpty(rs.Owner) && !guids.Contains(rs.Owner))
					rs.Owner = string.Empty;
			}
		}

		public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
		{
			base.DeserializationComplete(entityDataSerializer, element);

			//hack to remove invalid default value xml property
			if(DefaultValue ==  null)
				DefaultValue = string.Empty;

			// After loading, the values are resized to the current languages and length.
			CreateStrings();
		}

		public override void SerializationStarted(EntityDataSerializer serializer)
		{
			base.SerializationStarted(serializer);

			// The config tool format does not carry the per-language values, so only device
			// formats need them resized first.
			if (serializer.Format != SerializerFormats.ConfigToolFormat)
			{
				CreateStrings();
			}
		}

		public int GetMaxReservedStringLength()
		{
			if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.SmallDeviceFormat))
			{
				return ReservedString.MaxLengthLCPReservedString;
			}
			else
			{
				return ReservedString.MaxLengthMCPReservedString;
			}
		}


		/// <summary>
		/// The imported string is added only when CreateUniqueName returns its name unchanged.
		/// Otherwise it is not put into the collection.
		/// </summary>
		public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
		{
			base.ImportItem(package, exportItem, reprocessItems, nameShifts);
			if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.CreateUniqueName(Name) == Name)
			{
				ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Add(this);
			}

		}

		public override void PrepareForSerialization(EntityDataSerializer entityDataSerializer, System.Threading.CancellationTokenSource cancellationTokenSource)
		{
			base.PrepareForSerialization(entityDataSerializer, cancellationTokenSource);
			CreateStrings();
		}
	}
}
