/*
 * Shows one rotary gauge that holds several scale setups in GaugeDataValues and picks one of them
 * by the value of a selector variable. GetCurrentSelector reads that variable's current simulation
 * value, matches it against each setup's SelectorID and falls back to the first setup, so the
 * overridden scale, limit and simulation properties all read and write whichever setup is current.
 * The drawing steps emit tick marks, unit labels and images for every setup, each tagged with its
 * SelectorID. The images and strings of the setups are joined into the gauge's own lists and
 * handled on export, import and delete. The setups are also packed to bytes for some save formats
 * while a save runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation;

public class SmartRotaryGauge : RotaryGaugeBase, ISmartObject
{
    #region Entity Stuff

    public new static readonly EntityClass SmartRotaryGaugeClass = new EntityClass("SmartRotaryGauge");

    #region Properties

    /// <summary>
    /// Binds the gauge to the variable whose value chooses the active setup; read through the
    /// GaugeDataSelector property, which creates it on first use.
    /// </summary>
    public static readonly VariableMappingProperty GaugeDataSelectorProperty =
        new VariableMappingProperty(500, "GaugeDataSelector");

    /// <summary>
    /// Declared with new over the base property of the same name; it is saved only in
    /// ConfigToolFormat and is shown to users under Advanced Features.
    /// </summary>
    public new static readonly EntityProperty GaugeDataValuesProperty =
        new EntityProperty(501, "GaugeDataValues", "Smart Data Items", "Advanced Features")
        {
            SerializationType = SerializerFormats.ConfigToolFormat,
            DisplayOrdinal = 99,
            HelpText = "Allows you to specify more than one data variable to show in the gauge."
        };


    /// <summary>
    /// Holds the setups packed to bytes only while a save in the small device format or in
    /// ConfigToolFormat | LargeDeviceFormat runs; it is filled in SerializationStarted and cleared
    /// in SerializationCompleted.
    /// </summary>
    public static readonly EntityProperty GaugeDataValuesPackedProperty =
        new EntityProperty(502, "GaugeDataValuesPacked",
        SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);


    #endregion

    /// <summary>
    /// These scale, label and image properties are held per setup in GaugeDataValues, so they are
    /// filtered from the listed formats rather than saved on the gauge. Min, max and conversion
    /// values are filtered only from the ConfigToolFormat (XML) and the small device format.
    /// </summary>
    static SmartRotaryGauge()
    {
        SmartRotaryGaugeClass.AddPropertyFilterProperty(Gauge.MinimumGaugeValueProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat);
        SmartRotaryGaugeClass.AddPropertyFilterProperty(Gauge.MaximumGaugeValueProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat);
        SmartRotaryGaugeClass.AddPropertyFilterProperty(Gauge.ConversionMultiplyProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat);
        SmartRotaryGaugeClass.AddPropertyFilterProperty(Gauge.ConversionPostAddProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.SmallDeviceFormat);
        SmartRotaryGaugeClass.AddPropertyFilterProperty(RotaryGaugeBase.UnitLabelStringProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        SmartRotaryGaugeClass.AddPropertyFilterProperty(RotaryGaugeBase.MajorsProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        SmartRotaryGaugeClass.AddPropertyFilterProperty(RotaryGaugeBase.MinorsProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        SmartRotaryGaugeClass.AddPropertyFilterProperty(RotaryGaugeBase.TickStartValueProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        SmartRotaryGaugeClass.AddPropertyFilterProperty(RotaryGaugeBase.TickEndValueProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        SmartRotaryGaugeClass.AddPropertyFilterProperty(RotaryGaugeBase.DayImageProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        SmartRotaryGaugeClass.AddPropertyFilterProperty(RotaryGaugeBase.NightImageProperty, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
    }


    /// <summary>
    /// A constructor for the SmartRotaryGauge entity object
    /// </summary>
    public SmartRotaryGauge()
    {
    }

    public override void AddFonts(FontsList fonts)
    {
        // Checks the argument before handing it on; this gauge adds no fonts beyond those the base
        // collects.
        Arg.ValidateNotNull(nameof(fonts), fonts);
        base.AddFonts(fonts);
    }
    #endregion

    #region Converted Properties for Data Selector

    public override bool IncludeInProgramming
    {
        // The getter ignores any stored value and always reports true, while the setter still
        // forwards to the base; OnAddEditableProperty also hides this property from editing.
        get { return true; }
        set => base.IncludeInProgramming = value;
    }

    public override int Majors
    {
        get
        {
            // Like the other scale overrides, this reads the current setup and returns 0 when
            // there is none.
            var data = GetCurrentSelector();
            return data?.Majors ?? 0;
        }
        set
        {
            // With no current setup the assignment is dropped, so a value set before any setup
            // exists is lost.
            var data = GetCurrentSelector();
            if (data != null)
                data.Majors = value;
        }
    }

    public override int Minors
    {
        get
        {
            RotaryGaugeData data = GetCurrentSelector();
            return data?.Minors ?? 0;
        }

        set
        {
            var data = GetCurrentSelector();
            if (data != null)
                data.Minors = value;
        }
    }

    public override double TickStartValue
    {
        get
        {
            RotaryGaugeData data = GetCurrentSelector();
            return data?.TickStartValue ?? 0.0;
        }

        set
        {
            var data = GetCurrentSelector();
            if (data != null)
                data.TickStartValue = value;
        }
    }

    public override double TickEndValue
    {
        get
        {
            RotaryGaugeData data = GetCurrentSelector();
            return data?.TickEndValue ?? 0.0;
        }
        set
        {
            var data = GetCurrentSelector();
            if (data != null)
                data.TickEndValue = value;
        }
    }

    /// <summary>
    /// Gives -1 when no setup can be chosen, meaning the selector variable was not found or the
    /// collection is empty.
    /// </summary>
    public int CurrentSelectorID
    {
        get
        {
            RotaryGaugeData data = GetCurrentSelector();

            return data != null ? data.SelectorID : -1;
        }
    }

    public override double SimulationValue
    {
        get
        {
            double simValue = 0.0;
            var currentSelector = GetCurrentSelector();
            if (currentSelector != null)
            {
                // The raw simulated reading is taken from the selected setup's own limits, unit
                // and mapped variable, not from the gauge's base values.
                simValue = GetSimulationValue(currentSelector.MinimumGaugeValue,
                    currentSelector.MaximumGaugeValue,
                    currentSelector.GaugeDataUnit,
                    currentSelector.MappedVariable);
                // Turns the reading into the fraction of the range still left below the maximum,
                // e.g. min 0, max 100 and reading 25 give (100 - 25) / (100 - 0) = 0.75.
                double ratio = (currentSelector.MaximumGaugeValue - simValue) /
                    (currentSelector.MaximumGaugeValue - currentSelector.MinimumGaugeValue);
                // The double is narrowed to float and widened back by the return type, so the
                // result keeps only float precision.
                return (float)ratio;
            }

            return (float)simValue;
        }
    }

    /// <summary>
    /// Returns null only when the selector variable cannot be found or when no setup matches and
    /// the collection is empty; in every other case a setup is returned.
    /// </summary>
    RotaryGaugeData GetCurrentSelector()
    {
        // The selector mapping holds a variable reference, which is resolved here on each call, so
        // the current setup can change whenever the variable does.
        var selector =
            Variable.FindVariable(GaugeDataSelector.MappedVariable);
        if (selector != null)
        {
            //find the matching value if available
            RotaryGaugeData groupVal = GaugeDataValues.FirstOrDefault(x =>
                x.SelectorID == (DataSimulator.SimulationStarted
                    ? (int)selector.DynamicSimulationCurrentValue
                    : (int)selector.StaticSimulationCurrentValue));
            // An unmatched selector value falls back to the first setup, so the gauge still shows
            // a scale when the variable holds an unlisted value.
            if (groupVal == null && GaugeDataValues.Count > 0)
                return GaugeDataValues[0];
            return groupVal;
        }

        return null;
    }

    public override double MinimumGaugeValue
    {
        get
        {
            RotaryGaugeData data = GetCurrentSelector();
            return data?.MinimumGaugeValue ?? 0.0;
        }
        set
        {
            var data = GetCurrentSelector();
            if (data != null)
                data.MinimumGaugeValue = value;
        }
    }

    public override double MaximumGaugeValue
    {
        get
        {
            var data = GetCurrentSelector();
            return data?.MaximumGaugeValue ?? 0.0;
        }
        set
        {
            var data = GetCurrentSelector();
            if (data != null)
                data.MaximumGaugeValue = value;
        }
    }

    public override string DataGuid
    {
        get
        {
            // The data variable and unit always come from the first setup, whichever setup the
            // selector currently picks.
            if (GaugeDataValues.Count > 0)
                return GaugeDataValues[0].MappedVariable;
            return string.Empty;
        }
        set
        {
            if (GaugeDataValues.Count > 0)
                GaugeDataValues[0].MappedVariable = value;
        }
    }

    public override string ToUnitName
    {
        get
        {
            if (GaugeDataValues.Count > 0)
                return GaugeDataValues[0].GaugeDataUnit;
            return string.Empty;
        }
        set
        {
            // Setting either value on an empty collection is silently ignored.
            if (GaugeDataValues.Count > 0)
                GaugeDataValues[0].GaugeDataUnit = value;
        }
    }
    #endregion

    public override Image Icon => Properties.Resources.gauge_circleSmart;

    #region Overrides for Gauge Data Values
    public override List<ImageInstance> Images
    {
        get
        {
            //get list of base images
            var base_images = base.Images;
            // Each setup adds two entries, its day and its night image instance, after the base
            // images, with no check for empty values.
            foreach (RotaryGaugeData gaugeData in GaugeDataValues)
            {
                //day image
                base_images.Add(gaugeData.DayImageInstance);
                //night image
                base_images.Add(gaugeData.NightImageInstance);
            }

            return base_images;
        }
    }


    public override string TypeDescription => "Smart Rotary Gauge";


    public override List<StringInstanceSet> Strings
    {
        get
        {
            //get list of base strings
            var base_strings = base.Strings;

            // One unit label per setup is appended so that every setup's label takes part in the
            // string handling done with the base list.
            foreach (RotaryGaugeData gaugeData in GaugeDataValues)
            {
                //get unit label string
                base_strings.Add(gaugeData.UnitLabelString);
            }

            return base_strings;
        }
    }


    #endregion Overrides

    public VariableMappingEntityBaseSingle GaugeDataSelector
    {
        get
        {
            // A missing selector mapping is created and stored through the setter, so later reads
            // return the same object.
            var @field = GetValue<VariableMappingEntityBaseSingle>(GaugeDataSelectorProperty) ?? (GaugeDataSelector = new VariableMappingEntityBaseSingle());
            // Defaults are refreshed on each read while a display name exists, so renaming the
            // gauge changes the suggested variable name; e.g. "Smart Rotary Gauge" gives the name
            // "DataSelector.SmartRotaryGauge" before it is passed to Script.CreateIdentifier.
            if (DisplayName != null)
            {
                @field.DefaultGroupName = "SmartData";
                @field.DefaultVariableName = Script.CreateIdentifier("DataSelector." + DisplayName.Replace(" ", ""));
                @field.DefaultPersisted = true;
            }

            return @field;
        }
        set => SetValue(GaugeDataSelectorProperty, value);
    }

    /// <summary>
    /// The packed collection data
    /// </summary>
    public Byte[] GaugeDataValuesPacked
    {
        get => GetValue<byte[]>(GaugeDataValuesPackedProperty);
        set => SetValue(GaugeDataValuesPackedProperty, value);
    }


    /// <summary>
    /// A collection of RotaryGaugeData items
    /// that will be selected from using the SelectorVariable when the screen is rendered.
    /// </summary>
    public EntityCollection<RotaryGaugeData> GaugeDataValues
    {
        get => GetValue<EntityCollection<RotaryGaugeData>>(GaugeDataValuesProperty);
        set => SetValue(GaugeDataValuesProperty, value);
    }

    /// <summary>
    /// After the deserializer has completed
    /// </summary>
    /// <param name="entityDataSerializer"></param>
    /// <param name="element"></param>
    public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
    {
        base.DeserializationComplete(entityDataSerializer, element);
        // Clears the initially-invalid default after loading, as BuildDefaultGauge does for a new
        // gauge; the getter supplies a mapping if the loaded data had none.
        GaugeDataSelector.DefaultInitiallyInvalid = false;
    }

    #region Methods

    /// <summary>
    /// Generate the tickmarks
    /// </summary>
    /// <param name="modes"></param>
    protected override void GenerateTickMarks(DrawingMode modes)
    {
        // Tick marks are built for every setup, each with its own range and counts and tagged with
        // its SelectorID, rather than only for the current setup.
        foreach (RotaryGaugeData gaugeData in GaugeDataValues)
        {
            CreateTickMarks(modes, gaugeData.SelectorID, gaugeData.TickStartValue, gaugeData.TickEndValue,
                gaugeData.Majors, gaugeData.Minors);
        }
    }

    /// <summary>
    /// Generates the unit label
    /// </summary>
    /// <param name="modes"></param>
    protected override void GenerateUnitLabel(DrawingMode modes)
    {
        foreach (RotaryGaugeData gaugeData in GaugeDataValues)
        {
            // Setups whose label is missing or empty in the current language produce no text.
            if (gaugeData.UnitLabelString != null &&
                !String.IsNullOrEmpty(gaugeData.UnitLabelString.GetDisplayValue(CultureConfiguration.CurrentLanguage)))
            {
                CharacterMapRenderTransform characterMap = CultureConfiguration.GetCharacterMap(UnitLabelFontGroup, UnitLabelFontHeight, CultureConfiguration.CurrentLanguage);
                SizeF textMeasure = characterMap.MeasureString(gaugeData.UnitLabelString.GetDisplayValue(CultureConfiguration.CurrentLanguage));
                // Centres the text horizontally on the gauge and places its bottom UnitLabelDelta
                // below the top edge, less the part of the line below the baseline; the later +
                // GaugeRadius moves the origin from the centre to the top-left, e.g. radius 100
                // and text width 40 give X = -20 + 100 = 80.
                DrawingPoint point = new DrawingPoint((int)(-(textMeasure.Width / 2)),
                    (-1 * (int)GaugeRadius) + UnitLabelDelta - (characterMap.LineHeight - characterMap.Baseline));
                TextPrimitive text = new TextPrimitive
                {
                    DrawingMode = modes,
                    HorizontalTextAlignment = Alignment.Center,
                    VerticalTextAlignment = Alignment.Bottom,
                    Width = textMeasure.Width,
                    Height = textMeasure.Height,
                    TextValue = gaugeData.UnitLabelString,
                    NumericOnly = false,
                    ProgrammingText = false,
                    FillColor = ScreenObject.GetColor(modes, UnitLabelColorDay, UnitLabelColorNight),
                    FontGroup = UnitLabelFontGroup,
                    FontHeight = UnitLabelFontHeight,
                    WordWrapDisabled = true,
                    SelectorID = gaugeData.SelectorID,
                    X = (float)point.X + (float)GaugeRadius,
                    Y = (float)point.Y + (float)GaugeRadius
                };

                // A fully transparent label colour for the mode adds no text primitive at all.
                if (text.FillColor.A > 0)
                    Primitives.Add(text);
            }
        }
    }

    protected override void GenerateImage(DrawingMode modes)
    {
        foreach (RotaryGaugeData gaugeData in GaugeDataValues)
        {
            // Picks the day or night image to suit the drawing mode; a setup without an image for
            // that mode is skipped.
            ImageInstance imageInstance = ScreenObject.GetImage(modes, gaugeData.DayImageInstance, gaugeData.NightImageInstance);
            if (imageInstance == null) 
                continue;
            ImagePrimitive image = new ImagePrimitive { DrawingMode = modes, SelectorID = gaugeData.SelectorID };
            image.ImageValueInstance = imageInstance;
            // Centres the image on the gauge centre, then shifts it by the image offsets; with
            // integer halves, a 61-pixel width, offset 0 and radius 100 give X = -30 + 100 = 70.
            DrawingPoint point = new DrawingPoint((-1*(imageInstance.Width/2))+ImageDelta_X,(-1*(imageInstance.Height/2))+ImageDelta_Y);
            image.X = (float)point.X + (float)GaugeRadius;
            image.Y = (float)point.Y + (float)GaugeRadius;
            image.Width = imageInstance.Width;
            image.Height = imageInstance.Height;
            Primitives.Add(image);
        }

    }

    #endregion

    #region Export

    public override void BuildDefaultGauge()
    {
        // Gives the gauge an empty setup list and a new selector before the base setup runs, so
        // any use of the overridden properties or GaugeDataValues during that setup finds objects
        // to read rather than null.
        GaugeDataSelector = new VariableMappingEntityBaseSingle();
        GaugeDataValues = new EntityCollection<RotaryGaugeData>();
        base.BuildDefaultGauge();
        GaugeDataSelector.DefaultInitiallyInvalid = false;
        // Set last so that the default name stays in place, whatever the base setup assigned.
        this.DisplayName = "Smart Rotary Gauge";
    }

    protected override bool OnAddEditableProperty(PropertyEditInfo info)
    {
        Arg.ValidateNotNull(nameof(info), info);
        //smart group values
        if (info.PropertyName == GaugeDataValuesProperty.PropertyName)
            return true;


        //hidden
        if (info.PropertyName == DataGuidProperty.PropertyName
            || info.PropertyName == MinimumGaugeValueProperty.PropertyName
            || info.PropertyName == MaximumGaugeValueProperty.PropertyName
            || info.PropertyName == ToUnitNameProperty.PropertyName
            || info.PropertyName == TextGaugeBase.UnitLabelStringProperty.PropertyName
            || info.PropertyName == GaugeDataValuesPackedProperty.PropertyName
            || info.PropertyName == GaugeDataSelectorProperty.PropertyName)
            return false;

        if (info.PropertyName == IncludeInProgrammingProperty.PropertyName)
            return false;

        // The length properties are only relabelled and then passed on to the base like every
        // other property.
        if (info.PropertyName == MajorLengthProperty.PropertyName)
            info.PropertyLabel = "Majors - Length";
        if (info.PropertyName == MinorLengthProperty.PropertyName)
            info.PropertyLabel = "Minors - Length";
        return base.OnAddEditableProperty(info);
    }

    protected override void OnValidate(ValidationItemCollection validationItems,
        CancellationTokenSource cancellationTokenSource = null)
    {
        // With no collection to fill, validation is skipped, including the base checks.
        if (validationItems == null)
            return;

        // The base check runs without the cancellation source, so a cancel request given here
        // never reaches it.
        base.OnValidate(validationItems, null);

        foreach (RotaryGaugeData data in GaugeDataValues)
        {
            //skip the base ones
            if (GaugeDataValues.IndexOf(data) > 0)
            {
                if (data.MinimumGaugeValue == data.MaximumGaugeValue)
                    validationItems.Add(new ValidationError("The maximum and minimum for " + data.VariableDescription +
                                                            " should not be the same value", "Smart Rotary Gauge",
                        ErrorLevel.Warning, this));
            }
        }

        // A gauge whose selector maps no variable only gets a warning, since GetCurrentSelector
        // then returns null and the scale properties read as 0.
        if (String.IsNullOrEmpty(this.GaugeDataSelector.MappedVariable))
            validationItems.Add(new ValidationError("Selector variable is missing for " + this.DisplayName,
                "Smart Rotary Gauge", ErrorLevel.Warning, this));
    }

    public override void SerializationStarted(EntityDataSerializer serializer)
    {
        Arg.ValidateNotNull(nameof(serializer), serializer);
        base.SerializationStarted(serializer);
        // Only saves in the small device format or in ConfigToolFormat | LargeDeviceFormat get the
        // packed bytes; the ConfigToolFormat alone saves the collection itself.
        if (serializer.Format == SerializerFormats.SmallDeviceFormat || serializer.Format == (SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat))
        {
            // The formats are tested by equality, not as flags, so a format with any other bit
            // combination skips packing.
            List<Byte> packedValues = PackValues(serializer, GaugeDataValues);
            GaugeDataValuesPacked = packedValues.ToArray();
        }
    }

    public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
    {
        base.SerializationCompleted(entityDataSerializer);
        // Must use the same test as SerializationStarted so the packed bytes filled there are
        // dropped after the same saves and are not kept on the gauge.
        if (entityDataSerializer.Format == SerializerFormats.SmallDeviceFormat || entityDataSerializer.Format == (SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat))
        {
            GaugeDataValuesPacked = null;
        }
    }

    protected override void OnDelete()
    {
        // The selector mapping is an entity of its own and is deleted here after the base delete,
        // so it is not left behind once the gauge goes.
        base.OnDelete();
        ((IEntity)GaugeDataSelector).Delete();
    }

    public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
    {
        // The base export runs first; only the setup images wait on both arguments being present.
        base.PrepareForExport(package, validationitems);

        if (validationitems == null || package == null)
            return;

        // Each setup adds its day and night images to the package, so two entries are added per
        // setup.
        foreach (RotaryGaugeData gaugeData in GaugeDataValues)
        {
            package.ImageItems.Add(new ExportImageInfo(gaugeData.DayImageInstance));
            package.ImageItems.Add(new ExportImageInfo(gaugeData.NightImageInstance));

        }
    }
    

    public override void ImportItem(ExportPackage package, ExportImportItem exportItem,
        List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
    {
        // The base import runs first and fills this gauge; the images of each setup are then
        // loaded from the package into that setup's day and night properties.
        base.ImportItem(package, exportItem, reprocessItems, nameShifts);
        if (package == null)
            return;

        foreach (RotaryGaugeData gaugeData in GaugeDataValues)
        {
            ImageWidgetBase.LoadImage(package, gaugeData, RotaryGaugeData.DayImageProperty);
            ImageWidgetBase.LoadImage(package, gaugeData, RotaryGaugeData.NightImageProperty);
        }

    }

    #endregion
}
