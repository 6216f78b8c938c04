/*
 * Shows one of several GaugeData entries in a text gauge, chosen by matching each entry's
 * SelectorID against the current simulated value of a selector variable. The single-value
 * properties overridden from the base gauge (minimum, maximum, mapped variable, unit name, unit
 * label setter) read and write the first entry of GaugeDataValues, which therefore acts as the
 * default entry. For the two device formats, SerializationStarted packs the collection into
 * GaugeDataValuesPacked and SerializationCompleted clears it, so the packed bytes exist only
 * during that pass. Changes to the display name or the selector keep the selector's default
 * variable name in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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

public class SmartTextGauge : TextGaugeBase
{
	public static readonly EntityClass SmartTextGaugeClass = new EntityClass("SmartTextGauge");

	/// <summary>
	/// Serialized only in the config tool format; device formats get the same entries through the
	/// packed byte property below.
	/// </summary>
	public static readonly EntityProperty GaugeDataValuesProperty = new EntityProperty(400, "GaugeDataValues", "Smart Data Items", "Advanced Features")
	{
		SerializationType = SerializerFormats.ConfigToolFormat,
		DisplayOrdinal = 0,
		HelpText = "Allows you to specify more than one data variable to show in the gauge."
	};

	/// <summary>
	/// Holds data only between SerializationStarted and SerializationCompleted for the large or
	/// small device format, and is null otherwise.
	/// </summary>
	public static readonly EntityProperty GaugeDataValuesPackedProperty = new EntityProperty(401, "GaugeDataValuesPacked", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

	public static readonly VariableMappingProperty GaugeDataSelectorProperty = new VariableMappingProperty(402, "GaugeDataSelector");

	/// <summary>
	/// The getter returns true whatever was set; the setter still forwards the value to the base.
	/// </summary>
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

	public VariableMappingEntityBaseSingle GaugeDataSelector
	{
		get
		{
			// When nothing is stored, a new selector is created and stored through the setter, so
			// the getter does not return null and later reads return that same instance.
			return GetValue<VariableMappingEntityBaseSingle>(GaugeDataSelectorProperty) ?? (GaugeDataSelector = new VariableMappingEntityBaseSingle());
		}
		set
		{
			SetValue(GaugeDataSelectorProperty, value);
		}
	}

	public override double SimulationValue
	{
		get
		{
			double result = 0.0;
			// With no selector variable found, the result stays 0.
			Variable variable = Variable.FindVariable(GaugeDataSelector.MappedVariable);
			if (variable != null)
			{
				// Uses the static simulation value until DataSimulator.SimulationStarted is true
				// and the dynamic one after that, truncated by the int cast (2.7 becomes 2 and
				// matches SelectorID 2); when several entries share a SelectorID, the first one
				// wins.
				GaugeData gaugeData = GaugeDataValues.FirstOrDefault((GaugeData x) => x.SelectorID == ((!DataSimulator.SimulationStarted) ? (int)variable.StaticSimulationCurrentValue : (int)variable.DynamicSimulationCurrentValue));
				if (gaugeData != null)
				{
					result = GetSimulationValue(gaugeData.MinimumGaugeValue, gaugeData.MaximumGaugeValue, gaugeData.GaugeDataUnit, gaugeData.MappedVariable);
				}
			}
			// The double result passes through a float cast before being returned, so it carries
			// only float precision.
			return (float)result;
		}
	}

	public override StringInstanceSet UnitLabelString
	{
		get
		{
			// Uses the same entry selection as SimulationValue; with no entries, no selector
			// variable or no matching SelectorID, it returns a new empty set whose languages have
			// been verified.
			if (GaugeDataValues.Count > 0)
			{
				Variable variable = Variable.FindVariable(GaugeDataSelector.MappedVariable);
				if (variable != null)
				{
					GaugeData gaugeData = GaugeDataValues.FirstOrDefault((GaugeData x) => x.SelectorID == ((!DataSimulator.SimulationStarted) ? (int)variable.StaticSimulationCurrentValue : (int)variable.DynamicSimulationCurrentValue));
					if (gaugeData != null)
					{
						return gaugeData.UnitLabelString;
					}
				}
			}
			StringInstanceSet stringInstanceSet = new StringInstanceSet();
			ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(stringInstanceSet);
			return stringInstanceSet;
		}
		set
		{
			// The setter changes only the first entry and does nothing when the collection is
			// empty.
			if (GaugeDataValues.Count > 0)
			{
				GaugeDataValues[0].UnitLabelString = value;
			}
		}
	}

	public override double MinimumGaugeValue
	{
		get
		{
			// The getter reads the first entry and returns 0 when the collection is empty; the
			// setter is then a no-op.
			if (GaugeDataValues.Count > 0)
			{
				return GaugeDataValues[0].MinimumGaugeValue;
			}
			return 0.0;
		}
		set
		{
			if (GaugeDataValues.Count > 0)
			{
				GaugeDataValues[0].MinimumGaugeValue = value;
			}
		}
	}

	public override double MaximumGaugeValue
	{
		get
		{
			// Same first-entry mapping as MinimumGaugeValue, with 0 for an empty collection.
			if (GaugeDataValues.Count > 0)
			{
				return GaugeDataValues[0].MaximumGaugeValue;
			}
			return 0.0;
		}
		set
		{
			if (GaugeDataValues.Count > 0)
			{
				GaugeDataValues[0].MaximumGaugeValue = value;
			}
		}
	}

	public override string DataGuid
	{
		get
		{
			// The base gauge's mapped variable is the first entry's MappedVariable here, or an
			// empty string when there are no entries.
			if (GaugeDataValues.Count > 0)
			{
				return GaugeDataValues[0].MappedVariable;
			}
			return string.Empty;
		}
		set
		{
			if (GaugeDataValues.Count > 0)
			{
				GaugeDataValues[0].MappedVariable = value;
			}
		}
	}

	public override string ToUnitName
	{
		get
		{
			// The unit name maps to the first entry's GaugeDataUnit, or an empty string when there
			// are no entries.
			if (GaugeDataValues.Count > 0)
			{
				return GaugeDataValues[0].GaugeDataUnit;
			}
			return string.Empty;
		}
		set
		{
			if (GaugeDataValues.Count > 0)
			{
				GaugeDataValues[0].GaugeDataUnit = value;
			}
		}
	}

	public override Image Icon => Resources.gauge_textSmart;

	public override string TypeDescription => "Smart Text Gauge";

	public override List<StringInstanceSet> Strings
	{
		get
		{
			// Appends the unit label of every entry to the base strings, not only the selected
			// one.
			List<StringInstanceSet> strings = base.Strings;
			foreach (GaugeData gaugeDataValue in GaugeDataValues)
			{
				strings.Add(gaugeDataValue.UnitLabelString);
			}
			return strings;
		}
	}

	public byte[] GaugeDataValuesPacked
	{
		get
		{
			return GetValue<byte[]>(GaugeDataValuesPackedProperty);
		}
		set
		{
			SetValue(GaugeDataValuesPackedProperty, value);
		}
	}

	[EntityPropertyClass(IsCollection = true)]
	[Editor("IxtaTix.Studio.Cdm.CollectionEditor2`1, IxtaTix.Studio.Cdm", "System.Drawing.Design.UITypeEditor, System.Drawing")]
	public EntityCollection<GaugeData> GaugeDataValues
	{
		get
		{
			return GetValue<EntityCollection<GaugeData>>(GaugeDataValuesProperty);
		}
		set
		{
			SetValue(GaugeDataValuesProperty, value);
		}
	}

	public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
	{
		base.DeserializationComplete(entityDataSerializer, element);
		// Runs after the base finishes loading, then clears DefaultInitiallyInvalid on the
		// selector.
		GaugeDataSelector.DefaultInitiallyInvalid = false;
	}

	public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
	{
		base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
		// For a display name of "Oil Temp", the default name is built from "DataSelector.OilTemp"
		// by Script.CreateIdentifier; the default group is "SmartLabel" and the default is
		// persisted.
		if (entityProperty == PositionedObject.DisplayNameProperty || entityProperty == GaugeDataSelectorProperty)
		{
			if (DisplayName != null && GaugeDataSelector != null)
			{
				GaugeDataSelector.DefaultGroupName = "SmartLabel";
				GaugeDataSelector.DefaultVariableName = Script.CreateIdentifier("DataSelector." + DisplayName.Replace(" ", ""));
				GaugeDataSelector.DefaultPersisted = true;
			}
		}
	}

	/// <summary>
	/// Registers property filters on the class: minimum, maximum and both conversion properties for
	/// the config tool and small device formats, and the unit label for all three formats.
	/// </summary>
	static SmartTextGauge()
	{
		SmartTextGaugeClass.AddPropertyFilterProperty(Gauge.MinimumGaugeValueProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat);
		SmartTextGaugeClass.AddPropertyFilterProperty(Gauge.MaximumGaugeValueProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat);
		SmartTextGaugeClass.AddPropertyFilterProperty(Gauge.ConversionMultiplyProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat);
		SmartTextGaugeClass.AddPropertyFilterProperty(Gauge.ConversionPostAddProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat);
		SmartTextGaugeClass.AddPropertyFilterProperty(TextGaugeBase.UnitLabelStringProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
	}

	public override void AddFonts(FontsList fonts)
	{
		Arg.ValidateNotNull("fonts", fonts);
		base.AddFonts(fonts);
		// Adds one font request per entry, using the gauge's unit label font group and height with
		// the strings GetStrings extracts from that entry's label.
		foreach (GaugeData gaugeDataValue in GaugeDataValues)
		{
			Dictionary<string, string> strings = new Dictionary<string, string>();
			CultureConfiguration.GetStrings(gaugeDataValue.UnitLabelString, strings);
			fonts.Add(ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.FindByKey(UnitLabelFontGroup) as FontGroup, UnitLabelFontHeight, allText: false, strings);
		}
	}

	public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
	{
		base.OnGenerateDrawingPrimitives(modes, currentFrame);
		CharacterMapRenderTransform characterMap = CultureConfiguration.GetCharacterMap(UnitLabelFontGroup, UnitLabelFontHeight, CultureConfiguration.CurrentLanguage);
		// Holds the widest unit label of all entries, measured with the current language's
		// character map; it stays 0 when there are no entries.
		double num = 0.0;
		foreach (GaugeData gaugeDataValue in GaugeDataValues)
		{
			SizeF sizeF = characterMap.MeasureString(gaugeDataValue.UnitLabelStringDisplay);
			if (sizeF.Width > num)
			{
				num = sizeF.Width;
			}
		}
		foreach (ScreenPrimitive primitive in Primitives)
		{
			// Only primitives whose first animator is exactly TextFollowerScreenAnimator match,
			// because the type check uses equality and so excludes subclasses; their width is set
			// to the widest label, so it does not depend on which entry is selected.
			if (primitive.Animators.Count() > 0 && primitive.Animators[0].GetType() == typeof(TextFollowerScreenAnimator))
			{
				((TextPrimitive)(object)primitive).Width = (float)num;
			}
		}
	}

	public override void BuildDefaultGauge()
	{
		// The selector and an empty collection are replaced before the base build runs; the
		// selector flag and display name are set afterwards, so this display name is the final
		// value.
		GaugeDataSelector = new VariableMappingEntityBaseSingle();
		GaugeDataValues = new EntityCollection<GaugeData>();
		base.BuildDefaultGauge();
		GaugeDataSelector.DefaultInitiallyInvalid = false;
		DisplayName = "Smart Text Gauge";
	}

	protected override bool OnAddEditableProperty(PropertyEditInfo info)
	{
		Arg.ValidateNotNull("info", info);
		// The entries collection is editable, while the first-entry mapped properties, the packed
		// bytes, the selector and IncludeInProgramming are hidden from editing.
		if (info.PropertyName == GaugeDataValuesProperty.PropertyName)
		{
			return true;
		}
		if (info.PropertyName == Gauge.DataGuidProperty.PropertyName || info.PropertyName == Gauge.MinimumGaugeValueProperty.PropertyName || info.PropertyName == Gauge.MaximumGaugeValueProperty.PropertyName || info.PropertyName == Gauge.ToUnitNameProperty.PropertyName || info.PropertyName == TextGaugeBase.UnitLabelStringProperty.PropertyName || info.PropertyName == GaugeDataValuesPackedProperty.PropertyName || info.PropertyName == GaugeDataSelectorProperty.PropertyName)
		{
			return false;
		}
		if (info.PropertyName == PositionedObject.IncludeInProgrammingProperty.PropertyName)
		{
			return false;
		}
		return base.OnAddEditableProperty(info);
	}

	protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
	{
		// A null collection returns before base validation runs.
		if (validationItems == null)
		{
			return;
		}
		base.OnValidate(validationItems);
		foreach (GaugeData gaugeDataValue in GaugeDataValues)
		{
			// Only entries after the first are checked for equal minimum and maximum; the first
			// entry is exempt.
			if (GaugeDataValues.IndexOf(gaugeDataValue) > 0 && gaugeDataValue.MinimumGaugeValue == gaugeDataValue.MaximumGaugeValue)
			{
				validationItems.Add(new ValidationError("The maximum and minimum for" + gaugeDataValue.VariableDescription + " should not be the same value", "Smart Text Gauge", ErrorLevel.Warning, this));
			}
		}
		// An empty selector mapping adds a warning.
		if (string.IsNullOrEmpty(GaugeDataSelector.MappedVariable))
		{
			validationItems.Add(new ValidationError("Selector variable is missing for " + DisplayName, "Smart Text Gauge", ErrorLevel.Warning, this));
		}
	}

	public override void SerializationStarted(EntityDataSerializer serializer)
	{
		Arg.ValidateNotNull("serializer", serializer);
		base.SerializationStarted(serializer);
		// Packing happens only for the large and small device formats.
		if (serializer.Format == SerializerFormats.LargeDeviceFormat || serializer.Format == SerializerFormats.SmallDeviceFormat)
		{
			List<byte> list = EntityBase.PackValues(serializer, GaugeDataValues);
			GaugeDataValuesPacked = list.ToArray();
		}
	}

	public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
	{
		base.SerializationCompleted(entityDataSerializer);
		if (entityDataSerializer.Format == SerializerFormats.LargeDeviceFormat || entityDataSerializer.Format == SerializerFormats.SmallDeviceFormat)
		{
			// Clears the packed bytes after a device-format pass, matching SerializationStarted.
			GaugeDataValuesPacked = null;
		}
	}

	/// <summary>
	/// Deletes the selector entity after the base delete, so it does not outlive the gauge.
	/// </summary>
	protected override void OnDelete()
	{
		base.OnDelete();
		((IEntity)GaugeDataSelector).Delete();
	}
}
