namespace IxtaTix.ObjectModel.Programming;

using System.Collections.Generic;
using System.Drawing;
using Framework;
using Framework.Utility;

/// <summary>
///     An entity used to express the movement from one <see cref="State">State</see> to a new <see cref="State">state</see>
///     within a <see cref="StateMachine">StateMachine</see>.
/// </summary>
/// <remarks>
///     The <see cref="StateTransition">StateTransition</see> can be described by a user, and triggered by an event.
/// </remarks>
public class StateTransition : EventMappingEntityBase, IHasName, IDiagramTransitionEntity
{
	#region Public Objects
		#region · Entity Class ·
		/// <summary>
		///     Static reference for <see cref="EntityClass" /> information for <see cref="StateTransition" />.
		/// </summary>
		public static readonly EntityClass StateTransitionClass = new EntityClass("StateTransition")
		{
			LegacyName = "State Transition"
		};
		#endregion
		#region · Entity Properties ·
		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>ToState</c>.
		/// </summary>
		public static readonly EntityPointerProperty ToStateGuidProperty = new EntityPointerProperty(100, "ToStateGuid")
		{
			Label = "To State"
		};

		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>ControlPoint1</c>.
		/// </summary>
		public static readonly EntityProperty ControlPoint1Property = new EntityProperty(201, "ControlPoint1",
			SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>ControlPoint2</c>.
		/// </summary>
		public static readonly EntityProperty ControlPoint2Property = new EntityProperty(202, "ControlPoint2",
			SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>ControlPoint3</c>.
		/// </summary>
		public static readonly EntityProperty ControlPoint3Property = new EntityProperty(203, "ControlPoint3",
			SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>ControlPoint4</c>.
		/// </summary>
		public static readonly EntityProperty ControlPoint4Property = new EntityProperty(204, "ControlPoint4",
			SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>OriginAnchor</c>.
		/// </summary>
		public static readonly EntityProperty OriginAnchorProperty = new EntityProperty(205, "OriginAnchor",
			SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		/// <summary>
		///     Static reference for the <see cref="EntityProperty" /> <c>DestinationAnchor</c>.
		/// </summary>
		public static readonly EntityProperty DestinationAnchorProperty = new EntityProperty(206, "DestinationAnchor",
			SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
		#endregion
		#region · Instance Members · ·

		/// <summary>
		///     Creates a new instance of <see cref="StateTransition">StateTransition</see>.
		/// </summary>
		public StateTransition()
		{
			// A new transition starts without an owned event, so group changes and import do not
			// touch any event until one is assigned.
			SetValue(OwnsEventProperty, false);
			// Empty control points and anchors of -1 mark a transition whose spline and anchors
			// have not been set yet.
			ControlPoint1 = PointF.Empty;
			ControlPoint2 = PointF.Empty;
			ControlPoint3 = PointF.Empty;
			ControlPoint4 = PointF.Empty;
			OriginAnchor = -1;
			DestinationAnchor = -1;
		}

		/// <summary>
		///     ImportItem method. Used to define what behaviors to follow once the entity has been imported into the configuration.
		/// </summary>
		/// <param name="package">The <see cref="ExportPackage">export package</see> that contains the <paramref name="exportItem"></paramref>.</param>
		/// <param name="exportItem">The <see cref="ExportImportItem">export import item</see> corresponding to the object being imported.</param>
		/// <param name="reprocessItems">
		///     Collection of <see cref="EntityBase">EntityBase</see> objects that need reprocessing after
		///     import if they have a dependency on other items.
		/// </param>
		/// <param name="nameShifts">A collection of the item that have been renamed during the import process.</param>
		public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
		{
			// The package is required because owned events are looked up among its secondary
			// items.
			Arg.ValidateNotNull(nameof(package), package);
			base.ImportItem(package, exportItem, reprocessItems, nameShifts);
			// An owned event travels with the transition, so the matching event in the package is
			// imported with it; events not owned are left to their own import.
			if (OwnsEvent)
			{
				foreach (EntityBase mObj in package.SecondaryItems)
				{
					if (mObj is ConfigurationEventBase cEvent && cEvent.GuidAsString == MappedEvent)
					{
						// Passes no export item, since the event comes from the package's
						// secondary items rather than its own entry.
						cEvent.ImportItem(package, null, reprocessItems, nameShifts);
					}
				}
			}
		}

		/// <summary>
		///     Creates the default ConfigurationEvent to be associated with the transition.
		/// </summary>
		/// <returns>An instance of <see cref="ConfigurationEventBase" /></returns>
		protected override ConfigurationEventBase CreateDefaultEvent()
		{
			// Transitions get a transition-specific event type as their default event.
			return this.CreateDefaultEvent<ConfigurationEventTransition>();
		}

		#endregion
	#endregion
	#region · Data Properties · ·
	/// <summary>
	///     Returns the OriginAnchor index of the transition. This should not be called for a transition that does not have both
	///     a <see cref="State">origin state</see> and a <see cref="State">destination state</see> any
	///     <see cref="StateTransition">transition</see> that meets that requirement should be considered unmapped and
	///     draggable in the tool.
	/// </summary>
	public int OriginAnchor
	{
		get { return GetValue<int>(OriginAnchorProperty); }
		set { SetValue(OriginAnchorProperty, value); }
	}

	/// <summary>
	/// Returns the DestinationAnchor index of the transition.
	/// </summary>
	public int DestinationAnchor
	{
		get { return GetValue<int>(DestinationAnchorProperty); }
		set { SetValue(DestinationAnchorProperty, value); }
	}

	/// <summary>
	///     The Component Type, used to display icons in the tool.
	/// </summary>
	public string ComponentType
	{
		get { return "Transition"; }
	}

	/// <summary>
	///     Gets the name of the item.
	/// </summary>
	public override string Name
	{
		// The transition's name is its event description, so renaming a transition changes that
		// description.
		get { return EventDescription; }
		set { EventDescription = value; }
	}


	/// <summary>
	///     Gets or sets the first <see cref="PointF">ControlPoint</see> used for the spline display of this
	///     <see cref="StateTransition">StateTransition</see>.
	/// </summary>
	public PointF ControlPoint1
	{
		get { return GetValue<PointF>(ControlPoint1Property); }
		set { SetValue(ControlPoint1Property, value); }
	}

	/// <summary>
	///     Gets or sets the second <see cref="PointF">ControlPoint</see> used for the spline display of this
	///     <see cref="StateTransition">StateTransition</see>.
	/// </summary>
	public PointF ControlPoint2
	{
		get { return GetValue<PointF>(ControlPoint2Property); }
		set { SetValue(ControlPoint2Property, value); }
	}

	/// <summary>
	///     Gets or sets the third <see cref="PointF">ControlPoint</see> used for the spline display of this
	///     <see cref="StateTransition">StateTransition</see>.
	/// </summary>
	public PointF ControlPoint3
	{
		get { return GetValue<PointF>(ControlPoint3Property); }
		set { SetValue(ControlPoint3Property, value); }
	}

	/// <summary>
	///     Gets or sets the fourth <see cref="PointF">ControlPoint</see> used for the spline display of this
	///     <see cref="StateTransition">StateTransition</see>.
	/// </summary>
	public PointF ControlPoint4
	{
		get { return GetValue<PointF>(ControlPoint4Property); }
		set { SetValue(ControlPoint4Property, value); }
	}

	/// <summary>
	///     Gets the destination <see cref="State">State</see> for the
	///     <see cref="StateTransition">Transition</see>.
	/// </summary>
	[ConfigurationDisplay("Transition", "To State"), LocalizableDisplayName("Transition.ToState"),
	 LocalizableDescription("Transition.ToState.Description"),
	 LocalizableCategory("Transition.Category.StateTransitionSettings")]
	public string Destination
	{
		// A read-only alias of ToStateGuid exposed for display in the configuration grid.
		get { return ToStateGuid; }
	}

	/// <summary>
	///     Gets or sets the destination <see cref="State">State</see> for the
	///     <see cref="StateTransition">Transition</see>.
	/// </summary>
	public string ToStateGuid
	{
		get { return GetValue<string>(ToStateGuidProperty); }
		set { SetValue(ToStateGuidProperty, value); }
	}

	#endregion
}
