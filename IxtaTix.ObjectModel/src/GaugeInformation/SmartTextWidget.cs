/*
 * Shows a text widget whose string is the display value of one enumeration of a selector variable.
 * It uses the enumeration whose Value equals the variable's current simulated value, falls back to
 * the first enumeration, and shows an "[Empty]" placeholder when there is no variable or it has no
 * enumerations. The constructor creates the selector mapping, and its default variable name
 * follows the display name. Font and string collection include every enumeration of the selector
 * variable, and the widget supports numeric list binding only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Linq;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.GaugeInformation;

public class SmartTextWidget : TextWidgetBase, IListBinding
{
	public static readonly EntityClass SmartTextWidgetClass = new EntityClass("SmartTextWidget");

	public static readonly VariableMappingProperty WidgetTextSelectorProperty = new VariableMappingProperty(402, "WidgetTextSelector");

	/// <summary>
	/// Serialized for the config tool and large device formats, not for the small device format.
	/// </summary>
	public static readonly EntityProperty ListBindingProperty = new EntityProperty(403, "ListBinding")
	{
		IsAdvanced = true,
		DisplayOrdinal = 1,
		Label = "List Binding",
		Group = "Advanced Features",
		HelpText = "Bind this control to a list item.",
		SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
	};

	/// <summary>
	/// Reports numeric binding as supported and string binding as not supported.
	/// </summary>
	bool IListBinding.SupportsNumericBinding => true;

	bool IListBinding.SupportsStringBinding => false;

	public ListBinding ListBinding
	{
		get
		{
			return GetValue<ListBinding>(ListBindingProperty);
		}
		set
		{
			SetValue(ListBindingProperty, value);
		}
	}

	public override bool IncludeInProgramming
	{
		get
		{
			return true;
		}
		set
		{
			base.IncludeInProgramming = value;
		}
	}

	public override List<StringInstanceSet> Strings
	{
		get
		{
			List<StringInstanceSet> strings = base.Strings;
			Variable variable = Variable.FindVariable(WidgetTextSelector.MappedVariable);
			// Adds the display value of every enumeration of the selector variable.
			if (variable != null && variable.Enumerations.Count > 0)
			{
				foreach (VariableEnumeration enumeration in variable.Enumerations)
				{
					strings.Add(enumeration.DisplayValue);
				}
			}
			return strings;
		}
	}

	public VariableMappingEntityBaseSingle WidgetTextSelector
	{
		get
		{
			// Creates and stores a selector when none is stored, so the getter does not return
			// null.
			return GetValue<VariableMappingEntityBaseSingle>(WidgetTextSelectorProperty) ?? (WidgetTextSelector = new VariableMappingEntityBaseSingle());
		}
		set
		{
			SetValue(WidgetTextSelectorProperty, value);
		}
	}

	public override Image Icon => Resources.fontSmart;

	public override string TypeDescription => "Smart Text Widget";

	public override StringInstanceSet String
	{
		get
		{
			Variable variable = Variable.FindVariable(WidgetTextSelector.MappedVariable);
			if (variable != null && variable.Enumerations.Count > 0)
			{
				// Uses the static value before simulation starts and the dynamic value after it,
				// truncated to int; 3.9 matches the enumeration whose Value is 3.
				VariableEnumeration variableEnumeration = variable.Enumerations.FirstOrDefault((VariableEnumeration x) => x.Value == ((!DataSimulator.SimulationStarted) ? (int)variable.StaticSimulationCurrentValue : (int)variable.DynamicSimulationCurrentValue));
				if (variableEnumeration != null)
				{
					return variableEnumeration.DisplayValue;
				}
				// With no match, it falls back to the first enumeration.
				return variable.Enumerations[0].DisplayValue;
			}
			StringInstanceSet stringInstanceSet = new StringInstanceSet();
			ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(stringInstanceSet);
			// The placeholder is set only for the current language.
			stringInstanceSet.SetDisplayValue(CultureConfiguration.CurrentLanguage, "[Empty]");
			return stringInstanceSet;
		}
		set
		{
			Variable variable = Variable.FindVariable(WidgetTextSelector.MappedVariable);
			// The setter writes into the selector variable's first enumeration, so every user of
			// that variable sees the change; it does nothing without a variable or enumerations.
			if (variable != null && variable.Enumerations.Count > 0)
			{
				variable.Enumerations[0].DisplayValue = value;
			}
		}
	}

	static SmartTextWidget()
	{
		// Registers filters for the String and ReservedString properties in all three serializer
		// formats.
		SmartTextWidgetClass.AddPropertyFilterProperty(TextWidgetBase.StringProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
		SmartTextWidgetClass.AddPropertyFilterProperty(TextWidgetBase.ReservedStringProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
	}

	public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
	{
		base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
		if (entityProperty == PositionedObject.DisplayNameProperty || entityProperty == WidgetTextSelectorProperty)
		{
			if (DisplayName != null && WidgetTextSelector != null)
			{
				WidgetTextSelector.DefaultGroupName = "SmartLabel";
				// Same default naming as the gauge selector, but with the "LabelSelector." prefix.
				WidgetTextSelector.DefaultVariableName = Script.CreateIdentifier("LabelSelector." + DisplayName.Replace(" ", ""));
				WidgetTextSelector.DefaultPersisted = true;
			}
		}
	}

	public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
	{
		base.DeserializationComplete(entityDataSerializer, element);
		WidgetTextSelector.DefaultInitiallyInvalid = false;
	}

	public SmartTextWidget()
	{
		// The selector is assigned through the setter with DefaultInitiallyInvalid already false.
		WidgetTextSelector = new VariableMappingEntityBaseSingle
		{
			DefaultInitiallyInvalid = false
		};
	}

	public override void BuildDefaultGauge()
	{
		base.BuildDefaultGauge();
		DisplayName = "Smart Text Widget";
		WidgetTextSelector.DefaultInitiallyInvalid = false;
	}

	public override void AddFonts(FontsList fonts)
	{
		Arg.ValidateNotNull("fonts", fonts);
		base.AddFonts(fonts);
		Variable variable = Variable.FindVariable(WidgetTextSelector.MappedVariable);
		// Without a selector variable, only the base fonts are added.
		if (variable == null)
		{
			return;
		}
		foreach (VariableEnumeration enumeration in variable.Enumerations)
		{
			Dictionary<string, string> strings = new Dictionary<string, string>();
			CultureConfiguration.GetStrings(enumeration.DisplayValue, strings);
			fonts.Add(ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.FindByKey(base.FontGroup) as FontGroup, base.FontHeight, allText: false, strings);
		}
	}

	public override List<PropertyEditInfo> GetEditableProperties()
	{
		List<PropertyEditInfo> editableProperties = base.GetEditableProperties();
		// Adds an editing entry for the smart text items, placed first in Advanced Features.
		editableProperties.Add(new PropertyEditInfo
		{
			PropertyName = "WidgetTextValues",
			PropertyLabel = "Smart Text Items",
			PropertyGroup = "Advanced Features",
			HelpText = "Allows you create a list of strings that are swapped at runtime",
			Ordinal = 0
		});
		return editableProperties;
	}

	protected override bool OnAddEditableProperty(PropertyEditInfo info)
	{
		// A null info returns false; the selector and IncludeInProgramming are hidden from
		// editing.
		if (info == null)
		{
			return false;
		}
		if (info.PropertyName == WidgetTextSelectorProperty.PropertyName)
		{
			return false;
		}
		if (info.PropertyName == PositionedObject.IncludeInProgrammingProperty.PropertyName)
		{
			return false;
		}
		return base.OnAddEditableProperty(info);
	}

	/// <summary>
	/// Deletes the selector entity together with the widget.
	/// </summary>
	protected override void OnDelete()
	{
		base.OnDelete();
		((IEntity)WidgetTextSelector).Delete();
	}

	protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
	{
		base.OnValidate(validationItems);
		// An unmapped selector adds a warning here, and the lookup below still runs, so the
		// missing-selectors warning can follow for the same cause.
		if (WidgetTextSelector == null || string.IsNullOrEmpty(WidgetTextSelector.MappedVariable))
		{
			validationItems.Add(new ValidationError("Selector variable is missing for " + DisplayName, "Smart Text Widget", ErrorLevel.Warning, this));
		}
		Variable variable = Variable.FindVariable(WidgetTextSelector.MappedVariable);
		if (variable == null || variable.Enumerations.Count <= 0)
		{
			validationItems.Add(new ValidationError("No selectors defined for " + DisplayName, DisplayName, ErrorLevel.Warning, this));
		}
		// Enumeration checks run only when the variable exists.
		variable?.ValidateEnumeration(validationItems);
	}
}
