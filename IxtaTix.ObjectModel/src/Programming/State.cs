namespace IxtaTix.ObjectModel.Programming;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Framework;
using Framework.Utility;

/// <summary>
///     Class describing a State in a <see cref="StateMachine" />.
/// </summary>
public class State : EntityBase, IHasName, IDiagramShapeEntity
{

	#region Public Objects

	#region · Entity Class ·

	/// <summary>
	///     Static reference for <see cref="EntityClass" /> information for <see cref="State" />.
	/// </summary>
	public static readonly EntityClass StateClass = new EntityClass("State")
	{
		LegacyName = "State"
	};

	#endregion

	#region · Entity Properties ·

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>StateName</c>.
	/// </summary>
	public static readonly EntityProperty StateNameProperty = new EntityProperty(100, "StateName",
		SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>StateDescription</c>.
	/// </summary>
	public static readonly EntityProperty StateDescriptionProperty = new EntityProperty(101, "StateDescription",
		SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>StateActions</c>.
	/// </summary>
	public static readonly EntityProperty StateActionsProperty = new EntityProperty(102, "StateActions",
		SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>StateActionsPacked</c>.
	/// </summary>
	public static readonly EntityProperty StateActionsPackedProperty = new EntityProperty(103, "StateActionsPacked",
		SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>StateTransitions</c>.
	/// </summary>
	public static readonly EntityProperty StateTransitionsProperty = new EntityProperty(104, "StateTransitions");

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>Location</c>.
	/// </summary>
	public static readonly EntityProperty LocationProperty = new EntityProperty(105, "Location",
		SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

	#endregion

	#region · Instance Members ·

	/// <summary>
	///     Creates a new instance of <see cref="State" />.
	/// </summary>
	public State()
	{
		// Collections are created up front so callers and OnDelete can enumerate them without null
		// checks.
		StateActions = new EntityCollection<StateAction>();
		StateTransitions = new EntityCollection<StateTransition>();
		// Default diagram position for a newly created state.
		Location = new PointF(15f, 5f);
	}

	/// <summary>
	///     Handles custom delete behavior, can be used to override clean-up functionality
	///     when a persistable entity is deleted by the <see cref="ConfigurationService" />.
	/// </summary>
	protected override void OnDelete()
	{
		// The base clean-up runs first, then this state's own outgoing transitions are dropped
		// before incoming ones are searched for.
		base.OnDelete();
		StateTransitions.Clear();

		// Assumes the parent is always a StateMachine; a state with no parent or another parent
		// type throws here.
		foreach (State state in ((StateMachine)Parent).States)
		{
			// Iterates over a copy because matching transitions are removed from the collection
			// while it is walked.
			foreach (StateTransition transition in state.StateTransitions.ToArray())
			{
				// Transitions in every state that point at this state are removed, so no
				// transition is left aimed at a deleted state, including self-transitions already
				// cleared above.
				if (transition.ToStateGuid == GuidAsString)
				{
					state.StateTransitions.Remove(transition);
				}
			}
		}
	}
	#endregion

	public string ComponentType
	{
		get { return "State"; }
	}

	#region · Data Properties ·

	/// <summary>
	///     Gets the name of the <see cref="State" />.
	/// </summary>
	public string Name
	{
		get { return StateName; }
		set { StateName = value; }
	}

	/// <summary>
	///     Gets or sets the <see cref="PointF">Location</see> of the <see cref="State" />.
	/// </summary>
	public PointF Location
	{
		get { return GetValue<PointF>(LocationProperty); }
		set { SetValue(LocationProperty, value); }
	}

	/// <summary>
	///     Gets or sets the name of this <see cref="State">State</see>.
	/// </summary>
	public string StateName
	{
		get { return GetValue<string>(StateNameProperty); }
		set { SetValue(StateNameProperty, value); }
	}

	/// <summary>
	///     Gets or sets the description of this <see cref="State">State</see>.
	/// </summary>
	public string StateDescription
	{
		get { return GetValue<string>(StateDescriptionProperty); }
		set { SetValue(StateDescriptionProperty, value); }
	}

	/// <summary>
	///     Gets or sets the <see cref="EntityCollection{T}">EntityCollection</see> of <see cref="StateAction">StateActions</see> that
	///     are used for this <see cref="State">State</see>.
	/// </summary>
	public EntityCollection<StateAction> StateActions
	{
		get { return GetValue<EntityCollection<StateAction>>(StateActionsProperty); }
		set { SetValue(StateActionsProperty, value); }
	}

	/// <summary>
	///     Gets or sets the packed data of the <see cref="StateAction" />s that are
	///     used for the <see cref="State">State</see>.
	/// </summary>
	public byte[] StateActionsPacked
	{
		get { return GetValue<byte[]>(StateActionsPackedProperty); }
		set { SetValue(StateActionsPackedProperty, value); }
	}

	/// <summary>
	///     Gets or sets the <see cref="EntityCollection{T}">EntityCollection</see> of <see cref="StateTransition" />s defined for
	///     the current <see cref="State">State</see>.
	/// </summary>
	public EntityCollection<StateTransition> StateTransitions
	{
		get { return GetValue<EntityCollection<StateTransition>>(StateTransitionsProperty); }
		set { SetValue(StateTransitionsProperty, value); }
	}

	#endregion

	#region · Overrides ·

	/// <summary>
	///     Provides a string representation of the current instance of <see cref="State">State</see>.
	/// </summary>
	/// <returns>A string representing the state name.</returns>
	public override string ToString()
	{
		// Falls back to the base representation while the state has no name.
		if (StateName != null)
		{
			return StateName;
		}

		return base.ToString();
	}

	/// <summary>
	///     Event that gets called during the serialization start process.
	/// </summary>
	/// <param name="serializer">The <see cref="EntityDataSerializer">EntityDataSerializer</see>.</param>
	public override void SerializationStarted(EntityDataSerializer serializer)
	{
		Arg.ValidateNotNull(nameof(serializer), serializer);

		base.SerializationStarted(serializer);
	}

	#endregion

	#endregion

	/// <summary>
	/// Appends the packed form of one action to byteData: application object id, action object id,
	/// then the data section, each integer as 4 bytes in machine byte order. Nothing is written if
	/// the application guid is not found, and only the id is written if the action guid is not
	/// found.
	/// </summary>
	internal static void PackActionData(EntityDataSerializer serializer, List<byte> byteData, string application, string name, string data, ApplicationDataBase baseEntity, EntityDataSerializer childSerializer)
	{
		// Every application and action with a matching guid is written, so duplicate guids would
		// append duplicate records.
		foreach (ApplicationInformation app in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications)
		{
			if (app.GuidAsString == application)
			{
				byteData.AddRange(BitConverter.GetBytes(app.ObjectId));
				foreach (ApplicationAction item in app.AppActions)
				{
					if (item.GuidAsString == name)
					{
						byteData.AddRange(BitConverter.GetBytes(item.ObjectId));
						if (item.DataType != null)
						{
							BuildObjectData(serializer, byteData, data, baseEntity, childSerializer);
						}
						else
						{
							ConfigListItem dataitem = item.CreateActionDataList().FindByKeyValue(data);
							// In child-entity format each data section is length-prefixed, so a
							// fixed length of 4 precedes the single int key that follows.
							if (serializer.Format == SerializerFormats.LargeDeviceFormat)
							{
								byteData.AddRange(BitConverter.GetBytes(4));
							}

							// A list entry without an embedded key, or a data value not in the
							// list, is packed as -1 rather than failing the whole pack.
							if (dataitem != null && dataitem.EmbeddedKeyValue != null)
							{
								byteData.AddRange(BitConverter.GetBytes((int)dataitem.EmbeddedKeyValue));
							}
							else
							{
								byteData.AddRange(BitConverter.GetBytes(-1));
								Console.WriteLine("Action data is undefined or does not have an embedded key value defined.");
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the data section for a typed action: in child-entity format the entity is serialized
	/// and prefixed with its byte length, otherwise only the object id resolved from the data guid
	/// is written.
	/// </summary>
	private static void BuildObjectData(EntityDataSerializer serializer, List<byte> byteData, string data, ApplicationDataBase entity, EntityDataSerializer childSerializer)
	{
		if (serializer.Format == SerializerFormats.LargeDeviceFormat)
		{
			using (MemoryStream stream = childSerializer.SerializeEntity(entity))
			{
				var childValue = stream.ToArray();
				// Example: a 12-byte child entity is written as the length 12 in 4 bytes followed
				// by the 12 bytes, 16 bytes in all.
				byteData.AddRange(BitConverter.GetBytes(childValue.Length));
				byteData.AddRange(childValue);
			}
		}
		else
		{
			byteData.AddRange(BitConverter.GetBytes(serializer.GetObjectIdFromGuid(data)));
		}
	}

	/// <summary>
	///     Event that gets called when the serialization complete process gets completed.
	/// </summary>
	/// <param name="entityDataSerializer">The <see cref="EntityDataSerializer">Entity Data Serializer</see>.</param>
	public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
	{
		base.SerializationCompleted(entityDataSerializer);
		// After a child-entity serialization the packed buffer is dropped so stale bytes are not
		// kept on the state between runs.
		if (entityDataSerializer.Format == SerializerFormats.LargeDeviceFormat ||
			entityDataSerializer.Format == SerializerFormats.SmallDeviceFormat)
		{
			StateActionsPacked = null;
		}
	}

	/// <summary>
	///     Gets the object used to populate the references listbox on the Toolbox.
	/// </summary>
	public IList AllTransitions
	{
		get { return StateTransitions; }
	}

	/// <summary>
	///     Removes the input reference from the collection.
	/// </summary>
	/// <param name="data">The reference item or reference result to remove from the collection.</param>
	public void RemoveTransition(object data)
	{
		StateTransitions.Remove(data as StateTransition);
	}
}
