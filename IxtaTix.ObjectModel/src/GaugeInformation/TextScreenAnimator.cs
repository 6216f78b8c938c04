using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// A screen animator which will draw text based on the value of the parent gauge / menu variable / text.
    /// </summary>
    public class TextScreenAnimator : ScreenPrimitiveAnimator
    {
        /// <summary>
        /// TextScreenAnimator
        /// </summary>
        public static readonly EntityClass TextScreenAnimatorClass = new EntityClass("TextScreenAnimator");

        /// <summary>
        /// LeadingZeroProperty
        /// </summary>
        public static readonly EntityProperty LeadingZeroProperty = new EntityProperty(322, "LeadingZero", "Leading Zeros", "Data Display")
        {
            MinValue = 0,
            MaxValue = 16,
            DisplayOrdinal = 3,
            HelpText = "Number of digits to show on the left of the decimal point",
        };

        /// <summary>
        /// TextFormatProperty
        /// </summary>
        public static readonly EntityProperty TextFormatProperty = new EntityProperty(323, "TextFormat", "Display Format", "Data Display")
        {
            DisplayOrdinal = 3,
            HelpText = "Convert the display value to hex instead of display base 10 numbers."
        };

        /// <summary>
        /// IndicatorDecimalsProperty
        /// </summary>
        public static readonly EntityProperty IndicatorDecimalsProperty = new EntityProperty(311, "IndicatorDecimals", "Decimals", "Data Display")
        {
            DecimalPlaces = 0,
            MinValue = 0,
            MaxValue = 10,
            DisplayOrdinal = 3,
            HelpText = "Number of digits to show to the right of the decimal",
        };

        /// <summary>
        /// IndicatorDivisorProperty
        /// </summary>
        public static readonly EntityProperty IndicatorDivisorProperty = new EntityProperty(312, "IndicatorDivisor", "Divisor", "Data Display")
        {
            DecimalPlaces = 0,
            MinValue = 1,
            MaxValue = 999,
            DisplayOrdinal = 3,
            HelpText = "Divide the gauge value by this divisor.  For example, if RPM = 6000, with a 100 divisor, you would get 60 displayed.",
        };

        public int IndicatorDecimals
        {
            get { return GetValue<int>(IndicatorDecimalsProperty); }

            set { SetValue(IndicatorDecimalsProperty, value); }
        }

        public double IndicatorDivisor
        {
            get { return GetValue<double>(IndicatorDivisorProperty); }

            set { SetValue(IndicatorDivisorProperty, value); }
        }

        public int LeadingZero
        {
            get { return GetValue<int>(LeadingZeroProperty); }

            set { SetValue(LeadingZeroProperty, value); }
        }
        public TextGaugeFormat TextFormat
        {
            get { return GetValue<TextGaugeFormat>(TextFormatProperty); }

            set { SetValue(TextFormatProperty, value); }
        }

        /// <summary>
        /// Performs Before Draw logic for this ScreenPrimitiveAnimator. 
        /// </summary>
        /// <param name="drawingEngine">Drawing engine to use if needed</param>
        public override void BeforeDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
        {
            base.BeforeDraw(drawingEngine, positionedObject);
            // The strings are rebuilt before every draw, so StringsToDraw never stays null on
            // animated text and OnDraw uses this fresh layout.
            PrepareStrings(positionedObject);
        }
        /// <summary>
        /// Performs logic to precalculate the string to draw... this is its own function to allow the CreateTextPath function to use it
        /// to create paths for our text at the correct value + position for the gauge.
        /// </summary>
        /// <param name="positionedObject">The positioned object</param>
        public void PrepareStrings(PositionedObject positionedObject)
        {
            // Only a Gauge parent supplies a value. For any other object, the text and its cached
            // layout are left unchanged.
            Gauge gauge = positionedObject as Gauge;
            if (gauge != null)
            {
                //-------------------------------------------------------------
                // Get the parent primitive as text and the parent object as a Gauge
                //-------------------------------------------------------------
                TextPrimitive textPrimitive = this.Parent as TextPrimitive;

                //-------------------------------------------------------------
                // String format as we draw.  DO NOT USE verbatim stings here as it breaks the format 
                // we must only use the run time string format
                // Make sure we default to a 0 if try to do a LeadingZero of 0
                // because we sill need a 0 as a starting value.
                //-------------------------------------------------------------
                string indicatorFormat = LeadingZero > 0 ? string.Empty.PadLeft(LeadingZero, '0') : "0";

                // Make sure we put a 0 in if the IndicatorDecimals is larger than 0
                indicatorFormat += (IndicatorDecimals > 0) ? "." + string.Empty.PadRight(IndicatorDecimals, '0') : string.Empty;

                //-------------------------------------------------------------
                // Format the text
                //-------------------------------------------------------------
                string textValue = (gauge.SimulationValue / (IndicatorDivisor == 0.0 ? 1.0 : IndicatorDivisor)).ToString(indicatorFormat);

                // Hex ignores the divisor and decimals and truncates toward zero. For example,
                // 255.9 becomes "FF", and with LeadingZero 4 it becomes "0x00FF".
                if (TextFormat == TextGaugeFormat.ShowInHex)
                {
                    textValue = ((int)(gauge.SimulationValue)).ToString("X");

                    // A LeadingZero of 1 or less adds no padding, because hex output always has at
                    // least one digit.
                    if (LeadingZero > 1)
                    {
                        textValue = textValue.PadLeft(LeadingZero, '0');
                    }

                    // The "0x" prefix is added after padding, so it does not count toward
                    // LeadingZero.
                    textValue = "0x" + textValue;
                }
                else if ((int)TextFormat >= (int)TextGaugeFormat.TimeInHMS)
                {
                    //---------------------------------------------------------
                    // Handle Time Conversion Cases.  Our TextGaugeFormat is a long list of digits, loosh together seconds, hours, minutes, and AM/PM
                    //---------------------------------------------------------
                    double seconds = gauge.SimulationValue;
                    // The AM string is used for any value under 43200 seconds, even by formats
                    // without AmPm; only the formats ending in {3} show it.
                    string ampmString = string.Empty;

                    //---------------------------------------------------------
                    // Convert AM/PM
                    //---------------------------------------------------------
                    if (TextFormat.ToString().Contains("AmPm") && seconds >= 43200)
                    {
                        // From 12 hours (43200 s) up, the PM string is used and the value is
                        // shifted back into 0 to 43199. For example, 50400 s becomes 7200 s, which
                        // reads as 02 PM.
                        ampmString = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.TimePMString.GetDisplayValue(CultureConfiguration.CurrentLanguage);
                        seconds -= 43200;
                        if (seconds >= 43200)
                        {
                            // Anything from 24 hours up shows as 11:59:59 PM.
                            seconds = 43199; //if over 24hrs, clamp it off at 24hrs
                        }
                    }
                    else
                    {
                        // The separator and the AM/PM strings come from the current language, so
                        // they follow a language switch at runtime.
                        ampmString = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.TimeAMString.GetDisplayValue(CultureConfiguration.CurrentLanguage);
                    }

                    //---------------------------------------------------------
                    // Gather the seperator character
                    //---------------------------------------------------------
                    string sepString = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.TimeSeparatorString.GetDisplayValue(CultureConfiguration.CurrentLanguage);


                        //---------------------------------------------------------
                        // Convert Seconds to HH:MM:SS
                        //---------------------------------------------------------
                        double hours = Math.Floor(seconds / 3600d);
                        // Fractional seconds go only into secs. {2:00} rounds them, so 59.6 s can
                        // show as "60".
                        double mins = Math.Floor((seconds % 3600d) / 60d);
                        double secs = seconds % 60d;
                        //for 12 hour clock, hour 0 becomes 12
                        hours = ((TextFormat == TextGaugeFormat.TimeInHMSAmPm || TextFormat == TextGaugeFormat.TimeInHMAmPm) && hours == 0) ? 12 : hours;

                        // Each later assignment overrides the earlier one only for its own format,
                        // so exactly one pattern is chosen, and a format matching none of them
                        // leaves it empty. Index {4} is the separator and {3} is AM/PM.
                        string tFormat = TextFormat == TextGaugeFormat.TimeInHMS ? "{0:00}{4}{1:00}{4}{2:00}" : string.Empty;
                        tFormat = TextFormat == TextGaugeFormat.TimeInHM ? "{0:00}{4}{1:00}" : tFormat;
                        tFormat = TextFormat == TextGaugeFormat.TimeInHMSAmPm ? "{0:00}{4}{1:00}{4}{2:00} {3}" : tFormat;
                        tFormat = TextFormat == TextGaugeFormat.TimeInHMAmPm ? "{0:00}{4}{1:00} {3}" : tFormat;
                        // HHHM does not wrap at 24 hours. For example, 360000 s gives "100:00".
                        tFormat = TextFormat == TextGaugeFormat.TimeInHHHM ? "{0:##0}{4}{1:00}" : tFormat;

                        // The Trimmed H:M:S formats drop the hour field entirely when hours is 0.
                        // For example, 125 s gives "2:05" rather than "0:02:05".
                        tFormat = TextFormat == TextGaugeFormat.TimeInHMSAmPmTrimmed && hours > 0 ? "{0:#0}{4}{1:00}{4}{2:00} {3}" : tFormat;
                        tFormat = TextFormat == TextGaugeFormat.TimeInHMSTrimmed && hours > 0 ? "{0:#0}{4}{1:00}{4}{2:00}" : tFormat;
                        tFormat = TextFormat == TextGaugeFormat.TimeInHMSAmPmTrimmed && hours == 0 ? "{1:#0}{4}{2:00} {3}" : tFormat;
                        tFormat = TextFormat == TextGaugeFormat.TimeInHMSTrimmed && hours == 0 ? "{1:#0}{4}{2:00}" : tFormat;
                        tFormat = TextFormat == TextGaugeFormat.TimeInHMTrimmed ? "{0:#0}{4}{1:00}" : tFormat;
                        tFormat = TextFormat == TextGaugeFormat.TimeInHMAmPmTrimmed ? "{0:#0}{4}{1:00} {3}" : tFormat;

                        // Arguments go in as hours, mins, secs, AM/PM, separator, matching indices
                        // 0 to 4 in the patterns above.
                        textValue = String.Format(tFormat, hours, mins, secs, ampmString, sepString);
                }

                //-------------------------------------------------------------
                // Create a string instance to display a single language at runtime
                //-------------------------------------------------------------
                textPrimitive.CreateStringInstance(textValue);
                // The layout is stored here so OnDraw skips its own layout step and draws the
                // fresh value.
                textPrimitive.StringsToDraw = textPrimitive.PositionStringsToDraw(CultureConfiguration.CurrentLanguage);
            }
        }

        /// <summary>
        /// Performs After Draw logic for this ScreenPrimitiveAnimator. 
        /// </summary>
        /// <param name="drawingEngine">Drawing engine to use if needed</param>
        public override void AfterDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
        {
            base.AfterDraw(drawingEngine, positionedObject);

            TextPrimitive textPrimitive = this.Parent as TextPrimitive;
            // The animator's parent is taken to be a TextPrimitive; the grandparent is the object
            // whose primitive list is checked below.
            PositionedObject grandparent = textPrimitive.Parent as PositionedObject;


            if (grandparent != null)
            {
                // A transform is pushed only when the grandparent's last primitive ends with a
                // TextFollowerScreenAnimator. That push must be matched by a pop elsewhere, and
                // the early return keeps exactly one push in every case.
                if (grandparent.Primitives.Last().Animators.LastOrDefault() is TextFollowerScreenAnimator)
                {
                    if (textPrimitive.StringsToDraw.Count == 0)
                    {
                        // An identity push still happens when there is no text, so the matching
                        // pop stays balanced.
                        drawingEngine.PushTranslateTransform(0, 0);
                        return;
                    }
                    foreach (var item in textPrimitive.StringsToDraw)
                    {
                        // Only the first entry is used. It places the following content at the
                        // right edge and the Y position of that line's box.
                        drawingEngine.PushTranslateTransform(item.Value.Value.X + item.Value.Value.Width, item.Value.Value.Y);
                        break;
                    }
                }
            }
        }
    }
}
