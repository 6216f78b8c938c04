/*
 * Defines a positioned text widget whose settings live in entity property slots and are turned
 * into one TextPrimitive each time drawing primitives are generated. The property editor hook
 * decides which of those settings appear for the current platform and device. OnValidate flags a
 * conflicting scroll and wrap setting, and GetDrawingSize measures the laid-out lines of the
 * generated primitive. Export records the reserved string by name in ExternalKey and adds the font
 * group to the package. Import uses that saved name to rebind the reserved string when its
 * identifier can't be resolved, then imports the font.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Each public setting wraps GetValue/SetValue around the matching static EntityProperty
    /// declared further down, so a setting's id, label, group and serializer formats come from that
    /// definition.
    /// </summary>
    public class TextWidgetBase : PositionedObject
    {
        public int CursorHeight
        {
            get { return GetValue<int>(CursorHeightProperty); }
            set { SetValue(CursorHeightProperty, value); }
        }
        public int CursorWidth
        {
            get { return GetValue<int>(CursorWidthProperty); }
            set { SetValue(CursorWidthProperty, value); }
        }
        public bool ShowCursor
        {
            get { return GetValue<bool>(ShowCursorProperty); }
            set { SetValue(ShowCursorProperty, value); }
        }
        public Color CursorColor
        {
            get { return GetValue<Color>(CursorColorProperty); }
            set { SetValue(CursorColorProperty, value); }
        }
        public int CursorBlinkRate
        {
            get { return GetValue<int>(CursorBlinkRateProperty); }
            set { SetValue(CursorBlinkRateProperty, value); }
        }
        public bool ScrollText
        {
            get { return GetValue<bool>(ScrollTextProperty); }
            set { SetValue(ScrollTextProperty, value); }
        }
        /// <summary>
        /// A widget with a non-empty ReservedString reports true whatever the base value is. The
        /// setter only writes the base flag, so assigning false has no visible effect while a
        /// reserved string is set.
        /// </summary>
        public override bool IncludeInProgramming
        {
            get { return !string.IsNullOrEmpty(ReservedString) || base.IncludeInProgramming; }
            set { base.IncludeInProgramming = value; }
        }
        public bool ShowDropShadow
        {
            get { return GetValue<bool>(ShowDropShadowProperty); }
            set { SetValue(ShowDropShadowProperty, value); }
        }
        public Color ShadowColor
        {
            get { return GetValue<Color>(ShadowColorProperty); }
            set { SetValue(ShadowColorProperty, value); }
        }
        public int ShadowX
        {
            get { return GetValue<int>(ShadowXProperty); }
            set { SetValue(ShadowXProperty, value); }
        }

        public int ShadowY
        {
            get { return GetValue<int>(ShadowYProperty); }
            set { SetValue(ShadowYProperty, value); }
        }
        public bool WordWrap
        {
            get { return GetValue<bool>(WordWrapProperty); }
            set { SetValue(WordWrapProperty, value); }
        }
        public bool ClipText
        {
            get { return GetValue<bool>(ClipTextProperty); }
            set { SetValue(ClipTextProperty, value); }
        }
        public string ReservedString
        {
            get { return GetValue<string>(ReservedStringProperty); }
            set { SetValue(ReservedStringProperty, value); }
        }
        public override System.Drawing.Image Icon
        {
            get { return Properties.Resources.font; }
        }
        public override string TypeDescription
        {
            get { return "Text Widget"; }
        }
        public Color ColorSet_Day
        {
            get { return GetValue<Color>(ColorSetDayProperty); }
            set { SetValue(ColorSetDayProperty, value); }
        }
        public Color ColorSet_Night
        {
            get { return GetValue<Color>(ColorSetNightProperty); }
            set { SetValue(ColorSetNightProperty, value); }
        }
        /// <summary>
        /// Reads the String set in the current language and returns "[empty]" when that value is
        /// null or empty, so the result is never an empty label.
        /// </summary>
        public string DisplayText
        {
            get
            {
                string results = String.GetDisplayValue(CultureConfiguration.CurrentLanguage);

                return !string.IsNullOrEmpty(results) ? results : "[empty]";
            }
        }
        public string FontGroup
        {
            get { return GetValue<string>(FontGroupProperty); }
            set { SetValue(FontGroupProperty, value); }
        }
        public int FontHeight
        {
            get { return GetValue<int>(FontHeightProperty); }
            set { SetValue(FontHeightProperty, value); }
        }
        /// <summary>
        /// Virtual, and both DisplayText and OnGenerateDrawingPrimitives read the text through this
        /// property, so an override changes what both of them see.
        /// </summary>
        public virtual StringInstanceSet String
        {
            get { return GetValue<StringInstanceSet>(StringProperty); }
            set { SetValue(StringProperty, value); }
        }
        public Alignment VerticalTextAlignment
        {
            get { return GetValue<Alignment>(VerticalTextAlignmentProperty); }
            set { SetValue(VerticalTextAlignmentProperty, value); }
        }
        public Alignment HorizontalTextAlignment
        {
            get { return GetValue<Alignment>(HorizontalTextAlignmentProperty); }
            set { SetValue(HorizontalTextAlignmentProperty, value); }
        }
        /// <summary>
        /// Bounds come straight from position and size, with no text measurement; GetDrawingSize is
        /// the measured counterpart.
        /// </summary>
        public override Rectangle Bounds => new Rectangle(X, Y, Width, Height);
        public override GripType GripType => GripType.All;

        /// <summary>
        /// Sets the defaults for a freshly built widget on top of the constructor defaults. These
        /// are bottom-left alignment, black day and white night colour, the culture's default font
        /// group, font height 12, a 100 by 25 size and touch support.
        /// </summary>
        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();
            VerticalTextAlignment = Alignment.Bottom;
            HorizontalTextAlignment = Alignment.Left;
            ColorSet_Day = Color.Black;
            ColorSet_Night = Color.White;
            FontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;
            FontHeight = 12;

            // A new StringInstanceSet replaces any existing one. The culture configuration's
            // VerifyLanguages runs on it before the current-language sample text is written.
            String = new StringInstanceSet();
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(String);
            String.SetDisplayValue(CultureInformation.CultureConfiguration.CurrentLanguage, "Sample Text");
            DisplayName = "Text Widget";
            SupportsTouch = true;
            // set the default of a text widget to be a 100x25 rectangle
            Width = 100;
            Height = 25;
            // set default cursor setting
            this.CursorBlinkRate = 1000;
            this.ShowCursor = false;
            this.CursorColor = Color.Black;
            this.CursorWidth = 1;
            this.CursorHeight = 20;
        }
        /// <summary>
        /// These defaults apply to every instance, including one that is then filled by import.
        /// Word wrap starts on, and the shadow is gray with an offset of 5 on both axes.
        /// </summary>
        public TextWidgetBase()
        {
            SupportsTouch = true;
            WordWrap = true;
            ShadowColor = Color.Gray;
            ShadowX = ShadowY = 5;

            // set default cursor setting
            this.CursorBlinkRate = 1000;
            this.ShowCursor = false;
            this.CursorColor = Color.Black;
            this.CursorWidth = 1;
            this.CursorHeight = 20;
        }
        /// <summary>
        /// Returning false hides a property from the editor; anything not filtered here is left to
        /// the base. Along the way it narrows the alignment drop-downs and relabels colour
        /// properties.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // A null info is treated as hidden rather than passed to the base.
            if (info == null) return false;
            // Horizontal alignment offers only Center, Left and Right, and vertical alignment
            // offers only Top, Center and Bottom, so a value belonging to the other axis can't be
            // picked.
            if (info.PropertyName == HorizontalTextAlignmentProperty.PropertyName)
            {
                ConfigListItemCollection items = new()
                {
                    new ConfigListItem("Center", Alignment.Center),
                    new ConfigListItem("Left", Alignment.Left),
                    new ConfigListItem("Right", Alignment.Right),
                };
                info.UpdateDropDownValues(items);
            }
            if (info.PropertyName == VerticalTextAlignmentProperty.PropertyName)
            {
                ConfigListItemCollection items = new()
                {
                    new ConfigListItem("Top", Alignment.Top),
                    new ConfigListItem("Center", Alignment.Center),
                    new ConfigListItem("Bottom", Alignment.Bottom),
                };
                info.UpdateDropDownValues(items);
            }

            // Platforms with the large device format have only one colour, so Night properties are
            // hidden and the Day property is labelled just "Color".
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat) && info.PropertyGroup.Contains("Color"))
            {
                if (info.PropertyName.Contains("Night")) return false;
                else info.PropertyLabel = "Color";
            }
            // On large-device-format platforms the whole Drop Shadow group is hidden, which covers
            // ShowDropShadow, ShadowColor, ShadowX and ShadowY.
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat) && info.PropertyGroup == ShowDropShadowProperty.Group)
            {
                return false;
            }
            // The cursor properties all share the "Show Cursor" group, which contains "Cursor".
            // They are shown only when the current device name is in
            // HardwareApplication.M2HardwareList, and a null list hides them as well.
            if (info.PropertyGroup.Contains("Cursor"))
            {
                if (HardwareApplication.M2HardwareList == null || !HardwareApplication.M2HardwareList.Contains(ConfigurationService.CurrentConfiguration.DeviceName)) { return false; }
            }

            return base.OnAddEditableProperty(info);
        }
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
        }
        /// <summary>
        /// Only resizes; X and Y keep their values.
        /// </summary>
        public override void SetBounds(int width, int height)
        {
            Width = width;
            Height = height;
        }
        /// <summary>
        /// ScrollText together with WordWrap is reported at warning level, with this widget as the
        /// source, before the base validation runs.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            if (ScrollText && WordWrap)
            {
                validationItems.Add(new ValidationError("Auto Scrolling text is only available when word wrap is turned off", "Text Widget", ErrorLevel.Warning, this));
            }
            base.OnValidate(validationItems);
        }
        /// <summary>
        /// Looks only at Day-mode primitives and stops at the first TextPrimitive. That primitive's
        /// widest laid-out line in the current language becomes the width, truncated to int, while
        /// the height stays the widget's Height. For example, line widths 40.6 and 72.9 give
        /// Size(72, Height).
        /// </summary>
        public override Size GetDrawingSize()
        {
            double width = 0;
            foreach (ScreenPrimitive child in Primitives.Where(x => x.DrawingMode.HasFlag(DrawingMode.Day)))
            {
                if (child is TextPrimitive textPrimitive)
                {
                    // If the primitive's RuntimeSelectorID differs from its SelectorID and
                    // SelectorID is not 255, the loop is left and the base size is returned
                    // instead of a measurement.
                    if (textPrimitive.RuntimeSelectorID != textPrimitive.SelectorID && textPrimitive.SelectorID != 255)
                    {
                        break;
                    }
                    var lines = textPrimitive.PositionStringsToDraw(CultureConfiguration.CurrentLanguage);
                    foreach (KeyValuePair<int, KeyValuePair<GraphemeLine, DrawingRect>> line in lines)
                    {
                        if (line.Value.Value.Width > width)
                            width = line.Value.Value.Width;
                    }
                    return new Size((int)width, Height);
                }
            }
            // Reached when no Day-mode TextPrimitive exists. This happens, for example, when a
            // fully transparent fill colour kept OnGenerateDrawingPrimitives from adding one.
            return base.GetDrawingSize();
        }
        /// <summary>
        /// Builds a single TextPrimitive at the local origin (0,0), covering Width by Height, and
        /// adds it after whatever the base generated. Later steps in this method may swap its text
        /// source and set a programming label.
        /// </summary>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);
            TextPrimitive newprimitive = new()
            {
                DrawingMode = modes,
                HorizontalTextAlignment = HorizontalTextAlignment,
                VerticalTextAlignment = VerticalTextAlignment,
                Width = Width,
                Height = Height,
                TextValue = String,
                NumericOnly = false,
                WordWrapDisabled = !WordWrap,
                ClipText = ClipText ? 1 : 0,
                ShowDropShadow = ShowDropShadow,
                ShadowColor = ShadowColor,
                ShadowX = ShadowX,
                ShadowY = ShadowY,
            };


            // ClipText on the primitive carries two flags: 1 for clipping, with 2 added for
            // auto-scroll. So clip plus scroll gives 3, scroll alone gives 2, and clip alone gives
            // 1.
            if (ScrollText)
            {
                newprimitive.ClipText += 2;
            }
            // With the cursor off, only the blink rate is set, to -1, and the primitive's other
            // cursor fields are left untouched.
            if (ShowCursor)
            {
                newprimitive.CursorBlinkRate = CursorBlinkRate;
                newprimitive.CursorColor = CursorColor;
                newprimitive.CursorWidth = CursorWidth;
                newprimitive.CursorHeight = CursorHeight;
            }
            else
            {
                newprimitive.CursorBlinkRate = -1;
            }

            // A reserved string whose identifier matches an entry in the programming configuration
            // replaces the text source with that entry's StringInstance. The label becomes the
            // widget's current-language text, or the reserved string's name when that text is
            // empty. An identifier that matches nothing leaves the plain text in place.
            if (!string.IsNullOrEmpty(ReservedString))
            {
                ReservedString rstring = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(item => item.GuidAsString == ReservedString).FirstOrDefault();
                if (rstring != null)
                {
                    newprimitive.ProgrammingText = true;

                    string displayText = String.GetDisplayValue(CultureConfiguration.CurrentLanguage);
                    newprimitive.ProgrammingString = string.IsNullOrEmpty(displayText) ? rstring.Name : displayText;
                    newprimitive.TextValue = rstring.StringInstance;
                }
            }
            // The list binding step runs after the reserved-string step, so its
            // "ListName.ListColumnName" label wins when both are set. The text source itself is
            // not changed here.
            if (this is IListBinding && ((IListBinding)this).ListBinding != null)
            {
                newprimitive.ProgrammingText = true;
                newprimitive.ProgrammingString = ((IListBinding)this).ListBinding.ListName.ToString() + "." + ((IListBinding)this).ListBinding.ListColumnName;
            }
            // The drawing mode picks between the day and night colour.
            newprimitive.FillColor = ScreenObject.GetColor(modes, ColorSet_Day, ColorSet_Night);

            newprimitive.FontGroup = this.FontGroup;
            newprimitive.FontHeight = FontHeight;

            newprimitive.X = 0;
            newprimitive.Y = 0;
            // A colour with alpha 0 produces no primitive at all, so nothing is drawn and
            // GetDrawingSize falls back to the base size.
            if (newprimitive.FillColor.A > 0)
            {
                Primitives.Add(newprimitive);
            }

        }

        /// <summary>
        /// Each definition carries the id and name that the wrapper above reads through, plus its
        /// editor label, group, order, help text and the serializer formats it is saved in.
        /// </summary>
        public static readonly EntityProperty ColorSetDayProperty = new EntityProperty(302, "ColorSet_Day", "Day Color", "Display Text")
        {
            DisplayOrdinal = 99,
            HelpText = "Text color when Day/Night is set to Day",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty ColorSetNightProperty = new EntityProperty(303, "ColorSet_Night", "Night Color", "Display Text")
        {
            DisplayOrdinal = 99,
            HelpText = "Text color when Day/Night is set to Night",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty VerticalTextAlignmentProperty = new EntityProperty(309, "VerticalTextAlignment", "Vertical Alignment", "Display Text")
        {
            DisplayOrdinal = 3,
            HelpText = "Alignment of the text top to bottom",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty HorizontalTextAlignmentProperty = new EntityProperty(310, "HorizontalTextAlignment", "Horizontal Alignment", "Display Text")
        {
            DisplayOrdinal = 4,
            HelpText = "Alignment of the text from left to right",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// Font height is bounded to whole values from 4 to 999.
        /// </summary>
        public static readonly EntityProperty FontHeightProperty = new EntityProperty(311, "FontHeight")
        {
            DisplayOrdinal = 2,
            Label = "Font Height",
            Group = "Display Text",
            DecimalPlaces = 0,
            MaxValue = 999,
            MinValue = 4,
            HelpText = "The Font Height to use when displaying the label",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly FontGroupProperty FontGroupProperty = new FontGroupProperty(312, "FontGroup")
        {
            DisplayOrdinal = 1,
            Label = "Font Group",
            Group = "Display Text",
            HelpText = "The Font Group to use when displaying the label",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,

        };
        public static readonly EntityProperty StringProperty = new EntityProperty(323, "String")
        {
            DisplayOrdinal = 0,
            Label = "Text String",
            Group = "Display Text",
            HelpText = "The Multi-Language text to display as the gauges label.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// ReservedString holds the GuidAsString identifier of a reserved string, not its text.
        /// OnGenerateDrawingPrimitives, PrepareForExport and ImportItem all resolve it by matching
        /// that identifier against the programming configuration.
        /// </summary>
        public static readonly ReservedStringProperty ReservedStringProperty = new ReservedStringProperty(314, "ReservedString")
        {
            DisplayOrdinal = 4,
            IsAdvanced = true,
            Label = "Override String",
            Group = "Advanced Features",
            HelpText = "The String Variable to display in this widget.  Overrides System Text value",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty WordWrapProperty = new EntityProperty(315, "WordWrap")
        {
            DisplayOrdinal = 5,
            Label = "Word Wrap",
            Group = "Display Text",
            HelpText = "Enable or disable word wrapping.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,

        };
        public static readonly EntityProperty ClipTextProperty = new EntityProperty(316, "ClipText")
        {
            DisplayOrdinal = 6,
            Label = "Clip",
            Group = "Display Text",
            HelpText = "Enable or disable text clipping.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty ShowDropShadowProperty = new EntityProperty(329, "ShowDropShadow", "Show Shadow", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 1,
            HelpText = "Shows a drop shadow under the text",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty ShadowColorProperty = new EntityProperty(330, "ShadowColor", "Shadow Color", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "Color of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty ShadowXProperty = new EntityProperty(331, "ShadowX", "Shadow X Offset", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "X Offset Of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty ShadowYProperty = new EntityProperty(332, "ShadowY", "Shadow Y Offset", "Drop Shadow")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "Y Offset Of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// OnValidate warns when this is on while WordWrap is also on.
        /// </summary>
        public static readonly EntityProperty ScrollTextProperty = new EntityProperty(334, "ScrollText", "AutoScroll Text", "Display Text")
        {
            IsAdvanced = true,
            DisplayOrdinal = 9,
            HelpText = "If Clipped, the Text will scroll when larger than the widget boundry.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty ShowCursorProperty = new EntityProperty(335, "ShowCursor", "Show Cursor", "Show Cursor")
        {
            IsAdvanced = true,
            DisplayOrdinal = 1,
            HelpText = "Indicates if the text should show a trailing cursor",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// Bounded to 0 to 5000 ms. When ShowCursor is false the primitive gets -1 instead of this
        /// value.
        /// </summary>
        public static readonly EntityProperty CursorBlinkRateProperty = new EntityProperty(336, "CursorBlinkRate", "Cursor Blink Rate (ms)", "Show Cursor")
        {
            IsAdvanced = true,
            MaxValue = 5000,
            MinValue = 0,
            DisplayOrdinal = 2,
            HelpText = "Indicates that the cursor should blink every X miliseconds",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty CursorColorProperty = new EntityProperty(337, "CursorColor", "Cursor Color", "Show Cursor")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "Color of cursor, if shown",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty CursorWidthProperty = new EntityProperty(338, "CursorWidth", "Cursor Width", "Show Cursor")
        {
            IsAdvanced = true,
            DisplayOrdinal = 4,
            HelpText = "Width of cursor, if shown",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityProperty CursorHeightProperty = new EntityProperty(339, "CursorHeight", "Cursor Height", "Show Cursor")
        {
            IsAdvanced = true,
            DisplayOrdinal = 5,
            HelpText = "Height of cursor, if shown",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        /// <summary>
        /// Rejects a null package, and returns before doing anything, base included, when
        /// validationitems is null. Otherwise the base export runs first, followed by the
        /// reserved-string and font-group steps.
        /// </summary>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            Arg.ValidateNotNull(nameof(package), package);
            if (validationitems == null) return;
            base.PrepareForExport(package, validationitems);
            ReservedString newRstring = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(value => value.GuidAsString == ReservedString).FirstOrDefault();

            if (newRstring != null)
            {
                // The reserved string is stored by name inside a StringVar element appended to
                // ExternalKey. This lets ImportItem find a same-named reserved string where the
                // identifier differs, and an info-level message records the dependency.
                ExternalKey += $"<StringVar>{newRstring.Name}</StringVar>";
                validationitems.Add(new ValidationError(string.Format("A Text Widget is dependent on the reserved string {0}", newRstring.Name), "Export", ErrorLevel.Info, newRstring));
            }
            // The font group is matched by identifier, and its CopyDeep result is added to the
            // package's SecondaryItems; an unmatched identifier adds nothing.
            FontGroup newFont = ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.Where(n => n.GuidAsString == FontGroup).FirstOrDefault();
            if (newFont != null)
            {
                package.SecondaryItems.Add(newFont.CopyDeep());
            }
        }
        /// <summary>
        /// After the base import, the reserved string is kept as it is if its identifier is found
        /// in the current configuration, or as a ReservedString among the package's secondary
        /// items. Otherwise the name saved in ExternalKey is used to look for a local reserved
        /// string with that name. The font group is imported last in every case.
        /// </summary>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            Arg.ValidateNotNull(nameof(package), package);
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            ReservedString newRstring = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(n => n.GuidAsString == ReservedString).FirstOrDefault();
            if (newRstring == null && package.SecondaryItems.Where(n => n.GuidAsString == ReservedString).FirstOrDefault() as ReservedString == null)
            {
                if (!string.IsNullOrEmpty(ExternalKey))
                {
                    // For example, ExternalKey "<StringVar>Speed</StringVar>" gives a start index
                    // of 0 + 11 = 11 and a closing tag at 16, so 5 characters, "Speed", are
                    // copied. With no tags, IndexOf yields -1, the start index is 10 and the count
                    // is -11, so the reference is cleared.
                    int startindex = ExternalKey.IndexOf("<StringVar>") + "<StringVar>".Length;
                    int charactersToCopy = ExternalKey.IndexOf("</StringVar>") - startindex;
                    if (charactersToCopy > 0)
                    {
                        string varName = ExternalKey.Substring(startindex, charactersToCopy);

                        ReservedString englishmatch = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Where(n => n.Name == varName).FirstOrDefault();
                        // When no local reserved string has that name, ReservedString keeps its
                        // previous, unresolved identifier.
                        if (englishmatch != null)
                        {
                            ReservedString = englishmatch.GuidAsString;
                        }
                    }
                    else
                    {
                        ReservedString = string.Empty;
                    }
                }
                else
                {
                    // An empty ExternalKey means no saved name, so the unresolved reference is
                    // cleared.
                    ReservedString = string.Empty;
                }

            }
            ImportFont(package, FontGroupProperty);
        }
    }
}
