/*
 * Defines two map overlay widgets that sit on a gauge. One draws a single image stretched to its
 * box. The other draws a bracket-shaped scale bar with a text label. Both keep their settings in
 * static EntityProperty descriptors, read and written through GetValue and SetValue, and both feed
 * the drawing engine by appending primitives to Primitives in OnGenerateDrawingPrimitives. Editor
 * visibility is shaped by GetEditableProperties and OnAddEditableProperty. The compass widget
 * carries its image through export and import, while the scale widget registers font glyphs in
 * AddFonts and computes unit conversion factors when serialized for device formats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// A compass display
    /// </summary>
    public class MapCompassWidget : PositionedObject
    {
        /// <summary>
        /// Entity class descriptor for the compass widget, keyed by the type name.
        /// </summary>
        public static readonly EntityClass ApplicationWidgetClass = new(nameof(MapCompassWidget));

        /// <summary>
        /// The image is stored as a GUID string and is serialized only in the ConfigTool and
        /// LargeDevice formats, so SmallDevice output does not carry it.
        /// </summary>
        public static readonly EntityImageIdProperty ImageProperty = new(404, "Image")
        {
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
            HelpText = "Image showing north."
        };

        public override GripType GripType => GripType.All;
        public override string TypeDescription => "Map Compass Widget";
        public override Image Icon => Resources.map_magnify;

        public string Image
        {
            // Holds the GUID string that ImageInstance uses as its image cache key and that the
            // ImageInstance setter writes.
            get => GetValue<string>(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public ImageInstance ImageInstance
        {
            // Resolves the stored GUID through the current configuration's image cache on every
            // read, so the result reflects the cache at call time rather than an object held by
            // the widget.
            get => ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[Image];
            set
            {
                // A null value is ignored, so assigning null leaves the previously chosen image in
                // place.
                if (value != null)
                {
                    Image = value.GuidAsString;
                }
            }
        }

        public override List<ImageInstance> Images
        {
            get
            {
                // Extends the base list with this widget's resolved image so that anything
                // gathering images from the widget sees it.
                var result = base.Images;
                result.Add(ImageInstance);

                return result;
            }
        }

        public override List<StringInstanceSet> Strings => base.Strings;

        /// <summary>
        /// Bounds are built directly from the stored position and size.
        /// </summary>
        public override Rectangle Bounds => new Rectangle(X, Y, Width, Height);

        /// <summary>
        ///  Sets the bounds of this object
        /// </summary>
        /// <param name="width">the new width of the gauge</param>
        /// <param name="height">the new height of the gauge</param>
        public override void SetBounds(int width, int height)
        {
            // Only the size changes here; X and Y stay where they are.
            Height = height;
            Width = width;
        }

        /// <summary>
        /// Builds a default gauge
        /// </summary>
        public override void BuildDefaultGauge()
        {
            // The base defaults run first, so the 50 by 50 size and the display name set
            // afterwards override whatever the base assigned.
            base.BuildDefaultGauge();
            Width = 50;
            Height = 50;
            DisplayName = "Map Compass Widget";
        }

        /// <summary>
        /// Construtor. Initializes instance.
        /// </summary>
        public MapCompassWidget()
        {
            // Touch support is switched off for every compass instance at construction.
            SupportsTouch = false;
        }

        /// <summary>
        /// Pull all references for this object into package
        /// </summary>
        /// <param name="package">The export package to pull references into</param>
        /// <param name="validationitems">Validation items are generated in this method to help to user to identify unexportable items</param>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // The package is checked before the base call, so a null package throws before any
            // base export work starts.
            Framework.Utility.Arg.ValidateNotNull("package", package);
            // After the base pulls in its own references, the resolved compass image is added to
            // the package's image list so it travels with the exported widget.
            base.PrepareForExport(package, validationitems);
            package.ImageItems.Add(new ExportImageInfo(ImageInstance));
        }

        /// <summary>
        /// Import an item into the system
        /// </summary>
        /// <param name="package">Items package with this item</param>
        /// <param name="exportItem">The object extracted from the package</param>
        /// <param name="reprocessItems">Items to reprocess after this import step</param>
        /// <param name="nameShifts">Renamed item maps</param>
        public override void ImportItem(
            ExportPackage package,
            ExportImportItem exportItem,
            List<EntityBase> reprocessItems,
            Dictionary<string, string> nameShifts)
        {
            // The base import runs first; LoadImage then restores the image referenced by
            // ImageProperty from the package into this widget.
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            ImageWidgetBase.LoadImage(package, this, ImageProperty);
        }

        /// <summary>
        /// Called when read only parts of the object are displayed
        /// </summary>
        /// <param name="info">The property we're tinkering with</param>
        /// <returns>true if you want the edit attribute to exist</returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            Framework.Utility.Arg.ValidateNotNull("info", info);

            // The raw GUID-string Image property is hidden from the editor, and the ImageInstance
            // entry added in GetEditableProperties takes its place.
            if (info.PropertyName == ImageProperty.PropertyName)
            {
                return false;
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Returns the list of all fields that can be seen and edited by the editor
        /// </summary>
        /// <returns>return the list compatible with the edit UI info list</returns>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            List<PropertyEditInfo> result = base.GetEditableProperties();
            // Adds an editor entry bound by name to ImageInstance and typed as ImageInstance, so
            // the editor works with image objects while the Image property keeps only the GUID.
            result.Add(new PropertyEditInfo
            {
                PropertyName = nameof(ImageInstance),
                PropertyLabel = "Compass Image",
                PropertyGroup = "Map Data",
                PropertyType = typeof(ImageInstance),
                HelpText = "The image to display to represent the compass rose"
            });
            return result;
        }

        /// <summary>
        /// To generate the gauge image we have to have to deliver primitives to
        /// the engine for drawing. Each overloaded object will implment this method -
        /// for example a text label will generate a string
        /// </summary>
        /// <param name="modes">Desitnations for this drawing</param>
        /// <param name="currentFrame">The frame being drawn</param>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // Each call builds one image primitive whose source is the image resolved from the
            // cache at this moment.
            ImagePrimitive primitive = new ImagePrimitive
            {
                DrawingMode = modes,
                ImageValueInstance = ImageInstance
            };

            // The primitive is added when the image is not ImageInstance.Empty. It is also added
            // whenever the parent is not a ContainerWidget, and in that case an empty image is
            // added too.
            if ((primitive.ImageValueInstance != ImageInstance.Empty && primitive != null)
                || !(Parent is ContainerWidget))
            {
                // Scale factors stretch the image's native size to the widget box. For example, a
                // 100 by 200 image in the default 50 by 50 box gives XScale 0.5 and YScale 0.25,
                // while the primitive's Width and Height stay at the native 100 and 200.
                primitive.XScale = (float)Width / primitive.ImageValueInstance.Width;
                primitive.YScale = (float)Height / primitive.ImageValueInstance.Height;
                primitive.Width = primitive.ImageValueInstance.Width;
                primitive.Height = primitive.ImageValueInstance.Height;
                Primitives.Add(primitive);
            }
        }
    }

    /// <summary>
    /// This object displays a configurable UI scale bar with a configurable label.
    /// </summary>
    public class MapScaleWidget : PositionedObject
    {
        /// <summary>
        /// Entity class descriptor for the scale widget, keyed by the type name.
        /// </summary>
        public static readonly EntityClass MapScaleWidgetClass = new(nameof(MapScaleWidget));

        public static readonly EntityProperty TextColorProperty = new(402, nameof(TextColor), "Text Color", "Display")
        {
            DisplayOrdinal = 99,
            HelpText = "Text color ",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty LineColorProperty = new(403, nameof(LineColor), "Line Color", "Display")
        {
            DisplayOrdinal = 99,
            HelpText = "Line color ",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// In the editor the font height is limited to 4 through 100 with no decimal places;
        /// BuildDefaultGauge starts it at 12.
        /// </summary>
        public static readonly EntityProperty FontHeightProperty = new(406, nameof(FontHeight), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            Label = "Font Height",
            Group = "Scaling Font",
            DecimalPlaces = 0,
            MaxValue = 100,
            MinValue = 4,
            HelpText = "Font Group to use for drawing the scaling text"
        };

        /// <summary>
        /// Stores the GUID string of a font group, which AddFonts resolves with FindByKey.
        /// </summary>
        public static readonly FontGroupProperty FontGroupProperty = new(407, nameof(FontGroup))
        {
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
            Label = "Font Group",
            Group = "Scaling Font",
            HelpText = "Font Height to use for drawing the scaling text"
        };

        public static readonly EntityProperty ScalingLineWidthProperty = new(412, nameof(ScalingLineWidth), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            Label = "Scaling Line Width",
            Group = "Scaling",
            HelpText = "Width of the the scaling bar lines"
        };

        /// <summary>
        /// A multi-language string set. Every entry feeds AddFonts, and the first entry's Value
        /// follows "0.0 " in the drawn text.
        /// </summary>
        public static readonly EntityProperty ScalingLabelTextProperty = new(415, nameof(ScalingLabelText), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            Label = "Scaling Label",
            Group = "Scaling",
            HelpText = "Multi-Language text value to display under tje scaling bar"
        };

        public static readonly EntityProperty DecimalsProperty = new(418, nameof(Decimals), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            Label = "Decimals",
            Group = "Scaling",
            HelpText = "Number of decimal places to show in scaling display"
        };

        /// <summary>
        /// Holds the GUID string of a unit as picked from the drop-down built in
        /// OnAddEditableProperty; SerializationStarted maps it back to that unit's abbreviation.
        /// </summary>
        public static readonly EntityProperty ScalingUnitIDProperty = new(424, nameof(ScalingUnitID), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            Label = "Scaling Units",
            Group = "Scaling"
        };

        /// <summary>
        /// The two conversion values are serialized only for the large and small device
        /// formats. SerializationStarted recomputes them from the unit for those formats, so they
        /// are never user settings.
        /// </summary>
        public static readonly EntityProperty ConversionMultiplyProperty = new(437, nameof(ConversionMultiply), SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        public static readonly EntityProperty ConversionPostAddProperty = new(438, nameof(ConversionPostAdd), SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);


        /// <summary>
        /// The four drop-shadow settings are marked advanced. ShadowX and ShadowY shift both the
        /// shadow lines and the text shadow.
        /// </summary>
        public static readonly EntityProperty ShowDropShadowProperty = new(439, nameof(ShowDropShadow), "Show Shadow", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 1,
            HelpText = "Shows a drop shadow under the text",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty ShadowColorProperty = new(440, nameof(ShadowColor), "Shadow Color", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "Color of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty ShadowXProperty = new(441, nameof(ShadowX), "Shadow X Offset", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "X Offset Of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public static readonly EntityProperty ShadowYProperty = new(442, nameof(ShadowY), "Shadow Y Offset", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "Y Offset Of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public Color TextColor
        {
            get => GetValue<Color>(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color LineColor
        {
            get => GetValue<Color>(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }

        public bool ShowDropShadow
        {
            get => GetValue<bool>(ShowDropShadowProperty);
            set => SetValue(ShowDropShadowProperty, value);
        }

        public Color ShadowColor
        {
            get => GetValue<Color>(ShadowColorProperty);
            set => SetValue(ShadowColorProperty, value);
        }

        public int ShadowX
        {
            get => GetValue<int>(ShadowXProperty);
            set => SetValue(ShadowXProperty, value);
        }

        public int ShadowY
        {
            get => GetValue<int>(ShadowYProperty);
            set => SetValue(ShadowYProperty, value);
        }

        public override GripType GripType => GripType.All;
        public override string TypeDescription => "Map Widget";
        public override Image Icon => Resources.map_measurement;

        public string FontGroup
        {
            get => GetValue<string>(FontGroupProperty);
            set => SetValue(FontGroupProperty, value);
        }

        public int FontHeight
        {
            get => GetValue<int>(FontHeightProperty);
            set => SetValue(FontHeightProperty, value);
        }

        public int ScalingLineWidth
        {
            get => GetValue<int>(ScalingLineWidthProperty);
            set => SetValue(ScalingLineWidthProperty, value);
        }

        public string ScalingUnitID
        {
            get => GetValue<string>(ScalingUnitIDProperty);
            set => SetValue(ScalingUnitIDProperty, value);
        }

        public StringInstanceSet ScalingLabelText
        {
            get => GetValue<StringInstanceSet>(ScalingLabelTextProperty);
            set => SetValue(ScalingLabelTextProperty, value);
        }

        public int Decimals
        {
            get => GetValue<int>(DecimalsProperty);
            set => SetValue(DecimalsProperty, value);
        }

        /// <summary>
        /// Adds the label set to the base strings so its translations are gathered with the
        /// widget's other text.
        /// </summary>
        public override List<StringInstanceSet> Strings
        {
            get
            {
                var result = base.Strings;
                result.Add(ScalingLabelText);

                return result;
            }
        }

        public float ConversionMultiply
        {
            get => GetValue<float>(ConversionMultiplyProperty);
            set => SetValue(ConversionMultiplyProperty, value);
        }

        public float ConversionPostAdd
        {
            get => GetValue<float>(ConversionPostAddProperty);
            set => SetValue(ConversionPostAddProperty, value);
        }


        /// <summary>
        /// Builds a default gauge
        /// </summary>
        public override void BuildDefaultGauge()
        {
            // Base defaults run first; every value after it replaces what the base set.
            base.BuildDefaultGauge();
            DisplayName = "Map Scale Widget";
            Height = 25;
            Width = 100;
            ScalingLabelText = new StringInstanceSet();
            // The new label set is passed to the culture configuration's VerifyLanguages right
            // after it is created, before any other default is applied.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(ScalingLabelText);
            FontHeight = 12;
            ScalingLineWidth = 1;
            Decimals = 1;
            // The default font group is stored by its GUID string, the same key form AddFonts
            // looks up.
            FontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;
            ScalingUnitID = "m";
            ShadowX = 3;
            ShadowY = 3;
            ShadowColor = Color.Gray;
            LineColor = Color.Black;
        }

        /// <summary>
        /// Construtor. Initializes instance.
        /// </summary>
        public MapScaleWidget()
        {
        }

        public override Rectangle Bounds => new Rectangle(X, Y, Width, Height);

        /// <summary>
        ///  Sets the bounds of this object
        /// </summary>
        /// <param name="width">the new width of the gauge</param>
        /// <param name="height">the new height of the gauge</param>
        public override void SetBounds(int width, int height)
        {
            Height = height;
            Width = width;
        }

        /// <summary>
        /// Adds dynamic fonts for this object
        /// </summary>
        /// <param name="fonts">The fonts list to add to</param>
        public override void AddFonts(FontsList fonts)
        {
            // Validated first, so a null list throws before any text is collected.
            Framework.Utility.Arg.ValidateNotNull("fonts", fonts);

            var textCollection = new Dictionary<string, string>();
            // Starts from the label's text for each language, keyed by language name.
            CultureConfiguration.GetStrings(ScalingLabelText, textCollection);

            foreach (Language language in ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages)
            {
                // Digits and the decimal point are added for every language so that the font glyph
                // set covers the numeric part of texts such as "0.0 m".
                string localText = "0123456789.";

                if (!string.IsNullOrEmpty(localText.Trim()))
                {
                    if (textCollection.ContainsKey(language.Name))
                    {
                        // A language that already has label text gets the digits appended; a
                        // language without label text gets the digits alone.
                        textCollection[language.Name] += localText;
                    }
                    else
                    {
                        textCollection[language.Name] = localText;
                    }
                }
            }

            // Every configured language produces an entry, so a font is added whenever at least
            // one language exists. The font group is found by its stored GUID key and cast with
            // as.
            if (textCollection.Count > 0)
            {
                fonts.Add(ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.FindByKey(FontGroup) as
                    FontGroup,
                    FontHeight,
                    false,
                    textCollection);
            }
        }

        /// <summary>
        /// Called when read only parts of the object are displayed
        /// </summary>
        /// <param name="info">The property we're tinkering with</param>
        /// <returns>true if you want the edit attribute to exist</returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            Framework.Utility.Arg.ValidateNotNull("info", info);

            // Both conversion values are hidden because SerializationStarted overwrites them on
            // every device-format save.
            if (info.PropertyName == ConversionMultiplyProperty.PropertyName ||
                info.PropertyName == ConversionPostAddProperty.PropertyName)
            {
                return false;
            }
            else if (info.PropertyName == ScalingUnitIDProperty.PropertyName)
            {
                ConfigListItemCollection unitList = new ConfigListItemCollection();

                // The DataType of the variable named "Maps.Scale" is the abbreviation that
                // candidate units are matched against; if that variable does not exist, the
                // drop-down stays empty.
                Variable variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables
                .FirstOrDefault(x => x.Name == "Maps.Scale");

                if (variable != null)
                {
                    foreach (var unit in ConfigurationService.CurrentConfiguration.CultureConfiguration.Units)
                    {
                        // A unit is listed when its own abbreviation equals that type, and once
                        // more for each of its conversions whose target unit has that
                        // abbreviation. Each entry pairs the abbreviation as label with the GUID
                        // string that ScalingUnitID stores.
                        if (unit.UnitAbbr == variable.DataType)
                        {
                            unitList.Add(unit.UnitAbbr, unit.GuidAsString);
                        }
                        foreach (var conv in unit.Conversions)
                        {
                            if (conv.ToUnit != null && conv.ToUnit.UnitAbbr == variable.DataType)
                            {
                                unitList.Add(unit.UnitAbbr, unit.GuidAsString);
                            }
                        }
                    }
                }

                // The hyperlink flag and the drop-down values are set even when the list is empty.
                info.Hyperlink = true;
                info.UpdateDropDownValues(unitList);
            }
            // Every property not hidden above, ScalingUnitID included, is finally decided by the
            // base.
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// To generate the gauge image we have to have to deliver primitives to
        /// the engine for drawing. Each overloaded object will implment this method -
        /// for example a text label will generate a string
        /// </summary>
        /// <param name="modes">Desitnations for this drawing</param>
        /// <param name="currentFrame">The frame being drawn</param>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {

            // One line variable is reused and reassigned for each segment, and each object is
            // added to Primitives before the next replaces it.
            LinePrimitive line = new LinePrimitive();

            // Shadow segments are added before the main bracket, each one the matching main
            // segment with ShadowX added to every X and ShadowY subtracted from every Y. With the
            // defaults of 100 by 25 and offsets of 3 and 3, the shadow bar runs from (3,-3) to
            // (103,-3) and its ticks stand at X 3 and X 103, from Y 22 to Y -3.
            if (ShowDropShadow)
            {

                line.DrawingMode = modes;
                line.X1 = ShadowX;
                line.X2 = Width + ShadowX;
                line.Y1 = 0 - ShadowY;
                line.Y2 = 0 - ShadowY;
                line.PenColor = ShadowColor;
                line.PenWidth = ScalingLineWidth;

                Primitives.Add(line);

                line = new LinePrimitive()
                {
                    DrawingMode = modes,
                    X1 = ShadowX,
                    X2 = ShadowX,
                    Y1 = Height - ShadowY,
                    Y2 = 0 - ShadowY,
                    PenColor = ShadowColor,
                    PenWidth = ScalingLineWidth
                };

                Primitives.Add(line);

                line = new LinePrimitive()
                {
                    DrawingMode = modes,
                    X1 = Width + ShadowX,
                    X2 = Width + ShadowX,
                    Y1 = Height - ShadowY,
                    Y2 = 0 - ShadowY,
                    PenColor = ShadowColor,
                    PenWidth = ScalingLineWidth
                };

                Primitives.Add(line);
            }

            // The main bracket is a line along Y 0 from X 0 to Width, plus vertical ticks at both
            // ends running from Y Height to Y 0.
            line = new LinePrimitive()
            {
                DrawingMode = modes,
                X1 = 0,
                X2 = Width,
                Y1 = 0,
                Y2 = 0,
                PenColor = LineColor,
                PenWidth = ScalingLineWidth
            };

            Primitives.Add(line);

            line = new LinePrimitive()
            {
                DrawingMode = modes,
                X1 = 0,
                X2 = 0,
                Y1 = Height,
                Y2 = 0,
                PenColor = LineColor,
                PenWidth = ScalingLineWidth
            };

            Primitives.Add(line);

            line = new LinePrimitive()
            {
                DrawingMode = modes,
                X1 = Width,
                X2 = Width,
                Y1 = Height,
                Y2 = 0,
                PenColor = LineColor,
                PenWidth = ScalingLineWidth
            };

            Primitives.Add(line);

            // The label covers the whole widget box, centered horizontally and aligned to the top,
            // and copies the widget's font and shadow settings.
            TextPrimitive text = new TextPrimitive();
            text.DrawingMode = modes;
            text.X = 0;
            text.Y = 0;
            // The text is the literal "0.0 " followed by the Value of the label set's first entry.
            text.CreateStringInstance("0.0 " + ScalingLabelText[0].Value);
            text.Width = Width;
            text.FontGroup = FontGroup;
            text.FontHeight = FontHeight;
            text.Height = Height;
            text.FillColor = TextColor;
            text.HorizontalTextAlignment = Alignment.Center;
            text.VerticalTextAlignment = Alignment.Top;
            text.Width = Width;
            text.Height = Height;
            text.NumericOnly = false;
            text.WordWrapDisabled = false;
            text.ClipText = 0;
            text.ShowDropShadow = ShowDropShadow;
            text.ShadowColor = ShadowColor;
            text.ShadowX = ShadowX;
            text.ShadowY = ShadowY;
            Primitives.Add(text);
        }
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // A null serializer returns before the base runs, so the base never sees it.
            if (serializer == null)
            {
                return;
            }
            base.SerializationStarted(serializer);
            // The conversion values are worked out just before the large and small device
            // formats write them out, so they always match the selected unit at save time.
            if (serializer.Format == SerializerFormats.LargeDeviceFormat ||
                serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                // Both values are cleared before the lookup, so nothing from a previous save
                // survives.
                ConversionMultiply = 0;
                ConversionPostAdd = 0;
                // Finds the unit whose GUID matches ScalingUnitID and takes its abbreviation. If
                // no unit matches, this is null.
                var stringForUnit = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Where(item => item.GuidAsString == ScalingUnitID)
                    .Select(item => item.UnitAbbr)
                    .FirstOrDefault();

                // Asks the culture configuration for a conversion from "nm" to the chosen
                // abbreviation. If none is found, including when no unit matched, the values fall
                // back to a multiplier of 1 and a post-add of 0.
                UnitConversion units = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion("nm", stringForUnit);

                if (units != null)
                {
                    ConversionPostAdd = units.PostAdd;
                    ConversionMultiply = units.Multiplier;
                }
                else
                {
                    ConversionPostAdd = 0;
                    ConversionMultiply = 1;
                }
            }
        }
    }
}
