/*
 * Base class for a screen gauge that is bound to a variable. Setting DataGuid or ToUnitName runs
 * UpdateMaxMin, which copies the variable's simulation range into MinimumGaugeValue and
 * MaximumGaugeValue, converting the range into the chosen unit where needed. The `importing` flag
 * turns that recomputation off while ImportItem rebinds the variable. GenerateUOMConversionData
 * stores the multiply and add factors that are written out, and GetSimulationValue applies the
 * same conversion to the simulated value, then smooths it and clamps it to a range.
 * PrepareForExport records the variable's name in ExternalKey, and ImportItem reads it back to
 * find the variable again by name.
 */
using System.Xml.Linq;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Threading;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Screen to represent a gauge on a screen
    /// </summary>
    public abstract class Gauge : PositionedObject
    {
        public readonly static EntityPointerProperty DataGuidProperty = new EntityPointerProperty(252, "DataGuid") { DisplayOrdinal=0, Label="Variable", Group = "Data", HelpText="Variable displayed by this gauge" };
        /// <summary>
        /// The editor limits Smoothing to the range 0.001 to 1; GetSimulationValue uses it as the
        /// fraction of the remaining gap covered on each call.
        /// </summary>
        public readonly static EntityProperty SmoothingProperty = new EntityProperty(253, "Smoothing", "Smoothing", "Data") {  DecimalPlaces = 3,  MaxValue = 1, MinValue =.001M, DisplayOrdinal = 4, HelpText="Prevents a gauge from moving rapidly by minimizing the amount of movement for each screen refresh.  Value is between 0.001 and 1.  A value of 1 indicates that the gauge moves to the new value each time it is drawn." };
        public readonly static EntityProperty ToUnitNameProperty = new EntityProperty(254, "ToUnitName", "Variable Unit", "Data") { DisplayOrdinal = 1, SerializationType = SerializerFormats.ConfigToolFormat, HelpText="Unit of Measure to convert the variable to prior to display" };
        /// <summary>
        /// The conversion factors serialize only to the ConfigToolFormat (XML) and large device
        /// formats, are rebuilt by GenerateUOMConversionData before writing, and are hidden from
        /// change notification and the editor.
        /// </summary>
        public readonly static EntityProperty ConversionMultiplyProperty = new EntityProperty(256, "ConversionMultiply", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { IgnoreInChangeNotification = true };
        public readonly static EntityProperty ConversionPostAddProperty = new EntityProperty(257, "ConversionPostAdd", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { IgnoreInChangeNotification = true };
        public readonly static EntityProperty MaximumGaugeValueProperty = new EntityProperty(258, "MaximumGaugeValue", "Maximum Value", "Data") { DisplayOrdinal = 3, DecimalPlaces = 2, MinValue = decimal.MinValue, MaxValue = decimal.MaxValue, HelpText="The maximum value the gauge will display" };
        public readonly static EntityProperty MinimumGaugeValueProperty = new EntityProperty(259, "MinimumGaugeValue", "Minimum Value", "Data") { DisplayOrdinal = 2, DecimalPlaces = 2, MinValue = decimal.MinValue, MaxValue = decimal.MaxValue, HelpText="The minimum value the gauge will display" };
        public readonly static EntityProperty ErrorDayColorProperty = new EntityProperty(260, "ErrorDayColor", "Day Blend Color", "Data Error") { IsAdvanced = true, HelpText = "Day Color used to blend with gauge colors when gauge is not recieving data", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public readonly static EntityProperty ErrorNightColorProperty = new EntityProperty(261, "ErrorNightColor", "Night Blend Color", "Data Error") { IsAdvanced = true, HelpText = "Night Color used to blend with gauge colors when gauge is not recieving data", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

        /// <summary>
        /// Holds the smoothed value between calls to GetSimulationValue and starts at 0, so
        /// smoothing ramps up from 0. With Smoothing 0.8 and a steady value of 100, the first call
        /// returns 80 and the second returns 96.
        /// </summary>
        private double lastDataValue = 0.0;

        public Color ErrorDayColor 
        {
            get 
            {
                return GetValue<Color>(ErrorDayColorProperty);
            }
            set
            {
                SetValue(ErrorDayColorProperty, value, false);
            }
        }

        public Color ErrorNightColor
        {
            get
            {
                return GetValue<Color>(ErrorNightColorProperty);
            }
            set
            {
                SetValue(ErrorNightColorProperty, value, false);
            }
        }

        /// <summary>
        /// Whether simulation is active for the displayed variable
        /// </summary>
        public bool SimulationActive 
        { 
            get 
            {
                Variable v = Variable.FindVariable(DataGuid);
                if (v == null)
                    return false;
                return v.SimulationActive;
            }
        }

        /// <summary>
        /// The maximum value in the gauge input validation rang
        /// </summary>
        public virtual double MaximumGaugeValue
        {
            get { return GetValue<double>(MaximumGaugeValueProperty); }
            set { SetValue(MaximumGaugeValueProperty, value, false); }
        }
        /// <summary>
        /// The minimum value in the gauge input validation range
        /// </summary>
        public virtual double MinimumGaugeValue
        {
            get { return GetValue<double>(MinimumGaugeValueProperty); }
            set { SetValue(MinimumGaugeValueProperty, value, false); }
        }

        public float ConversionMultiply
        {
            get
            {
                return GetValue<float>(ConversionMultiplyProperty);
            }
            set
            {
                SetValue(ConversionMultiplyProperty, value, false);
            }
        }

        public float ConversionPostAdd
        {
            get
            {
                return GetValue<float>(ConversionPostAddProperty);
            }
            set
            {
                SetValue(ConversionPostAddProperty, value, false);
            }
        }

        /// <summary>
        /// True only inside ImportItem, so that assigning DataGuid there does not make UpdateMaxMin
        /// overwrite the imported range.
        /// </summary>
        private bool importing = false;

        /// <summary>
        /// The data GUID this gauge displays
        /// </summary>
        public virtual string DataGuid
        {
            get { return GetValue<string>(DataGuidProperty); }
            set 
            { 
                SetValue(DataGuidProperty, value, false);

                // If the variable's own input unit is a valid target but the current ToUnitName is
                // not, the unit is reset to the input unit. That assignment also runs UpdateMaxMin
                // through the ToUnitName setter.
                var variable = Variable.FindVariable(value);
                if (variable != null)
                {
                    var list = variable.InputUnit.ToUnitNames;

                    if (list.Contains(variable.InputUnit.UnitAbbr) && !list.Contains(this.ToUnitName))
                    {
                        ToUnitName = variable.InputUnit.UnitAbbr;
                    }
                }

                // This runs even when no variable is found; UpdateMaxMin then leaves the range
                // unchanged.
                UpdateMaxMin();
            }
        }

        /// <summary>
        /// The current value in simulation mode,
        /// </summary>
        public virtual double SimulationValue 
        { 
            get 
            {
                // The base class always returns 0 because the property is virtual.
                return 0;
            }
        }

        /// <summary>
        /// How quickly the gauge moves between steps - the lower the value,  
        /// the slower the gauge will move between displayed steps
        /// </summary>
        public float Smoothing
        {
            get { return GetValue<float>(SmoothingProperty); }
            set { SetValue(SmoothingProperty, value, false); }
        }

        /// <summary>
        /// The units to convert the raw input into prior to comparison with the minimum and maximum IO
        /// </summary>
        public virtual string ToUnitName
        {
            get { return GetValue<string>(ToUnitNameProperty); }
            set 
            { 
                SetValue(ToUnitNameProperty, value, false);

                UpdateMaxMin();
            }
        }

        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();

            this.Smoothing = 0.8f;
            this.ErrorDayColor = Color.LightGray;
            this.ErrorNightColor = Color.LightGray;
            // Setting ToUnitName runs UpdateMaxMin before the two lines below, so the defaults of
            // 1 and 0 replace any range it may have derived.
            this.ToUnitName = string.Empty;
            this.MaximumGaugeValue = 1;
            this.MinimumGaugeValue = 0;
        }

        protected Gauge()
        {
        }

        /// <summary>
        /// Determines whether an edit property is offered
        /// </summary>
        /// <param name="info">edit property</param>
        /// <returns>true if the property is editable</returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info == null)
                return false;

            // The primitive data and the two conversion factors are derived values, so they are
            // never offered for editing.
            if (info.PropertyName == PrimitiveDataProperty.PropertyName)
                return false;

            if (info.PropertyName == ConversionMultiplyProperty.PropertyName || info.PropertyName == ConversionPostAddProperty.PropertyName)
            {
                return false;
            }

            // On platforms with the large device format smoothing and the night and error blend
            // colors are not offered, and the lone day color is shown as "Color".
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                if (info.PropertyName == SmoothingProperty.PropertyName)
                    return false;

                if (info.PropertyLabel.Contains("Night") || info.PropertyName == ErrorNightColorProperty.PropertyName || info.PropertyName == ErrorDayColorProperty.PropertyName)
                    return false;

                // With the night and error colors hidden, the remaining "Day" label is renamed
                // "Color" on the info object the caller receives.
                if (info.PropertyLabel == "Day")
                    info.PropertyLabel = "Color";
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Complete deserialization
        /// </summary>
        /// <param name="entityDataSerializer">Serialiization engine</param>
        /// <param name="element">Data Element</param>
        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);

            // A day color equal to Color.Empty means no blend color was loaded. Both colors are
            // then set to LightGray, the same default BuildDefaultGauge uses, and the night color
            // is replaced even if it had a value.
            if (this.ErrorDayColor.ToArgb() == Color.Empty.ToArgb())
            {
                this.ErrorDayColor = Color.LightGray;
                this.ErrorNightColor = Color.LightGray;
            }
        }

        /// <summary>
        /// Derived objects override this so they can validate themselves
        /// </summary>
        /// <param name="validationItems">list of items to add errors to, if relevant</param>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            // With no collection to report into, no checks run at all.
            if (validationItems != null)
            {
                Variable variable = Variable.FindVariable(this.DataGuid);

                if (variable == null)
                    validationItems.Add(new ValidationError("No Parameter selected for the gauge " + this.DisplayName, this.DisplayName, ErrorLevel.Error, this));

                // The variable's DataType is used as the source unit name, so a conversion is
                // looked up only when it differs from ToUnitName.
                if (variable != null && variable.DataType != ToUnitName)
                {
                    string toUnitName = this.ToUnitName;

                    UnitConversion conversion = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion(variable.DataType, toUnitName);

                    if (conversion == null)
                        validationItems.Add(new ValidationError("Could not find a unit conversion factor for this gauge: " + this.DisplayName + ". Ensure that the Variable Unit is correct.", this.DisplayName, ErrorLevel.Error, this));
                }
            }
        }


        /// <summary>
        /// Generates the wire data for this screen
        /// </summary>
        internal override void GenerateUOMConversionData()
        {
            base.GenerateUOMConversionData();

            // The factors are cleared first, so a gauge with no variable writes 0 for both.
            this.ConversionMultiply = 0;
            this.ConversionPostAdd = 0;

            Variable v = Variable.FindVariable(DataGuid);

            if (v != null)
            {
                string toUnitName = this.ToUnitName;
                UnitConversion conversion = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion(v.DataType, toUnitName);

                // For example, a Multiplier of 1.8 and a PreMultipliedAdd of 32 turn a raw value
                // of 100 into 212 on the device.
                if (conversion != null)
                {
                    ConversionPostAdd = (float)conversion.PreMultipliedAdd;
                    ConversionMultiply = (float)conversion.Multiplier;
                }
                else
                {
                    // When no conversion exists, identity factors (multiply 1, add 0) pass the raw
                    // value through unchanged.
                    ConversionPostAdd = 0;
                    ConversionMultiply = 1;
                }
            }
        }

        /// <summary>
        /// Gets the simulation value
        /// </summary>
        /// <param name="min">minimum raw value</param>
        /// <parm name="max">maximum raw value</param>
        /// <param name="toUnitName">Variable Unit</param>
        /// <param name="variableGuid">variable Guid</param>
        /// <returns>The simulation value</returns>
        protected double GetSimulationValue(double min, double max, string toUnitName, string variableGuid)
        {
            Variable variable = Variable.FindVariable(variableGuid);
            double simulationValue = 0;

            if (variable == null)
                return simulationValue;

            // While the simulator runs, the dynamic value is used; otherwise the static value is
            // used.
            if (DataSimulator.SimulationStarted)
            {
                simulationValue = variable.DynamicSimulationCurrentValue;
            }
            else
            {
                simulationValue = variable.StaticSimulationCurrentValue;
            }

            var conversion = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion(variable.DataType, toUnitName);
            // The order is multiply first, then add, matching GenerateUOMConversionData. For
            // example, 10 × 1.8 + 32 = 50.
            if (conversion != null)
                simulationValue = (simulationValue * conversion.Multiplier) + conversion.PreMultipliedAdd;

            // Smoothing happens only during a running simulation and when Smoothing is below 1.
            // Each call moves lastDataValue by Smoothing times the gap: from 50 toward 100 with
            // 0.5, it goes to 75.
            if (DataSimulator.SimulationStarted && Smoothing < 1f)
            {
                if (simulationValue > lastDataValue)
                    lastDataValue += (simulationValue - lastDataValue) * this.Smoothing;
                else if (simulationValue < lastDataValue)
                    lastDataValue -= (lastDataValue - simulationValue) * this.Smoothing;

                simulationValue = lastDataValue;
            }

            // The clamp is applied after smoothing, so the stored lastDataValue itself may lie
            // outside min and max.
            if (simulationValue > max)
                return max;

            if (simulationValue < min)
                return min;

            return simulationValue;
        }


        private void UpdateMaxMin()
        {
            // Skipped during ImportItem so that rebinding the variable keeps the imported range.
            if (importing)
                return;

            var gaugeVar = Variable.FindVariable(DataGuid);

            // A variable whose simulation min equals its max gives no usable range, so nothing is
            // changed.
            if (gaugeVar != null && gaugeVar.SimulationMin != gaugeVar.SimulationMax)
            {
                // When the gauge shows the variable's input unit, the simulation range is copied
                // as it is.
                if (this.ToUnitName == gaugeVar.InputUnit.UnitAbbr)
                {
                  this.MinimumGaugeValue = (double)gaugeVar.SimulationMin;
                  this.MaximumGaugeValue = (double)gaugeVar.SimulationMax;
                }
                else
                {
                    // The conversion is taken from the culture unit equal to the variable's input
                    // unit, choosing the conversion whose target abbreviation matches ToUnitName.
                    var convert = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Where(n => n == gaugeVar.InputUnit).FirstOrDefault();

                    if (convert != null)
                    {
                        var conversion = convert.Conversions.Where(n => n.ToUnit.UnitAbbr == this.ToUnitName).FirstOrDefault();

                        if (conversion != null)
                        {
                          // Converted limits are rounded to whole numbers with Math.Round's
                          // default midpoint-to-even rule. For example, a range of 0 to 100 with
                          // multiplier 1.8 and add 32 becomes 32 to 212. If no conversion matches,
                          // the limits stay as they were.
                          this.MinimumGaugeValue = Math.Round((double)((gaugeVar.SimulationMin * conversion.Multiplier) + (double)conversion.PreMultipliedAdd));
                          this.MaximumGaugeValue = Math.Round((double)((gaugeVar.SimulationMax * conversion.Multiplier) + (double)conversion.PreMultipliedAdd));
                        }
                    }
                }

                // Rotary gauges copy the limits into their tick range and recount the major ticks.
                // This happens even when no conversion was found, as long as the simulation range
                // is not degenerate.
                if (this is RotaryGaugeBase)
                {
                    RotaryGaugeBase gauge = this as RotaryGaugeBase;

                    gauge.TickStartValue = this.MinimumGaugeValue;
                    gauge.TickEndValue = this.MaximumGaugeValue;

                    gauge.Majors = gauge.FindNumberOfMajorTicksWithLabels();
                }
            }
        }

        /// <summary>
        /// Generates the GUI's back buffer (to be "plotted to the screen")
        /// </summary>
        /// <param name="mode">Graphics context (day/night)</param>
        public sealed override void GenerateDrawingPrimitives(DrawingMode mode, int currentFrame)
        {
            // The base call builds Primitives first. Every primitive is then flagged active
            // according to SimulationActive and given the error blend color for its day or night
            // mode.
            base.GenerateDrawingPrimitives(mode, currentFrame);

            foreach (ScreenPrimitive primitive in Primitives)
            {
                primitive.DrawActive = this.SimulationActive;
                primitive.BlendColor = primitive.DrawingMode.HasFlag(DrawingMode.Day) ? this.ErrorDayColor : this.ErrorNightColor;
            }
        }

        /// <summary>
        /// Prepare all publication and data items for export
        /// </summary>
        /// <param name="package">The package to export to</param>
        /// <param name="validationitems">Any validation errors</param>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // When either argument is null, the method returns without calling the base export.
            if (package == null)
                return;

            if (validationitems == null)
                return;

            base.PrepareForExport(package, validationitems);

            var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(value => value.GuidAsString == DataGuid).FirstOrDefault();
            if (variable != null)
            {
                // The variable's name is stored between DataVar tags; ImportItem parses it back
                // when the guid is not found.
                this.ExternalKey = "<DataVar>" + variable.Name + "</DataVar>";
                // An Info-level item records that the export depends on this variable.
                validationitems.Add(new ValidationError("A Widget is dependent on the variable " + variable.Name, "Export", ErrorLevel.Info, variable));
            }
        }

        /// <summary>
        /// Import an item from publishing
        /// </summary>
        /// <param name="package">The export package being open</param>
        /// <param name="exportItem">The export item containing the object being imported</param>
        /// <param name="reprocessItems">A list of items that need to be reprocessed</param>
        /// <param name="nameShifts">Name shifts that have occurred during serialization</param>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            Arg.ValidateNotNull("package", package);

            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // The flag is set after the base import, so only the DataGuid changes below are
            // shielded from UpdateMaxMin.
            importing = true;

            var varList = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(n => n.GuidAsString == this.DataGuid);
            // Rebinding is attempted only when DataGuid does not match a variable in the current
            // configuration.
            if (varList.FirstOrDefault() == null)
            {
                // If the package itself carries the variable as a secondary item, the guid is kept
                // and the method returns early, clearing the flag first.
                if (package.SecondaryItems.Where(n => n.GuidAsString == this.DataGuid).FirstOrDefault() is Variable)
                {
                    importing = false;
                    return;
                }

                if (!string.IsNullOrEmpty(this.ExternalKey))
                {
                    // endIndex is a length, not a position. For "<DataVar>Speed</DataVar>", the
                    // start is 9, the closing tag is at 14, and the length is 5, which yields
                    // "Speed".
                    int startIndex = this.ExternalKey.IndexOf("<DataVar>") + "<DataVar>".Length;
                    int endIndex = this.ExternalKey.IndexOf("</DataVar>") - startIndex;

                    // A length of zero or less clears the binding. A name that matches no variable
                    // leaves DataGuid unchanged.
                    if (endIndex > 0)
                    {
                        var name = this.ExternalKey.Substring(startIndex, endIndex);
                        var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(n => n.Name == name).FirstOrDefault();

                        if (variable != null)
                            this.DataGuid = variable.GuidAsString;
                    }
                    else
                    {
                        this.DataGuid = string.Empty;
                    }
                }
                else
                {
                    this.DataGuid = string.Empty;
                }
            }

            importing = false;
        }
    }
}
