/*
 * Holds a text element's language strings, layout, font, colour, drop shadow and cursor settings
 * as entity properties, each read and written through GetValue and SetValue against a static
 * EntityProperty. PositionStringsToDraw is the single layout step: it picks the text (the language
 * value, or ProgrammingString when ProgrammingText is set) and asks the font group's character map
 * to break it into positioned grapheme lines. OnDraw caches that result in StringsToDraw and draws
 * every line, with an optional shadow beneath and a cursor on top. ConvertToPathPrimitive runs the
 * same layout to build a filled path. StringsToDraw is shared state: OnDraw only fills it when it
 * is null, so whoever changes the text or box must replace or clear it.
 */
using System.Collections.Generic;
using System.Drawing;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DrawingEngine;
using static IxtaTix.ObjectModel.DrawingEngine.DrawingServices;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using System;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Summary description for StringPrimitive.
    /// </summary>
    public class TextPrimitive : ScreenPrimitive
	{
		/// <summary>
		/// Height of the cursor rectangle that OnDraw places after the last drawn line; it is used
		/// only while CursorBlinkRate is 0 or more.
		/// </summary>
		public int CursorHeight
        {
            get { return GetValue<int>(CursorHeightProperty); }

            set { SetValue(CursorHeightProperty, value); }
        }

		/// <summary>
		/// Width of that same cursor rectangle, passed unchanged into the DrawingRect built in
		/// OnDraw.
		/// </summary>
		public int CursorWidth
        {
            get { return GetValue<int>(CursorWidthProperty); }

            set { SetValue(CursorWidthProperty, value); }
        }

		/// <summary>
		/// Cursor fill colour; OnDraw passes it through CreatePrimitiveColor before building the
		/// brush, just as it does for FillColor.
		/// </summary>
		public Color CursorColor
        {
            get { return GetValue<Color>(CursorColorProperty); }

            set { SetValue(CursorColorProperty, value); }
        }

		/// <summary>
		/// OnDraw draws a cursor only when this is 0 or more, and reads nothing else from it. The
		/// constructor and BuildPrimitive set it to -1, which is below the editor's MinValue of 0,
		/// so that value can only come from code.
		/// </summary>
		public int CursorBlinkRate
        {
            get { return GetValue<int>(CursorBlinkRateProperty); }

            set { SetValue(CursorBlinkRateProperty, value); }
        }

        /// <summary>
        /// A plain auto-property with no EntityProperty behind it. OnDraw compares it with
        /// SelectorID to decide whether this text is drawn at all.
        /// </summary>
        public int RuntimeSelectorID
        {
            get;
            set;
        }

        /// <summary>
        /// A value of 255 means draw every time; any other value means draw only when
        /// RuntimeSelectorID matches it. For example, SelectorID 3 with RuntimeSelectorID 0 skips
        /// drawing, while 3 with 3 draws.
        /// </summary>
        public int SelectorID
        {
            get { return GetValue<int>(SelectorIDProperty); }

            set { SetValue(SelectorIDProperty, value); }
        }

		/// <summary>
		/// When true, OnDraw draws every line a second time in ShadowColor, offset by ShadowX and
		/// ShadowY, before drawing the normal text.
		/// </summary>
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

		/// <summary>
		/// Horizontal shadow offset, rounded and applied as a translate transform only around the
		/// shadow draw.
		/// </summary>
		public int ShadowX
        {
            get { return GetValue<int>(ShadowXProperty); }

            set { SetValue(ShadowXProperty, value); }
        }

		/// <summary>
		/// Vertical shadow offset, negated before it is used: ShadowX 2 and ShadowY 3 push a
		/// translation of (2, -3).
		/// </summary>
		public int ShadowY
        {
            get { return GetValue<int>(ShadowYProperty); }

            set { SetValue(ShadowYProperty, value); }
        }

        /// <summary>
        /// Cached layout: each entry pairs a grapheme line with the rectangle it is drawn at.
        /// OnDraw computes it only when it is null. The property setters in this class never clear
        /// it, so a non-null value keeps drawing the old layout until it is replaced.
        /// </summary>
        public Dictionary<int, KeyValuePair<GraphemeLine, DrawingRect>> StringsToDraw { get; set; }

        /// <summary>
        /// Hidden from the editor by OnAddEditableProperty; nothing in this class reads it.
        /// </summary>
        public bool NumericOnly
        {
            get { return GetValue<bool>(NumericOnlyProperty); }

            set { SetValue(NumericOnlyProperty, value); }
        }

        /// <summary>
        /// Stored as an int, but PositionStringsToDraw enables clipping only when it equals 1;
        /// every other value, including 0, means no clipping.
        /// </summary>
        public int ClipText
        {
            get { return GetValue<int>(ClipTextProperty); }

            set { SetValue(ClipTextProperty, value); }
        }

        /// <summary>
        /// When true, PositionStringsToDraw lays out ProgrammingString in place of the language
        /// text held in TextValue.
        /// </summary>
        public bool ProgrammingText
        {
            get { return GetValue<bool>(ProgrammingTextProperty); }

            set { SetValue(ProgrammingTextProperty, value); }
        }

        /// <summary>
        /// Inverted before use: PositionStringsToDraw passes !WordWrapDisabled, so the default
        /// false turns wrapping on.
        /// </summary>
        public bool WordWrapDisabled
        {
            get { return GetValue<bool>(WordWrapDisabledProperty); }

            set { SetValue(WordWrapDisabledProperty, value); }
        }

        /// <summary>
        /// Left edge of the text rectangle handed to the character map; the help text puts the
        /// origin at bottom left.
        /// </summary>
        public float X
        {
            get { return GetValue<float>(XProperty); }

            set { SetValue(XProperty, value); }
        }

        /// <summary>
        /// Vertical position of the text rectangle, measured from the same bottom-left origin.
        /// </summary>
        public float Y
        {
            get { return GetValue<float>(YProperty); }

            set { SetValue(YProperty, value); }
        }

        /// <summary>
        /// A width below 1 makes PositionStringsToDraw return an empty layout, so nothing is drawn.
        /// </summary>
        public float Width
        {
            get { return GetValue<float>(WidthProperty); }

            set { SetValue(WidthProperty, value); }
        }

        /// <summary>
        /// A height below 1 also gives an empty layout, just like Width.
        /// </summary>
        public float Height
        {
            get { return GetValue<float>(HeightProperty); }

            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// Passed straight to CreateGraphemeLines. The editor dropdown offers only Top, Center and
        /// Bottom.
        /// </summary>
        public Alignment VerticalTextAlignment
        {
            get { return GetValue<Alignment>(VerticalTextAlignmentProperty); }

            set { SetValue(VerticalTextAlignmentProperty, value); }
        }

        /// <summary>
        /// Passed straight to CreateGraphemeLines. The editor dropdown offers only Center, Left and
        /// Right.
        /// </summary>
        public Alignment HorizontalTextAlignment
        {
            get { return GetValue<Alignment>(HorizontalTextAlignmentProperty); }

            set { SetValue(HorizontalTextAlignmentProperty, value); }
        }

        /// <summary>
        /// The font group identifier, kept as a string. Together with FontHeight and a language it
        /// selects the character map for both layout and drawing.
        /// </summary>
        public string FontGroup
        {
            get { return GetValue<string>(FontGroupProperty); }

            set { SetValue(FontGroupProperty, value); }
        }

        /// <summary>
        /// Second key of the character map lookup; the editor limits it to 4 through 999.
        /// </summary>
        public int FontHeight
        {
            get { return GetValue<int>(FontHeightProperty); }

            set { SetValue(FontHeightProperty, value); }
        }

        /// <summary>
        /// The per-language string set. PositionStringsToDraw reads it with GetDisplayValue, and
        /// CreateStringInstance replaces it wholesale.
        /// </summary>
        public StringInstanceSet TextValue
        {
            get { return GetValue<StringInstanceSet>(TextValueProperty); }

            set { SetValue(TextValueProperty, value); }
        }

        /// <summary>
        /// OnDraw passes this colour through CreatePrimitiveColor, while ConvertToPathPrimitive
        /// copies it raw into both path fill colours.
        /// </summary>
        public Color FillColor
        {
            get { return GetValue<Color>(FillColorProperty); }

            set { SetValue(FillColorProperty, value); }
        }

		/// <summary>
		/// static text
		/// </summary>
        public string ProgrammingString = string.Empty;

        /// <summary>
        /// Access the class type
        /// </summary>
        public static readonly EntityClass StringPrimitive = new EntityClass("TextPrimitive");

        /// <summary>
        /// X
        /// </summary>
        public static readonly EntityProperty XProperty = new EntityProperty(200, "X")
        {
            DisplayOrdinal = 300,
            Group = "(Position)",
            DecimalPlaces = 0,
            MaxValue = 9999,
            MinValue = -9999,
            HelpText = "X Position.  Origin is bottom left."
        };

        /// <summary>
        /// Y
        /// </summary>
        public static readonly EntityProperty YProperty = new EntityProperty(201, "Y")
        {
            DisplayOrdinal = 300,
            Group = "(Position)",
            DecimalPlaces = 0,
            MaxValue = 9999,
            MinValue = -9999,
            HelpText = "Y Position.  Origin is bottom left."
        };

        /// <summary>
        /// FontHeight
        /// </summary>
        public static readonly EntityProperty FontHeightProperty = new EntityProperty(206, "FontHeight")
        {
            Label = "Font Height",
            Group = "Text",
            DecimalPlaces = 0,
            MaxValue = 999,
            MinValue = 4,
            HelpText = "The Font Height to use when displaying the label"
        };

        /// <summary>
        /// FontGroupProperty
        /// </summary>
        public static readonly FontGroupProperty FontGroupProperty = new FontGroupProperty(207, "FontGroup")
        {
            Label = "Font Group",
            Group = "Text",
            HelpText = "The Font Group to use when displaying the label"
        };

        /// <summary>
        /// TextValueProperty
        /// </summary>
        public static readonly EntityProperty TextValueProperty = new EntityProperty(204, "TextValue")
        {
            Label = "Text",
            Group = "Text",
            HelpText = "The Multi-Language text to display as the gauges label.",
        };

        /// <summary>
        /// FillColor
        /// </summary>
        public static readonly EntityProperty FillColorProperty = new EntityProperty(205, "FillColor")
        {
            HelpText = "Text color when Day/Night is set to Day"
        };

        /// <summary>
        /// Width
        /// </summary>
        public static readonly EntityProperty WidthProperty = new EntityProperty(307, "Width")
        {
            DisplayOrdinal = 302,
            Group = "(Position)",
            DecimalPlaces = 0,
            MaxValue = 9999,
            MinValue = 0,
            HelpText = "Width of Rectangle."
        };

        /// <summary>
        /// Height
        /// </summary>
        public static readonly EntityProperty HeightProperty = new EntityProperty(308, "Height")
        {
            DisplayOrdinal = 302,
            Group = "(Position)",
            DecimalPlaces = 0,
            MaxValue = 9999,
            MinValue = 0,
            HelpText = "Height of Rectangle."
        };

        /// <summary>
        /// VerticalTextAlignmentProperty
        /// </summary>
        public static readonly EntityProperty VerticalTextAlignmentProperty = new EntityProperty(309, "VerticalTextAlignment", "Vertical Alignment", "Layout")
        {
            HelpText = "Alignment of the text top to bottom",
        };

        /// <summary>
        /// HorizontalTextAlignmentProperty
        /// </summary>
        public static readonly EntityProperty HorizontalTextAlignmentProperty = new EntityProperty(310, "HorizontalTextAlignment", "Horizontal Alignment", "Layout")
        {
            HelpText = "Alignment of the text from left to right",
        };

        /// <summary>
        /// NumericOnlyProperty
        /// </summary>
        public static readonly EntityProperty NumericOnlyProperty = new EntityProperty(312, "NumericOnly", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// ProgrammingTextProperty
        /// </summary>
        public static readonly EntityProperty ProgrammingTextProperty = new EntityProperty(313, "ProgrammingText", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// WordWrapDisabledProperty
        /// </summary>
        public static readonly EntityProperty WordWrapDisabledProperty = new EntityProperty(314, "WordWrapDisabled")
        {
            Label = "Word Wrap Disabled",
            Group = "Layout",
            HelpText = "Enable or disable word wrapping.",
        };

        /// <summary>
        /// ClipText
        /// </summary>
        public static readonly EntityProperty ClipTextProperty = new EntityProperty(315, "ClipText")
        {
            Label = "Clip",
            Group = "Layout",
            HelpText = "Enable or disable text clipping.",
        };

        /// <summary>
        /// ShowDropShadowProperty
        /// </summary>
        public static readonly EntityProperty ShowDropShadowProperty = new EntityProperty(329, "ShowDropShadow", "Show Shadow", "Drop Shadow")
        {
            DisplayOrdinal = 1,
            HelpText = "Shows a drop shadow under the text",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// ShadowColor
        /// </summary>
        public static readonly EntityProperty ShadowColorProperty = new EntityProperty(330, "ShadowColor", "Shadow Color", "Drop Shadow")
        {
            DisplayOrdinal = 3,
            HelpText = "Color of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// ShadowX
        /// </summary>
        public static readonly EntityProperty ShadowXProperty = new EntityProperty(331, "ShadowX", "Shadow X Offset", "Drop Shadow")
        {
            DisplayOrdinal = 3,
            HelpText = "X Offset Of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// ShadowY
        /// </summary>
        public static readonly EntityProperty ShadowYProperty = new EntityProperty(332, "ShadowY", "Shadow Y Offset", "Drop Shadow")
        {
            DisplayOrdinal = 3,
            HelpText = "Y Offset Of Drop Shadow",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// SelectorIDProperty
        /// </summary>
        public static readonly EntityProperty SelectorIDProperty = new EntityProperty(333, "SelectorID", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// CursorBlinkRateProperty
        /// </summary>
        public static readonly EntityProperty CursorBlinkRateProperty = new EntityProperty(336, "CursorBlinkRate", "Cursor Blink Rate (ms)", "Show Cursor")
        {
            IsAdvanced = true,
            MaxValue = 5000,
            MinValue = 0,
            DisplayOrdinal = 2,
            HelpText = "Indicates that the cursor should blink ever X miliseconds",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// CursorColorProperty
        /// </summary>
        public static readonly EntityProperty CursorColorProperty = new EntityProperty(337, "CursorColor", "Cursor Color", "Show Cursor")
        {
            IsAdvanced = true,
            DisplayOrdinal = 3,
            HelpText = "Color of cursor if shown",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// CursorWidthProperty
        /// </summary>
        public static readonly EntityProperty CursorWidthProperty = new EntityProperty(338, "CursorWidth", "Cursor Width", "Show Cursor")
        {
            IsAdvanced = true,
            DisplayOrdinal = 4,
            HelpText = "Width of cursor, if shown",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// CursorHeightProperty
        /// </summary>
        public static readonly EntityProperty CursorHeightProperty = new EntityProperty(339, "CursorHeight", "Cursor Height", "Show Cursor")
        {
            IsAdvanced = true,
            DisplayOrdinal = 5,
            HelpText = "Height of cursor, if shown",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        /// <summary>
        /// StringPrimitive constructor
        /// </summary>
        public TextPrimitive()
        {
			// Starts with the cursor turned off, since OnDraw only draws the cursor for values of
			// 0 or more.
			CursorBlinkRate = -1;
			// 255 is the value that makes OnDraw ignore RuntimeSelectorID.
			SelectorID = 255;
		}

        /// <summary>
        /// Build the default reference
        /// </summary>
        public override void BuildPrimitive()
        {
            //----Start Common-------------------------------------------------
            // Get the default settings from the parent object
            base.BuildPrimitive();
            //----End Common---------------------------------------------------

            //-----------------------------------------------------------------
            // Set the default values
            //-----------------------------------------------------------------
            VerticalTextAlignment = Alignment.Bottom;
            // Both alignment defaults are values the editor dropdowns offer.
            HorizontalTextAlignment = Alignment.Left;
            FillColor = Color.White;
            // Stores the default font group as its GUID string, the form GetCharacterMap receives.
            FontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;
            // 12 lies inside the editor range of 4 to 999.
            FontHeight = 12;
            // A fresh set, so no strings carry over from an earlier build.
            TextValue = new StringInstanceSet();
            // Runs on the new set before any value is written; CreateStringInstance uses the same
            // order and then writes into the set's StringInstances.
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(TextValue);
            // Only the current language gets the sample string.
            TextValue.SetDisplayValue(CultureConfiguration.CurrentLanguage, "Sample Text");

            // Gives the default box a size of at least 1 by 1, so PositionStringsToDraw does not
            // bail out with an empty layout.
            Width = 100;
            Height = 25;

            // Turns the cursor off again at the end of the build, whatever value it held before.
            CursorBlinkRate = -1;
        }

        /// <summary>
        /// Draw the graphics for this primitive
        /// </summary>
        /// <param name="drawingEngine">Engine to use to draw</param>
        protected override void OnDraw(IDrawingEngine drawingEngine)
        {
            // Throws when the engine is missing, before the base class draws anything.
            Arg.ValidateNotNull("drawingEngine", drawingEngine);

            //-----------------------------------------------------------------
            // Call the base object OnDraw
            //-----------------------------------------------------------------
            base.OnDraw(drawingEngine);

            //-----------------------------------------------------------------
            // Stop drawing if the user has requested only one selector to be drawn
            //-----------------------------------------------------------------
            if (RuntimeSelectorID != SelectorID && SelectorID != 255)
            {
                // Returning here also skips the cursor, because the cursor is drawn after the
                // text.
                return;
            }

            // Fetched before the layout step because the cursor code below also needs it to
            // measure a space glyph.
            CharacterMapRenderTransform map = CultureConfiguration.GetCharacterMap(FontGroup, FontHeight, CultureConfiguration.CurrentLanguage);
            // Holds the point returned by the last DrawString call. If no lines are drawn, the
            // cursor stays near the origin, moved only by the quarter-space offset.
            DrawingPoint cursor = new DrawingPoint(0, 0);

            //-----------------------------------------------------------------
            // Make sure we can see the app
            //-----------------------------------------------------------------
            if (drawingEngine != null)
            {
                //-------------------------------------------------------------
                // Calc Positions
                //-------------------------------------------------------------
                if (StringsToDraw == null)
                {
                    // Computed only on the first draw; later draws reuse the cached value until it
                    // is replaced, as PrepareStrings in TextScreenAnimator does before each draw.
                    StringsToDraw = PositionStringsToDraw(CultureConfiguration.CurrentLanguage);
                }

                //-------------------------------------------------------------
                // Draw the strings
                //-------------------------------------------------------------
                foreach (KeyValuePair<int, KeyValuePair<GraphemeLine, DrawingRect>> stringDraw in StringsToDraw)
                {
                    // The shadow is drawn first so the normal text paints over it.
                    if (ShowDropShadow)
                    {
                        // The translation is pushed just before the shadow draw and popped right
                        // after, so it moves only the shadow. ShadowY is negated here.
                        drawingEngine.PushTranslateTransform(Math.Round((double)ShadowX), Math.Round((double)(-ShadowY)));
                        // ShadowColor goes to the engine as is, without the CreatePrimitiveColor
                        // pass used for the fill.
                        drawingEngine.DrawString(map, stringDraw.Value.Key, ShadowColor, new DrawingPoint(stringDraw.Value.Value.X, stringDraw.Value.Value.Y));
                        // Pops the shadow offset so the normal text below is drawn without it.
                        drawingEngine.PopTransform();
                    }
                    // Overwritten on every pass, so after the loop the cursor position comes from
                    // the last line in enumeration order.
                    cursor = drawingEngine.DrawString(map, stringDraw.Value.Key, drawingEngine.CreatePrimitiveColor(this, FillColor), new DrawingPoint(stringDraw.Value.Value.X, stringDraw.Value.Value.Y));
                }
            }

            //-----------------------------------------------------------------
            // IF this text box is blinking, we must draw the cursor last so
            // that it is on top of the text
            //-----------------------------------------------------------------
            if (CursorBlinkRate >= 0)
            {
                //-------------------------------------------------------------
                // Determine the size of a space
                //-------------------------------------------------------------
                var charInfo = map.GetGlyph(" ", true);

                //-------------------------------------------------------------
                // Now set the posiiton of the cursor.  We need to shift it by
                // a little bit as the space character provides us with an
                // inconsitent starting X value
                //-------------------------------------------------------------
                cursor.X += (charInfo.GlyphWidth / 4f);
                // Example: if the last string ends at (40, 10) and the space glyph is 8 wide, X
                // becomes 42 and the rectangle is (42, 10, CursorWidth, CursorHeight).
                DrawingRect cursorRect = new DrawingRect(cursor.X, cursor.Y, CursorWidth, CursorHeight);

                //-------------------------------------------------------------
                // Create our cusrsor brush, then draw the cursor.
                //-------------------------------------------------------------
                var cursorBrush = drawingEngine.CreateDrawingBrush(drawingEngine.CreatePrimitiveColor(this, CursorColor));
                // Fills the cursor rectangle with the brush, passing null as the second argument.
                drawingEngine.DrawRectangle(cursorBrush, null, cursorRect);
            }
        }

        /// <summary>
        /// See the base class comments.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // These three properties return false without asking the base class, so they never go
            // through its editable-property logic.
            if ((info.PropertyName == SelectorIDProperty.PropertyName) ||
                (info.PropertyName == NumericOnlyProperty.PropertyName) ||
                (info.PropertyName == ProgrammingTextProperty.PropertyName))
            {
                return false;
            }

            if (info.PropertyName == HorizontalTextAlignmentProperty.PropertyName)
            {
                // Dropdown entries are listed in this order and hold Alignment values.
                ConfigListItemCollection configList = new ConfigListItemCollection()
                {
                    new ConfigListItem("Center", Alignment.Center),
                    new ConfigListItem("Left", Alignment.Left),
                    new ConfigListItem("Right", Alignment.Right)
                };

                // Replaces the dropdown choices on the edit info, then falls through to the base
                // decision below.
                info.UpdateDropDownValues(configList);
            }

            if (info.PropertyName == VerticalTextAlignmentProperty.PropertyName)
            {
                // Vertical choices, listed from top to bottom.
                ConfigListItemCollection configList = new ConfigListItemCollection()
                {
                    new ConfigListItem("Top", Alignment.Top),
                    new ConfigListItem("Center", Alignment.Center),
                    new ConfigListItem("Bottom", Alignment.Bottom)
                };

                // Same replacement for the vertical alignment property.
                info.UpdateDropDownValues(configList);
            }
            // Every property not rejected above, including both alignment properties, is decided
            // by the base class.
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Creates a string instance based on the static display string.
        /// </summary>
        /// <param name="staticDisplayCalue"></param>
        internal void CreateStringInstance(string staticDisplayCalue)
        {
            // Throws away all existing language strings. TextScreenAnimator.PrepareStrings calls
            // this on each BeforeDraw to show the formatted gauge value.
            TextValue = new StringInstanceSet();

            //-----------------------------------------------------------------
            // Update the LanguageExpression
            //-----------------------------------------------------------------
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(TextValue);
            // Every string instance the set holds after VerifyLanguages gets the same value, so
            // every language shows the same text.
            foreach (var item in TextValue.StringInstances)
            {
                // Any language value from before this call is already lost, because TextValue was
                // replaced above.
                item.Value = staticDisplayCalue;
            }
		}

		/// <summary>
		/// Generates a path primitive that contains the character information from this text
		/// </summary>
		/// <param name="language">Language used when generating the text</param>
		/// <param name="assignLanguage"></param>
		/// <returns>Text converted to a path</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        internal PathPrimitive ConvertToPathPrimitive(string language, bool assignLanguage)
        {
			// The Synchronized attribute locks on this instance, so two conversions of the same
			// text never run at once. The path copies the drawing mode and has a transparent pen.
			PathPrimitive convertedText = new PathPrimitive()
			{
				DrawingMode = this.DrawingMode,
				PenColor = Color.Transparent,
				Filled = true,
				FillBrushStyle = BrushType.Solid
			};

			// Setting the begin and end colours to the same value gives a uniform fill.
			convertedText.FillColorBegin = convertedText.FillColorEnd = FillColor;
			// Together with the next line, this drops any outline, so only the filled glyph shapes
			// show.
			convertedText.PenWidth = 0.0f;
			convertedText.Stroked = false;

			//-----------------------------------------------------------------
			// Now set the translation values to move it to the correct place
			//-----------------------------------------------------------------
			CharacterMapRenderTransform characterMap = CultureConfiguration.GetCharacterMap(FontGroup, FontHeight, language);
            // Lays out the text for the requested language, not from the StringsToDraw cache, and
            // does not store the result.
            var drawingInfo = PositionStringsToDraw(language);

			// Collection of paths that make up the graphemes in the text primitive.
			List<DrawingPath> paths = new List<DrawingPath>();

			// Each positioned line becomes its own string path. A line at Y 20 is placed at Y -20.
			foreach (var pair in drawingInfo)
			{
				// The Y parameter is negated because the path is placed inside of a path,
				// and paths expect that their internals have an upper left origin.
				paths.Add(Builders.CreateStringPath(characterMap, pair.Value.Key, new DrawingPoint(pair.Value.Value.X, -1 * pair.Value.Value.Y)));
			}

			// All the line paths are combined into one path, so the whole text becomes a single
			// PathPrimitive.
			var path  = Builders.CreateMergedPath(paths);

			// Hands the merged path to the primitive as its path info.
			convertedText.SetPathInfo(Builders.CreateDrawingPathInfo(path));
			// When true, the path is tagged with the language it was built for; otherwise its
			// Language is empty.
			if(assignLanguage)
			{
				// Records the language this path was laid out in.
				convertedText.Language = language;
			}
			else
			{
				// The empty string is used when no language tag is wanted.
				convertedText.Language = string.Empty;
			}

			// Returns a new primitive; this text primitive is left unchanged.
			return convertedText;
		}

        /// <summary>
        /// Determines based upon the line heigh, text position and scale, where the strings to draw on the screen should be and what they are.
        /// This is separated into its own function as it can be used not only to perform drawing, but to help calculate dimensions for things like paths.
        /// </summary>
        /// <param name="language">Lanuage we are displaying</param>
        /// <returns>Dictionary of strings to draw the glyphs for those strings</returns>
        public StringDrawInfo PositionStringsToDraw(string language)
        {
            //-----------------------------------------------------------------
            // Now get the correct language as our display value
            //-----------------------------------------------------------------
            var displayed = TextValue.GetDisplayValue(language);

            // The override happens after the language lookup, so TextValue is still read even when
            // it is not shown.
            if (this.ProgrammingText)
            {
                displayed = this.ProgrammingString;
            }

            // Selected by font group, height and the given language, which may differ from the
            // current one.
            CharacterMapRenderTransform characterMap = CultureConfiguration.GetCharacterMap(FontGroup, FontHeight, language);

            // Bail if the text box size is too small.
            if (Width < 1 || Height < 1)
            {
                // An empty result means OnDraw's loop draws nothing and ConvertToPathPrimitive
                // merges no paths.
                return new StringDrawInfo();
            }

            // The box is built from X, Y, Width and Height in that order.
            DrawingRect textRect = new DrawingRect(X, Y, Width, Height);

            // Example: WordWrapDisabled false and ClipText 2 give wrapping on and clipping off;
            // ClipText 1 turns clipping on.
            return characterMap.CreateGraphemeLines(displayed, textRect, VerticalTextAlignment, HorizontalTextAlignment, !this.WordWrapDisabled, (ClipText == 1));
        }
    }
}
