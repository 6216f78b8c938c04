/*
 * Condition events that hold an expression and drive one output, either another event or a
 * variable. The expression is stored with entity Guids in Equation and shown to users through
 * UIExpression. Whenever it changes, back-references are removed from the entities the old
 * expression names and added to those the new one names, found through the entity cache; a
 * VariableEnumeration member also registers on its parent variable. Each concrete subclass keeps a
 * reference to its output target current through OnPLUOutputObjectChanged. On export the readable
 * expression is kept in ExternalKey, and after import it is reparsed with renamed items applied.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;

namespace IxtaTix.ObjectModel.Programming
{
	public abstract class ConfigurationEventPLU : ConfigurationEventBase, IExpression
	{
		#region Entity program properties

		public static readonly ExpressionEntityProperty EquationProperty = new ExpressionEntityProperty((int)EntityPropertyOrdinals.EquationProperty, "Equation");
		public static readonly EntityPointerProperty OutputObjectProperty = new EntityPointerProperty((int)EntityPropertyOrdinals.OutputObjectProperty, "PLUOutputObject") 
		{ Label = "Expression Output" };
		public static readonly EntityProperty IsStringExpressionProperty = new EntityProperty((int)EntityPropertyOrdinals.IsStringExpressionProperty, "IsStringExpression", SerializerFormats.ConfigToolFormat);

		#endregion
		#region Entity constructors

		protected ConfigurationEventPLU()
		{
		}

		#endregion
		#region Entity program data access

		public IExpressionConstants ExpressionConstants
		{
			get
			{
				// No constants are supplied to expressions.
				return null;
			}
		}

		public string PLUDescription
		{
			get
			{
				// With an expression, the description is the name, a dash, then the readable
				// expression, e.g. Alarm and A > 3 give "Alarm-A > 3"; without one it is just the
				// name.
				if (!String.IsNullOrEmpty(this.Equation))
				{
					return String.Format("{0}-{1}", this.Name, this.UIExpression);
				}
				else
				{
					return this.Name;
				}
			}
		}

		public string Equation
		{
			get
			{
				return GetValue<string>(EquationProperty);
			}
			set
			{
				// Old references must be removed while the old Guid text is still stored; Guids
				// not found in the cache are skipped.
				if (!String.IsNullOrEmpty(this.Equation))
				{
					foreach (string guid in ExpressionManagement.GetGuids(this.Equation))
					{
						WeakEntityReference entityReference;
						if (EntityBase.entityCache.TryGetValue(guid, out entityReference))
						{
							// Remove pluable referneces first
							entityReference.GetEntity().RemoveReferenceItem(this, Expression.EquationProperty);

							VariableEnumeration variableMember = entityReference.GetEntity() as VariableEnumeration;
							if (variableMember != null)
							{
								string variableGuid = variableMember.Parent.GuidAsString;
								if (EntityBase.entityCache.TryGetValue(variableGuid, out entityReference))
								{
									entityReference.GetEntity().RemoveReferenceItem(this, Expression.EquationProperty);
								}
							}
						}
					}
				}

				SetValue(EquationProperty, value, false);
				
				// This is the same walk in reverse: each cached entity named by the new
				// expression, and the parent variable of an enumeration member, records this event
				// as a referrer.
				if (!String.IsNullOrEmpty(this.Equation))
				{
					foreach (string guid in ExpressionManagement.GetGuids(this.Equation))
					{
						WeakEntityReference entityReference;

						if (EntityBase.entityCache.TryGetValue(guid, out entityReference))
						{
							entityReference.GetEntity().AddReferenceItem(this, Expression.EquationProperty);

							VariableEnumeration variableMember = entityReference.GetEntity() as VariableEnumeration;
							if (variableMember != null)
							{
								string variableGuid = variableMember.Parent.GuidAsString;
								if (EntityBase.entityCache.TryGetValue(variableGuid, out entityReference))
								{
									entityReference.GetEntity().AddReferenceItem(this, Expression.EquationProperty);
								}
							}
						}
					}
				}
			}
		}

		public string UIExpression
		{
			get
			{
				return ExpressionManagement.ConvertExpressionToUI(this.Equation, this);
			}
			set
			{
				// Display text is converted to its Guid form and stored through Equation, so
				// reference bookkeeping runs for UI edits too.
				this.Equation = ExpressionManagement.ConvertExpressionToGuids(value, this);
			}
		}

		public bool IsStringExpression
		{
			get
			{
				return GetValue<bool>(IsStringExpressionProperty);
			}
			set
			{
				SetValue(IsStringExpressionProperty, value, false);
			}
		}

		public string PLUOutputObject
		{
			get
			{
				return GetValue<string>(OutputObjectProperty);
			}
			private set
			{
				// The hook runs before the value is stored, so it receives the old target from the
				// getter and the new one from the argument.
				OnPLUOutputObjectChanged(PLUOutputObject, value);
				SetValue(OutputObjectProperty, value, false);
			}
		}

		/// <summary>
		/// This is the only way to set the output from outside the class, and it changes the group
		/// name together with it.
		/// </summary>
		public void SetPLUOutputObject(string guid, string groupName)
		{
			this.PLUOutputObject = guid;
			this.GroupName = groupName;
		}
		#endregion

		protected abstract void OnPLUOutputObjectChanged(string oldOutputObject, string newOutputObject);

		#region IExpression methods

		public IList<Variable> GetVariableList()
		{
			return ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables;
		}

		#endregion


		#region Basic Entity overrides 

		public override void OnRootModelLoaded()
		{
			base.OnRootModelLoaded();

			// Reference links are rebuilt from the loaded Equation the same way the Equation
			// setter adds them.
			if (!String.IsNullOrEmpty(this.Equation))
			{
				foreach (string guid in ExpressionManagement.GetGuids(this.Equation))
				{
					WeakEntityReference entityReference;
					if (EntityBase.entityCache.TryGetValue(guid, out entityReference))
					{
						entityReference.GetEntity().AddReferenceItem(this, Expression.EquationProperty);

						VariableEnumeration variableMember = entityReference.GetEntity() as VariableEnumeration;
						if (variableMember != null)
						{
							string variableGuid = variableMember.Parent.GuidAsString;
							if (EntityBase.entityCache.TryGetValue(variableGuid, out entityReference))
							{
								entityReference.GetEntity().AddReferenceItem(this, Expression.EquationProperty);
							}
						}
					}
				}
			}

			// A null old target means only the new output's reference is added.
			OnPLUOutputObjectChanged(null, PLUOutputObject);
		}

		public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
		{
			base.PrepareForExport(package, validationitems);
			
			// The readable expression is saved in ExternalKey so ReprocessImport can rebuild it
			// against the importing configuration's Guids.
			this.ExternalKey = this.UIExpression;
		}

		public override void ReprocessImport(Dictionary<string, string> renamedItems)
		{
			base.ReprocessImport(renamedItems);

			// Update the expression with any renamed items
			if (!String.IsNullOrEmpty(this.ExternalKey))
			{
				// After import, the saved expression has renamed items applied and goes back
				// through UIExpression, which converts it to Guids and re-registers references.
				this.UIExpression = ApplyRenames(this.ExternalKey, renamedItems);
			}
		}

		private static string ApplyRenames(string expression, Dictionary<string, string> renamedItems)
		{
			// No renames, or only empty names, return the expression as is. Empty names are
			// dropped because an empty alternative would match at every position.
			if (renamedItems == null || renamedItems.Count == 0)
			{
				return expression;
			}
			List<string> names = new List<string>(renamedItems.Keys);
			names.RemoveAll(n => n.Length == 0);
			if (names.Count == 0)
			{
				return expression;
			}
			// Longest names first, so a name that contains another is matched whole.
			names.Sort((a, b) => b.Length.CompareTo(a.Length));
			// Names are escaped and joined as alternatives, and the lookarounds require no word
			// character right before or after a match. Example with Temp→Heat and Temp.Max→Limit:
			// "Temp.Max > Temp" becomes "Limit > Heat", since Temp.Max is tried first and the dot
			// would otherwise let Temp match inside it.
			string pattern = "(?<!\\w)(" + String.Join("|", names.ConvertAll(n => Regex.Escape(n)).ToArray()) + ")(?!\\w)";
			return Regex.Replace(expression, pattern, m => renamedItems[m.Value]);
		}

		#endregion 
	}

	#region Applicable implementations

	public class ConfigurationEventPLUEvent : ConfigurationEventPLU
	{
		public static readonly EntityClass ConfigurationEventPLUEventClass = new EntityClass("ConfigurationEventPLUEvent");

		#region Basic Entity overrides 

		/// <summary>
		/// The location reads "output event \ this name" when the output event is in the cache;
		/// otherwise it is the base description.
		/// </summary>
		public override string GetEntityLocationDescription()
		{
			ConfigurationEventBase owner = EntityBase.FindInCache<ConfigurationEventBase>(this.PLUOutputObject);
			if (owner != null)
			{
				return String.Format("{0} \\ {1}", owner.Name, this.Name);
			}

			return base.GetEntityLocationDescription(); 
		}

		#endregion 

		#region Event properties 

		/// <summary>
		/// Moves the reference from the previous output event to the new one; targets not found in
		/// the cache are skipped.
		/// </summary>
		protected override void OnPLUOutputObjectChanged(string oldOutputObject, string newOutputObject)
		{
			ConfigurationEventBase pluEvent = EntityBase.FindInCache<ConfigurationEventBase>(oldOutputObject);
			if (pluEvent != null)
			{
				this.RemoveReferenceItem(pluEvent, Expression.EquationProperty);
			}
			pluEvent = EntityBase.FindInCache<ConfigurationEventBase>(newOutputObject);
			if (pluEvent != null)
			{
				this.AddReferenceItem(pluEvent, Expression.EquationProperty, "Referenced on the event: " + pluEvent.Name);
			}
		}

		#endregion
	}

	public class ConfigurationEventPLUVariable : ConfigurationEventPLU
	{
		public static readonly EntityClass ConfigurationEventPLUVariableClass = new EntityClass("ConfigurationEventPLUVariable");

		#region Basic Entity overrides 

		/// <summary>
		/// Same as the event variant, but resolves the output as a variable.
		/// </summary>
		public override string GetEntityLocationDescription()
		{
			Variable variable = EntityBase.FindInCache<Variable>(this.PLUOutputObject);
			if (variable != null)
			{
				return String.Format("{0} \\ {1}", variable.Name, this.Name);
			}

			return base.GetEntityLocationDescription();
		}

		#endregion 

		#region Event properties 

		/// <summary>
		/// Moves the reference between variables as the event variant does between events.
		/// </summary>
		protected override void OnPLUOutputObjectChanged(string oldOutputObject, string newOutputObject)
		{
			Variable variable = EntityBase.FindInCache<Variable>(oldOutputObject);
			if (variable != null)
			{
				this.RemoveReferenceItem(variable, Expression.EquationProperty);
			}
			variable = EntityBase.FindInCache<Variable>(newOutputObject);
			if (variable != null)
			{
				this.AddReferenceItem(variable, Expression.EquationProperty, "Referenced on the variable: " + variable.Name);
			}
		}
		#endregion

	}

	#endregion
}
