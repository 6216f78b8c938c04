namespace IxtaTix.ObjectModel.Programming;

using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using Framework.Utility;

/// <summary>
///     An entity that represents an action to be taken as a <see cref="StateMachine">StateMachine</see> has entered a state.
/// </summary>
public class StateAction : EntityBase, IComparer<StateAction>, IHasName, ISystemAction
{
	#region Public Objects

	#region · Static ·

	/// <summary>
	///     No Data Found text used when a list can't be created for one reason or another.
	/// </summary>
	public const string DataNotFoundText = "(Data Not Found)";

	#endregion

	#region · Entity Class ·

	/// <summary>
	///     Static reference for <see cref="EntityClass" /> information for <see cref="StateAction" />.
	/// </summary>
	public static readonly EntityClass StateActionClass = new EntityClass("StateAction")
	{
		LegacyName = "State Action"
	};

	#endregion

	#region · Entity Properties ·

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>Type</c>.
	/// </summary>
	public static readonly EntityProperty TypeProperty = new EntityProperty(100, "Type");

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>ActionApplication</c>.
	/// </summary>
	public static readonly EntityPointerProperty ActionApplicationProperty =
		new EntityPointerProperty(101, "ActionApplication")
		{
			ThrowsOnCacheMiss = false
		};

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>ActionData</c>.
	/// </summary>
	public static readonly EntityPointerProperty ActionDataProperty = new EntityPointerProperty(103, "ActionData")
	{
		ThrowsOnCacheMiss = false
	};

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>Order</c>.
	/// </summary>
	public static readonly EntityProperty OrderProperty = new EntityProperty(104, "Order",
		SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>ActionName</c>.
	/// </summary>
	public static readonly EntityPointerProperty ActionNameProperty = new EntityPointerProperty(102, "ActionName")
	{
		ThrowsOnCacheMiss = false
	};

	/// <summary>
	///     Static reference for the <see cref="EntityProperty" /> <c>ActionDataEntity</c>.
	/// </summary>
	public static readonly EntityPointerProperty ActionDataEntityProperty =
		new EntityPointerProperty(105, "ActionDataEntity")
		{
			ThrowsOnCacheMiss = false
		};
	#endregion

	#region · Instance Members ·

	/// <summary>
	///     Creates a new instance of <see cref="StateAction" />.
	/// </summary>
	public StateAction()
	{}

	/// <summary>
	///     Sets the Order values for the objects in the input list.
	/// </summary>
	/// <param name="list">The <see cref="IList">IList</see> of objects that require setting their order values.</param>
	public static void SetOrderValues(IList list)
	{
		// A null list is ignored; otherwise orders become 1-based positions in list order, e.g.
		// three actions get 1, 2 and 3.
		if (list == null)
		{
			return;
		}

		var order = 0;
		foreach (StateAction action in list)
		{
			order++;
			// Writes only when the value changes, so unchanged actions are not touched by
			// SetValue.
			if (action.Order != order)
			{
				action.Order = order;
			}
		}
	}

	/// <summary>
	///     Handles custom delete behavior, can be used to override clean-up functionality
	///     when a persistable entity is deleted by the <see cref="ConfigurationService" />.
	/// </summary>
	protected override void OnDelete()
	{
		// The data entity pointer is cleared before the base clean-up runs.
		ActionDataEntity = null;
		base.OnDelete();
	}


	/// <summary>
	///     Method to create a description of the action based on the application, name, and data of the action and the ISystemAction parent.
	/// </summary>
	/// <param name="includePrefix">
	///     True to create a full description with the application and name, false to create a description of only the
	///     action data or value.
	/// </param>
	/// <param name="actionAppliction">The action application guid as a string.</param>
	/// <param name="actionName">The action name guid as a string.</param>
	/// <param name="actionData">
	///     The <see cref="Type">type</see> of the action data or the guid as a string corresponding to an
	///     <see cref="ApplicationDataBase" /> item.
	/// </param>
	/// <param name="actionInstance">An instance of an object that implements <see cref="ISystemAction" />.</param>
	/// <returns>A string representing the action description.</returns>
	public static string CreateActionDescription(bool includePrefix, string actionAppliction, string actionName, string actionData, ISystemAction actionInstance)
	{
		// Looks up the application by guid and then the action inside it; when names repeat inside
		// one application the last match wins.
		ApplicationInformation applicationInformation = null;
		ApplicationAction actionInformation = null;

		foreach (ApplicationInformation item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications)
		{
			if (item.GuidAsString == actionAppliction)
			{
				applicationInformation = item;
				foreach (ApplicationAction act in applicationInformation.AppActions)
				{
					if (act.GuidAsString == actionName)
					{
						actionInformation = act;
					}
				}

				break;
			}
		}

		// An unknown application or action yields an empty description rather than the not-found
		// text.
		if (applicationInformation != null && actionInformation != null)
		{
			// With a prefix the text reads "Application->Action" followed by the data part;
			// without it only the data part is returned.
			string prefix = includePrefix ? applicationInformation.ApplicationName + "->" + actionInformation.ActionName : string.Empty;

			// Actions with a data type describe their data through the linked entity rather than
			// through the action data list.
			if (actionInformation.DataType != null)
			{
				if (actionInstance.ActionDataEntity != null)
				{
					return prefix + actionInstance.ActionDataEntity;
				}
				else
				{
					return prefix + DataNotFoundText;
				}
			}

			ConfigListItemCollection list = actionInformation.CreateActionDataList();
			if (list == null)
			{
				return prefix + DataNotFoundText;
			}

			ConfigListItem temp = list.FindByKeyValue(actionData);
			// With the prefix the value is wrapped in parentheses, giving "App->Action(Value)";
			// this shape is what ReprocessImport parses back.
			if (temp != null && includePrefix)
			{
				return prefix + "(" + temp.DisplayValue + ")";
			}
			else if (temp != null && !includePrefix)
			{
				return temp.DisplayValue;
			}

			return prefix + DataNotFoundText;
		}

		return string.Empty;
	}

	/// <summary>
	///     Implementation to handle cross-reference checking and updating.
	/// </summary>
	/// <param name="renamedItems">Collection of the old names and new names that have been renamed as part of the import.</param>
	public override void ReprocessImport(Dictionary<string, string> renamedItems)
	{
		// Null rename map means nothing to reprocess, and the base step is skipped too.
		if (renamedItems == null)
		{
			return;
		}

		base.ReprocessImport(renamedItems);
		// An empty external key means the action was already resolved, so there is nothing to
		// remap.
		if (string.IsNullOrEmpty(ExternalKey))
		{
			return;
		}

		// Below is the processing for the legacy version of this where e.g. control : 1 cannot be mapped
		// to control : 2 even if the names are the same.
		string application = ExternalKey.Substring(0, ExternalKey.IndexOf("->"));
		// Parses the "App->Action(Value)" description written at export; e.g. "Lamp->Set(On)"
		// gives application "Lamp", action "Set" and value "On". A key without "->" makes
		// Substring throw; a key without "(" is left unresolved.
		if (ExternalKey.IndexOf("(") < 0)
		{
			return;
		}

		string action = ExternalKey.Substring(application.Length + 2, ExternalKey.IndexOf("(") - application.Length - 2);
		string value = ExternalKey.Substring(ExternalKey.IndexOf("(")).TrimStart('(').TrimEnd(')');

		ApplicationInformation actionInfo = null;
		ApplicationAction actInfo = null;

		foreach (ApplicationInformation item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications)
		{
			if (item.ApplicationName == application)
			{
				actionInfo = item;
				foreach (ApplicationAction act in actionInfo.AppActions)
				{
					if (action == act.ActionName)
					{
						actInfo = act;
					}
				}

				break;
			}
		}

		if (actionInfo != null && actInfo != null)
		{
			ActionApplication = actionInfo.GuidAsString;
			ActionName = actInfo.GuidAsString;

			// Only the first rename whose old name occurs in the key is applied.
			foreach (KeyValuePair<string, string> pair in renamedItems)
			{
				if (ExternalKey.Contains(pair.Key))
				{
					ExternalKey = ExternalKey.Replace(pair.Key, pair.Value);
					value = ExternalKey.Substring(ExternalKey.IndexOf("(")).TrimStart('(').TrimEnd(')');
					break;
				}
			}

			ConfigListItemCollection actionValues = actInfo.CreateActionDataList();
			if (actionValues != null)
			{
				ConfigListItem valueData = actionValues.FindByDisplayValue(value);
				if (valueData != null)
				{
					ActionData = valueData.KeyValue.ToString();
					// Clearing the external key marks the action as resolved, so later
					// reprocessing returns early.
					ExternalKey = string.Empty;
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Holds the last built description so the lookup over all applications is not repeated on
	/// every read.
	/// </summary>
	private CachedObject cachedDescription = new CachedObject(null);

	#endregion

	#region · Entity Properties ·


	/// <summary>
	///     Sets or gets the value of the entity.
	/// </summary>
	public ApplicationDataBase ActionDataEntity
	{
		get { return GetValue<ApplicationDataBase>(ActionDataEntityProperty); }
		set { SetValue(ActionDataEntityProperty, value); }
	}
	#endregion

	#region · Properties · ·
	/// <summary>
	///     Gets the name of the Item that can be displayed in the UI.
	/// </summary>
	public string Name
	{
		get
		{
			// Shown when the action has no parent; otherwise the parent must implement IHasName or
			// the cast throws.
			string name = "Bad Item";
			if (Parent != null)
			{
				return "State Action on " + ((IHasName)Parent).Name;
			}

			return name;
		}

		// The name is derived from the parent, so assignments are ignored.
		set { }
	}

	/// <summary>
	///     Gets or sets the actions that this <see cref="StateAction">StateAction</see> knows how to take.
	/// </summary>
	public ActionType Type
	{
		get { return GetValue<ActionType>(TypeProperty); }
		set { SetValue(TypeProperty, value); }
	}

	/// <summary>
	///     Gets or sets the stored data for the <see cref="StateAction">StateAction</see>.
	/// </summary>
	/// <remarks>
	///     Note that the type of data saved is dependent entirely on the <see cref="Type">action type</see>.
	/// </remarks>
	public string ActionData
	{
		get { return GetValue<string>(ActionDataProperty); }
		set { SetValue(ActionDataProperty, value); }
	}

	/// <summary>
	///     Gets or sets the order that the actions need to be taken for the owning <see cref="StateMachine">StateMachine</see>.
	/// </summary>
	public int Order
	{
		get { return GetValue<int>(OrderProperty); }
		set { SetValue(OrderProperty, value); }
	}

	/// <summary>
	///     Gets or sets the action application guid as a string using the <see cref="ActionApplication">ActionApplicationProperty</see>.
	/// </summary>
	public string ActionApplication
	{
		get { return GetValue<string>(ActionApplicationProperty); }
		set { SetValue(ActionApplicationProperty, value); }
	}

	/// <summary>
	///     Gets or sets the name of the action associated with <see cref="StateAction">StateAction</see> using the <see cref="ActionName">ActionNameProperty</see>.
	/// </summary>
	public string ActionName
	{
		get { return GetValue<string>(ActionNameProperty); }
		set { SetValue(ActionNameProperty, value); }
	}

	/// <summary>
	///     Gets a string with a description of the action. The description string can also be set on a per system filter basis, e.g. Labview vs C#.
	/// </summary>
	public string ActionDescription
	{
		get
		{
			if (cachedDescription.IsCacheValid())
			{
				return cachedDescription.Target as string;
			}

			string description = CreateActionDescription(true, ActionApplication, ActionName, ActionData, this);
			cachedDescription = new CachedObject(description);
			return description;
		}
	}
	#endregion

	#region · IComparer<StateAction> Members ·
	/// <summary>
	///     Implementation of the <see cref="IComparer{T}">IComparer</see> using <see cref="StateAction">state action</see>.
	/// </summary>
	/// <param name="x">A state action.</param>
	/// <param name="y">A second state action.</param>
	/// <returns>A value greater, less, or equal to -1,0,or 1 depending upon their order values.</returns>
	public int Compare(StateAction x, StateAction y)
	{
		// A null on either side compares as equal rather than throwing.
		if (x == null || y == null)
		{
			return 0;
		}

		// Sorts in descending order of Order; values are converted to Int16, so orders outside its
		// range throw.
		return Convert.ToInt16(y.Order) - Convert.ToInt16(x.Order);
	}
	#endregion
}
