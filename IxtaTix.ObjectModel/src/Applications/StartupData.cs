/*
 * Holds the startup application's stored data: a list of StartupVariable entries, each pairing a
 * programming variable's object id with its name. The list is rebuilt whenever serialization
 * starts. It is cleared, then filled by looking up each of the startup hardware application's
 * variables by name in the current programming configuration. What gets written therefore follows
 * the hardware definition at that moment, not earlier edits to the list.
 */
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
	/// <summary>
	/// The Class used to store the StartupData settings
	/// </summary>
	public class StartupData : ApplicationDataBase
	{
		public EntityCollection<StartupVariable> Variables
		{
			get { return GetValue<EntityCollection<StartupVariable>>(VariablesProperty); }
			set { SetValue(VariablesProperty, value, false); }
		}

		public static readonly EntityClass StartupDataClass = new EntityClass("StartupData");
		/// <summary>
		/// Property id 100 belongs to StartupData; StartupVariable also uses id 100, but for its
		/// own class.
		/// </summary>
		public static readonly EntityProperty VariablesProperty = new EntityProperty(100, "Variables", SerializerFormats.LargeDeviceFormat);

		public StartupData()
		{
			// Creating the collection here means SerializationStarted can call Clear without a
			// null check.
			Variables = new EntityCollection<StartupVariable>();
		}

		public override void SerializationStarted(EntityDataSerializer serializer)
		{
			base.SerializationStarted(serializer);
			// Clearing first keeps repeated serializations from adding the same variables again.
			Variables.Clear();
			var startup = ConfigurationService.CurrentConfiguration.HardwareDefinition.Applications.FirstOrDefault(x => x.ApplicationType == ApplicationTypes.Startup);
			foreach (var v in startup.Variables)
			{
				// The match is made on HardwareVariable.VariableName, which for startup variables
				// equals the dictionary key.
				var pv = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FindByName(v.Value.VariableName) as Variable;
				Variables.Add(new StartupVariable() { VariableId = pv.ObjectId, VariableName = pv.Name });
			}
		}
	}

	/// <summary>
	/// Stores a startup variable and its associated programming variable name
	/// </summary>
	public class StartupVariable : EntityBase
	{
		public static readonly EntityClass StartupVariableClass = new EntityClass("StartupVariable");
		public static readonly EntityProperty VariableIdProperty = new EntityProperty(100, "VariableId");
		public static readonly EntityProperty VariableNameProperty = new EntityProperty(101, "VariableName");

		public int VariableId
		{
			get { return GetValue<int>(VariableIdProperty); }
			set { SetValue(VariableIdProperty, value, false); }
		}

		public string VariableName
		{
			get { return GetValue<string>(VariableNameProperty); }
			set { SetValue(VariableNameProperty, value, false); }
		}
	}
}
