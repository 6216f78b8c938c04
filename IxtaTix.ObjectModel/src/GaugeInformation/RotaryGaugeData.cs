using System;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Drawing;
using IxtaTix.ObjectModel.CultureInformation;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Settings for one selector value of a rotary gauge mapped to a variable: unit conversion,
    /// value range, tick range, day/night images and unit label.
    /// </summary>
    public class RotaryGaugeData : VariableMappingEntityBase
    {
        #region Static Definition

        public static readonly EntityClass GaugeDataClass = new EntityClass("RotaryGaugeData");
        public static readonly EntityProperty SelectorIDProperty = new EntityProperty(215, "SelectorID");
        /// <summary>
        /// The chosen unit is saved only in the ConfigToolFormat (XML). Large and small device
        /// format output gets the multiplier and add pair worked out in SerializationStarted
        /// instead.
        /// </summary>
        public static readonly EntityProperty GaugeDataUnitProperty = new EntityProperty(216, "GaugeDataUnit", "Variable Unit", "(Visible Condition)")
        {
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        /// <summary>
        /// Written only for the large and small device formats, and left out of change
        /// notification because SerializationStarted overwrites it before every such write.
        /// </summary>
        public static readonly EntityProperty GaugeDataMultiplyProperty = new EntityProperty(218, "GaugeDataMultiply", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat)
        {
            IgnoreInChangeNotification = true
        };
        public static readonly EntityProperty GaugeDataPostAddProperty = new EntityProperty(219, "GaugeDataPostAdd", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat)
        {
            IgnoreInChangeNotification = true
        };
        public static readonly EntityProperty MaximumGaugeValueProperty = new EntityProperty(220, "MaximumGaugeValue", "Value - Maximum", "Data Display");
        public static readonly EntityProperty MinimumGaugeValueProperty = new EntityProperty(221, "MinimumGaugeValue", "Value - Minimum", "Data Display");
        public static readonly EntityImageIdProperty DayImageProperty = new EntityImageIdProperty(222, "DayImage")
        {
            Label = "Day",
            Group = "Image",
            HelpText = "The image to display when Day/Night is set to day and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        public static readonly EntityImageIdProperty NightImageProperty = new EntityImageIdProperty(223, "NightImage")
        {
            Label = "Night",
            Group = "Image",
            HelpText = "The image to display when Day/Night is set to night and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        public static readonly EntityProperty MajorsProperty = new EntityProperty(225, "Majors", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty MinorsProperty = new EntityProperty(226, "Minors", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty TickStartValueProperty = new EntityProperty(227, "TickStartValue", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty TickEndValueProperty = new EntityProperty(228, "TickEndValue", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty UnitLabelStringProperty = new EntityProperty(229, "UnitLabelString", SerializerFormats.ConfigToolFormat);

        #endregion

        #region Non-visible Properties

        public int SelectorID
        {
            get { return GetValue<int>(SelectorIDProperty); }
            set { SetValue(SelectorIDProperty, value); }
        }

        public float GaugeDataMultiply
        {
            get { return GetValue<float>(GaugeDataMultiplyProperty); }
            set { SetValue(GaugeDataMultiplyProperty, value); }
        }

        public float GaugeDataPostAdd
        {
            get { return GetValue<float>(GaugeDataPostAddProperty); }
            set { SetValue(GaugeDataPostAddProperty, value); }
        }

        /// <summary>
        /// Allows the user to specific how to convert the Variable's data from InputUnit to some other unit used by the digital gauge
        /// </summary>
        public string GaugeDataUnit
        {
            get 
            { 
                string unit = GetValue<string>(GaugeDataUnitProperty); 

                // A null or empty stored unit reads as "raw", so unit comparisons and conversion
                // lookups never see an empty string.
                if (string.IsNullOrEmpty(unit))
                    return "raw";

                return unit;
            }
            set 
            { 
                SetValue(GaugeDataUnitProperty, value);
                // Changing the unit recomputes min and max. Through NotifyPropertyChanged, this
                // can also move TickStartValue and TickEndValue.
                UpdateMaxMin();
            }
        }

        #endregion

        #region Visible Properties

        /// <summary>
        /// This is the start value of the tick marks
        /// </summary>
        public double TickStartValue
        {
            get { return GetValue<double>(TickStartValueProperty); }
            set { SetValue(TickStartValueProperty, value); }
        }

        /// <summary>
        /// This is the end value of the tick marks
        /// </summary>
        public double TickEndValue
        {
            get { return GetValue<double>(TickEndValueProperty); }
            set { SetValue(TickEndValueProperty, value); }
        }

        /// <summary>
        /// This is the value of the max gauge label.
        /// </summary>
        public double MaximumGaugeValue
        {
            get { return GetValue<double>(MaximumGaugeValueProperty); }
            set { SetValue(MaximumGaugeValueProperty, value); }
        }

        /// <summary>
        /// This is the value of the minimum gauge label.
        /// </summary>
        public double MinimumGaugeValue
        {
            get { return GetValue<double>(MinimumGaugeValueProperty); }
            set { SetValue(MinimumGaugeValueProperty, value); }
        }

        /// <summary>
        /// The number of evenly spaced major ticks to place between Tick Start and End (see above)
        /// </summary>
        public int Majors
        {
            get { return GetValue<int>(MajorsProperty); }
            set { SetValue(MajorsProperty, value); }
        }

        /// <summary>
        /// The number of evenly spaced minors to place between Tick Start and End (see above)
        /// </summary>
        public int Minors
        {
            get { return GetValue<int>(MinorsProperty); }
            set { SetValue(MinorsProperty, value); }
        }

        /// <summary>
        /// The image to display for day mode and if cummunications are received
        /// </summary>
        public string DayImage
        {
            get { return GetValue<string>(DayImageProperty); }
            set { SetValue(DayImageProperty, value); }
        }

        /// <summary>
        /// The image to display for night mode and if cummunications are received
        /// </summary>
        public string NightImage
        {
            get { return GetValue<string>(NightImageProperty); }
            set { SetValue(NightImageProperty, value); }
        }

        /// <summary>
        /// Get/Set the day image through the image cache
        /// </summary>
        public ImageInstance DayImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[DayImage]; }
            // A null assignment is ignored, so this setter cannot clear the image; clearing has to
            // go through DayImage.
            set { if (value != null) DayImage = value.GuidAsString; }
        }

        /// <summary>
        /// Get/Set the night image through the image cache
        /// </summary>
        public ImageInstance NightImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[NightImage]; }
            set { if (value != null) NightImage = value.GuidAsString; }
        }

        public Image DayImageBitmap
        {
            get
            {
                ImageInstance img = ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[DayImage];
                if (img != null)
                {
                    return img.Image;
                }
                // When the cache has no entry for the stored id, this falls back to the image of
                // ImageInstance.Empty.
                return ImageInstance.Empty.Image;
            }
        }

        public Image NightImageBitmap
        {
            get
            {
                ImageInstance img = ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[NightImage];
                if (img != null)
                {
                    return img.Image;
                }
                return ImageInstance.Empty.Image;
            }
        }

        public StringInstanceSet UnitLabelString
        {
            get { return GetValue<StringInstanceSet>(UnitLabelStringProperty); }
            set { SetValue(UnitLabelStringProperty, value); }
        }

        public string UnitLabelStringDisplay
        {
            get
            {
                var val = UnitLabelString.GetDisplayValue(CultureConfiguration.CurrentLanguage);
                if (!string.IsNullOrEmpty(val))
                {
                    return val;
                }
                else
                {
                    // Placeholder shown when the current language has no text.
                    return "(Empty)";
                }
            }
        }

        #endregion

        #region Constructor

        public RotaryGaugeData()
        {
            SelectorID = 0;
            UnitLabelString = new StringInstanceSet();
            // New label sets go through the configuration's language check before first use.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(UnitLabelString);
        }

        #endregion

        #region Methods

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            // Only acts when a programming configuration exists and the mapped variable itself
            // changed.
            if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration != null && 
                entityProperty == VariableProperty)
            {
                var v = Variable.FindVariable(MappedVariable);
                if (v != null)
                {
                    var uCollection = v.InputUnit.ToUnitNames;

                    // Set unit to default when variable changes (either a different unit system or a different variable)
                    if (uCollection.Contains(v.InputUnit.UnitAbbr) && !uCollection.Contains(GaugeDataUnit))
                    {
                        GaugeDataUnit = v.InputUnit.UnitAbbr;
                    }

                }

                // Runs even when the unit was left unchanged or the variable was not found, so min
                // and max always follow the newly mapped variable.
                UpdateMaxMin();
            }

            if (entityProperty == MaximumGaugeValueProperty)
            {
                // Keep the tick value in sync for normal defaults
                if (previousValue != null && TickEndValue == (double)previousValue)
                {
                    TickEndValue = (double)value;
                }
            }

            if (entityProperty == MinimumGaugeValueProperty)
            {
                // Keep the tick value in sync for normal defaults
                if (previousValue != null && TickStartValue == (double)previousValue)
                {
                    TickStartValue = (double)value;
                }
            }

        }

        public override string ToString()
        {
            return "Selector Value " + SelectorID.ToString();
        }

        /// <summary>
        /// Overwrites min and max from the variable's simulation range. In the input unit the range
        /// is copied as is. Otherwise it is converted as value * Multiplier + PreMultipliedAdd and
        /// rounded to the nearest whole number, with Math.Round's default to-even midpoint rule.
        /// Example: 0..100 with 1.8 and 32 gives 32..212.
        /// </summary>
        public void UpdateMaxMin()
        {
            Variable gaugeVar = Variable.FindVariable(MappedVariable);
            if (gaugeVar != null)
            {
                if (GaugeDataUnit == gaugeVar.InputUnit.UnitAbbr)
                {
                    MinimumGaugeValue = gaugeVar.SimulationMin;
                    MaximumGaugeValue = gaugeVar.SimulationMax;
                }
                else
                {
                    // If no unit or conversion matches, min and max keep their previous values.
                    Unit unit = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Where(n => n == gaugeVar.InputUnit).FirstOrDefault();
                    if (unit != null)
                    {
                        UnitConversion conv = unit.Conversions.Where(n => n.ToUnit.UnitAbbr == GaugeDataUnit).FirstOrDefault();
                        if (conv != null)
                        {
                            MinimumGaugeValue = Math.Round(gaugeVar.SimulationMin * conv.Multiplier + conv.PreMultipliedAdd);
                            MaximumGaugeValue = Math.Round(gaugeVar.SimulationMax * conv.Multiplier + conv.PreMultipliedAdd);
                        }
                    }
                }
            }
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // A null serializer returns before the base call.
            if (serializer == null)
                return;

            base.SerializationStarted(serializer);

            if (serializer.Format == SerializerFormats.LargeDeviceFormat ||
                serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                // Cleared first, so an unmapped gauge is written with multiplier 0 and add 0,
                // while a mapped gauge with no conversion is written as identity (1, 0).
                GaugeDataMultiply = 0;
                GaugeDataPostAdd = 0;
                
                // Send the conversion information down with the output
                Variable v = Variable.FindVariable(MappedVariable);
                if (v != null)
                {
                    var unitConvert = GaugeDataUnit;

                    // The conversion here is looked up by the variable's DataType and the unit,
                    // while UpdateMaxMin searches the input unit's own Conversions list.
                    UnitConversion conversion = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion(v.DataType, unitConvert);
                    if (conversion != null)
                    {
                        // This is the value that we grab from unit conversion
                        GaugeDataPostAdd = conversion.PreMultipliedAdd;
                        GaugeDataMultiply = conversion.Multiplier;
                    }
                    else
                    {
                        GaugeDataPostAdd = 0;
                        GaugeDataMultiply = 1;
                    }
                }
            }
        }

        #endregion
    }
}
