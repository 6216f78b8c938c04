namespace IxtaTix.ObjectModel.Programming;

using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Framework;
using Framework.Utility;
using ObjectModel.Programming.ActivityProgramming;

/// <summary>
///     Implements a <see cref="StateMachine">State Machine</see> that can track state transitions
///     and take action upon entering a state.
/// </summary>
public class StateMachine : EntityBase, IProgrammingItem, IHasGroup, IHasDiagram
{
	#region Public Objects
		#region · Entity Class · ·
		/// <summary>
		///     Static reference for <see cref="EntityClass" /> information for <see cref="StateMachine" />.
		/// </summary>
		public static readonly EntityClass StateMachineClass = new EntityClass("StateMachine")
		{
			LegacyName = "State Machine"
		};

		#endregion
		#region · Entity Properties · ·
		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>Name</c>.
		/// </summary>
		public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			Label = "Name"
		};

		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>StateMachineDescription</c>.
		/// </summary>
		public static readonly EntityProperty StateMachineDescriptionProperty =
			new EntityProperty(101, "StateMachineDescription", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>InitialState</c>.
		/// </summary>
		public static readonly EntityPointerProperty InitialStateProperty = new EntityPointerProperty(102, "InitialState")
		{
			Label = "Initial State"
		};

		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>States</c>.
		/// </summary>
		public static readonly EntityProperty StatesProperty = new EntityProperty(103, "States");

		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>GroupName</c>.
		/// </summary>
		public static readonly EntityProperty GroupNameProperty = new EntityProperty(104, "GroupName", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			Label = "Group Name"
		};

		/// <summary>
		///     Static reference for the <see cref="EntityProperty">Notes</see> property.
		/// </summary>
		public static readonly EntityProperty NotesProperty = new EntityProperty(105, "Notes", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		#endregion
		#region · Instance Members · ·
		/// <summary>
		/// Undo history for the diagram editor, with a capacity of 99.
		/// </summary>
		private UndoStack undoManager = new UndoStack(99);

		/// <summary>
		///     Creates a new instance of <see cref="StateMachine">StateMachine</see>.
		/// </summary>
		public StateMachine()
		{
			Name = "New State Machine";
			States = new EntityCollection<State>();
			Notes = new EntityCollection<NoteActivity>();
		}

		/// <summary>
		///     Creates and adds an Initial state, new or existing to a stateMachine and marks it as the initial state
		/// </summary>
		public void CreateInitialState()
		{
			// The new state is added before being marked initial, since the InitialState getter
			// returns empty for guids not found in States.
			var initialState = new State
			{
				StateName = "Initial State"
			};

			States.Add(initialState);
			InitialState = initialState.GuidAsString;
		}

		/// <summary>
		///     Handles custom delete behavior, can be used to override clean-up functionality
		///     when a persistable entity is deleted by the <see cref="ConfigurationService" />.
		/// </summary>
		protected override void OnDelete()
		{
			base.OnDelete();

			// The diagram layout is stored as a binary file keyed by this machine's guid and is
			// removed with it.
			BinaryData
				diagramFile = BinaryFileManager.Current.GetBinaryFile(GuidAsString);

			if (diagramFile != null)
			{
				BinaryFileManager.Current.DeleteBinaryFile(diagramFile);
			}

			// States are cleared after the base delete and the diagram file removal.
			States.Clear();
		}

		/// <summary>
		///     Prepares for export of a State Machine
		/// </summary>
		/// <param name="package">The <see cref="ExportPackage" />.</param>
		/// <param name="validationitems">The <see cref="ValidationItemCollection" />.</param>
		public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
		{
			// A null validation list skips the whole export preparation, including the external
			// keys.
			if (validationitems == null)
			{
				return;
			}

			foreach (State _state in States)
			{
				foreach (StateAction action in _state.StateActions)
				{
					// The readable description is stored as the external key so ReprocessImport
					// can match the action by names in the target configuration.
					action.ExternalKey = StateAction.CreateActionDescription(true, action.ActionApplication, action.ActionName, action.ActionData, action);

					// The action data may be an event or variable guid; either one is reported as
					// an informational dependency so it can be exported too.
					ConfigurationEventBase ev = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.FirstOrDefault(x => x.GuidAsString == action.ActionData);
					if (ev != null)
					{
						validationitems.Add(new ValidationError($"A State Machine Action is dependent on the event {ev.Name}", "Export", ErrorLevel.Info, ev));
					}

					Variable var = Variable.FindVariable(action.ActionData);
					if (var != null)
					{
						validationitems.Add(new ValidationError($"A State Machine Action is dependent on the variable {var.Name}", "Export", ErrorLevel.Info, var));
					}
				}

				_state.PrepareForExport(package, validationitems);
			}
		}

		/// <summary>
		///     ImportItem method. Used to define what behaviors to follow once the entity has been imported into the configuration.
		/// </summary>
		/// <param name="package">The <see cref="ExportPackage"></see> that contains the <paramref name="exportItem"></paramref>.</param>
		/// <param name="exportItem">The <see cref="ExportImportItem"></see> corresponding to the object being imported.</param>
		/// <param name="reprocessItems">
		///     Collection of <see cref="EntityBase">EntityBase</see> objects that need reprocessing after
		///     import if they have a dependency on other items.
		/// </param>
		/// <param name="nameShifts">A collection of the item that have been renamed during the import process.</param>
		public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
		{
			// A null reprocess list skips the whole import, and the machine is not added.
			if (reprocessItems == null)
			{
				return;
			}

			base.ImportItem(package, exportItem, reprocessItems, nameShifts);
			foreach (State state in States)
			{
				// Every action is queued for reprocessing so its external key is resolved once all
				// imported items exist.
				foreach (StateAction action in state.StateActions)
				{
					reprocessItems.Add(action);
				}

				state.ImportItem(package, exportItem, reprocessItems, nameShifts);
			}

			// The name is made unique before the machine is added, so an import never adds a
			// second machine under an existing name.
			Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines.CreateUniqueName(Name);
			ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines.Add(this);
		}
	#endregion
	#endregion
	/// <summary>
	///     Returns the list of displayable nodes for the diagram. This must be implemented for the type to participate in the
	///     diagramming
	///     framework.
	/// </summary>
	public IList DiagramNodeEntities
	{
		get
		{
			// States and notes are merged into one list for the diagram, states first.
			var array = new ArrayList();
			array.AddRange(States);
			array.AddRange(Notes);
			return array;
		}
	}

	#region · Data Properties ·

	/// <summary>
	///     Gets the <see cref="Type">Type</see> of Object Model Item.
	/// </summary>
	public string TypeDescription
	{
		get { return GetType().Name; }
	}

	/// <summary>
	///     Gets the <see cref="UndoStack">undostack</see>. associated with this current instance of the IHasDiagram object.
	/// </summary>
	public UndoStack UndoManager
	{
		get { return undoManager; }
	}

	/// <summary>
	///     Gets or sets the diagram view associated with this current instance of the IHasDiagram object.
	/// </summary>
	public object Diagram { get; set; }

	/// <summary>
	///     Gets the diagram image to display for this object in the UI.
	/// </summary>
	public Image Image
	{
		get { return Properties.Resources.StateMachine; }
	}

	/// <summary>
	///     Gets or sets the <see cref="EntityCollection{T}">EntityCollection</see> of <see cref="State">states</see> that
	///     belong to the <see cref="StateMachine">StateMachine</see>
	/// </summary>
	public EntityCollection<State> States
	{
		get { return GetValue<EntityCollection<State>>(StatesProperty); }
		set { SetValue(StatesProperty, value); }
	}

	/// <summary>
	///     Gets or sets the <see cref="EntityCollection{T}">EntityCollection of NoteActivities</see> for the
	///     <see cref="StateMachine">StateMachine</see>.
	/// </summary>
	public EntityCollection<NoteActivity> Notes
	{
		get { return GetValue<EntityCollection<NoteActivity>>(NotesProperty); }
		set { SetValue(NotesProperty, value); }
	}

	/// <summary>
	///     Gets or sets the name of the owning <see cref="StateMachine">StateMachine</see>.
	/// </summary>
	[ConfigurationDisplay("State Machine", "Name"), LocalizableDisplayName("State Machine.Name"),
	 LocalizableDescription("State Machine.Name.Description"),
	 LocalizableCategory("State Machine.Category.StateMachineName")]
	public string Name
	{
		get { return GetValue<string>(NameProperty); }
		set { SetValue(NameProperty, value); }
	}

	/// <summary>
	///     Gets or sets the <see cref="State">State</see> that this <see cref="StateMachine">StateMachine</see> starts in after
	///     deployment.
	/// </summary>
	[ConfigurationDisplay("State Machine", "Initial State"), LocalizableDisplayName("State Machine.Initial State")]
	public string InitialState
	{
		get
		{
			// Returns an empty string when the stored guid no longer matches any state, e.g. after
			// the initial state is deleted.
			string guid = GetValue<string>(InitialStateProperty);
			if (guid != null)
			{
				foreach (State state in States)
				{
					if (guid == state.GuidAsString)
					{
						return guid;
					}
				}
			}

			return string.Empty;
		}

		set { SetValue(InitialStateProperty, value); }
	}


	/// <summary>
	///     Gets or sets the Name of the Sub Group that this State Machine is associated with.  Sub-Groups are collections
	///     of projects built around a single controller or feature.
	/// </summary>
	[ConfigurationDisplay("State Machine", "Group Name"), LocalizableDisplayName("State Machine.Group Name"),
	 LocalizableDescription("State Machine.Group Name.Description"),
	 LocalizableCategory("State Machine.Category.GroupName")]
	public string GroupName
	{
		get
		{
			string group = GetValue<string>(GroupNameProperty);
			// An empty or null group reads back as "(Not Grouped)", which is then copied to owned
			// events below.
			return string.IsNullOrEmpty(group) ? "(Not Grouped)" : group;
		}

		set
		{
			SetValue(GroupNameProperty, value);

			// Events owned by this machine's transitions follow its group, but only while the
			// machine sits directly in a ProgrammingConfiguration.
			if (Parent is ProgrammingConfiguration)
			{
				foreach (State state in States)
				{
					foreach (StateTransition transition in state.StateTransitions)
					{
						// Events shared with other items are left alone; only events the
						// transition owns are regrouped.
						if (transition.OwnsEvent)
						{
							if (((ProgrammingConfiguration)Parent).Events.FindByKey(transition.MappedEvent) is ConfigurationEventBase item)
							{
								item.GroupName = GroupName;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	///     Gets or sets the description of this <see cref="StateMachine">StateMachine</see>.
	/// </summary>
	public string StateMachineDescription
	{
		get { return GetValue<string>(StateMachineDescriptionProperty); }
		set { SetValue(StateMachineDescriptionProperty, value); }
	}
	#endregion


}
