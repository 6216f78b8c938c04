namespace IxtaTix.ObjectModel.GaugeInformation
{
    using CultureInformation;
    using Framework;
    using Programming;
    using System.Linq;

    /// <summary>
    /// Data for gauge information
    /// </summary>
    public class GaugeData : VariableMappingEntityBase, IHasName
    {
        /// <summary>
        /// Gauge data reader class
        /// </summary>
        public static readonly EntityClass GaugeDataClass = new EntityClass("GaugeData");

        /// <summary>
        /// Used to select one value from the variable when the variable is an array
        /// </summary>
        public static readonly EntityProperty SelectorIDProperty =
            new EntityProperty(215, "SelectorID");

        /// <summary>
        /// unit of Gauge Data
        /// </summary>
        public static readonly EntityProperty GaugeDataUnitProperty =
            new EntityProperty(216, "GaugeDataUnit", "Variable Unit", "(Visible Condition)")
            {
                SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
            };

        /// <summary>
        /// Scale of Gauge Data
        /// </summary>
        /// <remarks>
        /// This is generated exclusively for the purposes of serialization, and should not be
        /// expected to be valid in any other context. The value will be zero (and therefore ignored)
        /// in all cases other than when the object is undergoing serialization. Conversely, because
        /// it is only relevant for serialization, it is only serialized out, there is no corresponding
        /// in property.
        /// </remarks>
        public static readonly EntityProperty GaugeDataMultiplyProperty =
            new EntityProperty(218, "GaugeDataMultiply", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat)
            {
                IgnoreInChangeNotification = true
            };

        /// <summary>
        /// Offset of Gauge Data
        /// </summary>
        public static readonly EntityProperty GaugeDataPostAddProperty =
            new EntityProperty(219, "GaugeDataPostAdd", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat)
            {
                IgnoreInChangeNotification = true
            };

        /// <summary>
        /// Used to get from a maximum Gauge Data
        /// </summary>
        public static readonly EntityProperty MaximumGaugeValueProperty =
            new EntityProperty(220, "MaximumGaugeValue", "Value - Maximum", "Data Display");

        /// <summary>
        /// Used to get from a Minimum Gauge Data
        /// </summary>
        public static readonly EntityProperty MinimumGaugeValueProperty =
            new EntityProperty(221, "MinimumGaugeValue", "Value - Minimum", "Data Display");

        /// <summary>
        /// Used to get from a Gauge Data unit Label
        /// </summary>
        public static readonly EntityProperty UnitLabelStringProperty =
            new EntityProperty(222, "UnitLabelString");

        /// <summary>
        /// Used to get from a decimal places
        /// </summary>
        public static readonly EntityProperty DecimalPlacesProperty =
            new EntityProperty(223, "DecimalPlaces", "Decimal Places", "Data Display");

        /// <summary>
        /// Gets or sets the selctor id
        /// </summary>
        public int SelectorID
        {
            get
            {
                return this.GetValue<int>(GaugeData.SelectorIDProperty);
            }

            set
            {
                this.SetValue(GaugeData.SelectorIDProperty, value);
            }
        }


        /// <summary>
        /// Gets or sets the Gauge data Decimal Place
        /// </summary>
        public int DecimalPlaces
        {
            get
            {
                return this.GetValue<int>(GaugeData.DecimalPlacesProperty);
            }

            set
            {
                this.SetValue(GaugeData.DecimalPlacesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the scale of gauge data.
        /// </summary>
        public float GaugeDataMultiply
        {
            get
            {
                return this.GetValue<float>(GaugeData.GaugeDataMultiplyProperty);
            }

            set
            {
                this.SetValue(GaugeData.GaugeDataMultiplyProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the offset of gauge data.
        /// </summary>
        public float GaugeDataPostAdd
        {
            get
            {
                return this.GetValue<float>(GaugeData.GaugeDataPostAddProperty);
            }

            set
            {
                this.SetValue(GaugeData.GaugeDataPostAddProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the GaugeDataUnit.
        /// </summary>
        public string GaugeDataUnit
        {
            get
            {
                string unit = this.GetValue<string>(GaugeData.GaugeDataUnitProperty);
                // An empty or null stored unit reads back as "raw", so callers never see an empty
                // unit even before one has been chosen.
                return string.IsNullOrEmpty(unit) ? "raw" : unit;
            }

            set
            {
                this.SetValue(GaugeData.GaugeDataUnitProperty, value);
                // The display range is recalculated before the labels are overwritten, so Minimum
                // and Maximum always follow the newly chosen unit.
                UpdateMaxMin();

                // Every language instance of the unit label is replaced with the unit text, which
                // discards any per-language label that was typed in before.
                foreach (StringInstance si in UnitLabelString.StringInstances)
                {
                    si.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum gauge data
        /// </summary>
        public double MaximumGaugeValue
        {
            get
            {
                return this.GetValue<double>(GaugeData.MaximumGaugeValueProperty);
            }

            set
            {
                this.SetValue(GaugeData.MaximumGaugeValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Minimum gauge data
        /// </summary>
        public double MinimumGaugeValue
        {
            get
            {
                return this.GetValue<double>(GaugeData.MinimumGaugeValueProperty);
            }

            set
            {
                this.SetValue(GaugeData.MinimumGaugeValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the gauge data unit label
        /// </summary>
        public StringInstanceSet UnitLabelString
        {
            get
            {
                return GetValue<StringInstanceSet>(UnitLabelStringProperty);
            }
            set
            {
                SetValue(UnitLabelStringProperty, value);
            }
        }

        /// <summary>
        /// Gets a value that returns the display string for the unit label information
        /// </summary>
        /// <value>The unit label string display.</value>
        public string UnitLabelStringDisplay
        {
            get
            {
                // The label is read in the current designer language; if that language has no
                // text, "(Empty)" is shown instead of a blank.
                string unitLabel = UnitLabelString.GetDisplayValue(CultureInformation.CultureConfiguration.CurrentLanguage);
                return string.IsNullOrEmpty(unitLabel) ? "(Empty)" : unitLabel;
            }
        }

        /// <summary>
        /// Initializes a new instance of the GaugeData.
        /// </summary>
        public GaugeData()
        {
            SelectorID = 0; // selector index number initial is 0
            // The label set has to exist before VerifyLanguages runs, because the constructor
            // hands this same instance to it.
            UnitLabelString = new StringInstanceSet();

            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(UnitLabelString);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.</returns>
        public override string ToString()
        {
            return "Selector Value " + SelectorID.ToString();
        }

        /// <summary>
        /// Function called when the value of a property on the object changes.
        /// </summary>
        public override void NotifyPropertyChanged(
                EntityProperty entityProperty,
                object value,
                object previousValue,
                object reference = null)
        {
            // The base notification only runs when the reference changes; boxed values that are
            // equal but are different objects still count as a change.
            if (previousValue != value)
                base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            // If we are attaching the variable, see if the units are aligned and fix them if needed
            if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration != null &&
                entityProperty == Programming.VariableMappingEntityBase.VariableProperty)
            {
                Variable v = Variable.FindVariable(MappedVariable);

                if (v != null)
                {
                    var work = v.InputUnit.ToUnitNames;
                    // The unit is reset only when the gauge's current unit cannot be reached from
                    // the variable's input unit, so a valid unit the user chose is kept when the
                    // variable is reattached.
                    if (work.Contains(v.InputUnit.UnitAbbr) && !work.Contains(GaugeDataUnit))
                        GaugeDataUnit = v.InputUnit.UnitAbbr;
                }

                // This runs after any unit correction, so the range is calculated against the unit
                // that will actually be shown.
                UpdateMaxMin();
            }
        }

        /// <summary>
        /// Sets the display range from the mapped variable's simulation limits, converted into the
        /// gauge unit. If there is no variable or no matching conversion, the range is left as it
        /// was.
        /// </summary>
        public void UpdateMaxMin()
        {
            Variable gaugeVar = Variable.FindVariable(MappedVariable);
            if (gaugeVar != null)
            {
                // if gauge data unit and variable unit is same
                if (GaugeDataUnit == gaugeVar.InputUnit.UnitAbbr)
                {
                    MinimumGaugeValue = gaugeVar.SimulationMin;
                    MaximumGaugeValue = gaugeVar.SimulationMax;
                }
                else
                {
                    Unit variableUnit = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units
                        .Where(n => n == gaugeVar.InputUnit).FirstOrDefault();
                    if (variableUnit != null)
                    {
                        // Only the first conversion whose target abbreviation matches the gauge
                        // unit is used.
                        var pp = variableUnit.Conversions.Where(n => n.ToUnit.UnitAbbr == GaugeDataUnit).FirstOrDefault();
                        if (pp != null)
                        {
                            // Example: with SimulationMin 0, Multiplier 1.8 and PreMultipliedAdd
                            // 32, the minimum becomes 32. Results are rounded to whole numbers, so
                            // fractional limits are lost here even when DecimalPlaces is greater
                            // than zero.
                            MinimumGaugeValue = System.Math.Round((double)(gaugeVar.SimulationMin * pp.Multiplier + pp.PreMultipliedAdd));
                            MaximumGaugeValue = System.Math.Round((double)(gaugeVar.SimulationMax * pp.Multiplier + pp.PreMultipliedAdd));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notify the object that it is about to be serialized.
        /// </summary>
        /// <param name="serializer">The serializer handling the serialization process</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            if (serializer == null)
                return;

            base.SerializationStarted(serializer);

            if ((serializer.Format == SerializerFormats.LargeDeviceFormat) ||
                (serializer.Format == SerializerFormats.SmallDeviceFormat))
            {
                // Both values are zeroed first so that an unmapped gauge writes 0/0, which readers
                // treat as no conversion. This stops figures left over from an earlier
                // serialization from leaking into the output.
                GaugeDataMultiply = 0f;
                GaugeDataPostAdd = 0f;

                Variable v = Variable.FindVariable(MappedVariable);
                if (v != null)
                {
                    string u = GaugeDataUnit;
                    // This conversion is looked up by data type and unit name. The lookup differs
                    // from the one in UpdateMaxMin, so the exported factors can come from a
                    // different table than the displayed range.
                    UnitConversion conversion = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion(v.DataType, u);
                    if (conversion != null)
                    {
                        GaugeDataPostAdd = conversion.PreMultipliedAdd;
                        GaugeDataMultiply = conversion.Multiplier;
                    }
                    else
                    {
                        // When there is no conversion, an identity scaling of multiply 1 and add 0
                        // is written, so a mapped variable is still passed through unchanged.
                        GaugeDataPostAdd = 0f;
                        GaugeDataMultiply = 1f;
                    }
                }
            }
        }
    }
}
