/*
 * Describes one value range of a bar gauge: day and night colours, a minimum and maximum gauge
 * value, and a size, all held in the entity property store through static EntityProperty
 * descriptors. Its label comes from the value range. Its size falls back to the owning bar gauge's
 * minor length when no size has been stored.
 */
using System;
using System.Drawing;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class BarGaugeZone : ScreenObject, IComparable<BarGaugeZone>
    {
        public static readonly EntityClass BarGaugeClass = new EntityClass("BarGaugeZone");
        public Color ColorSet_ActiveDay
        {
            get
            {
                return GetValue<Color>(BarGaugeZone.ColorSetActiveDayProperty);
            }
            set
            {
                SetValue(BarGaugeZone.ColorSetActiveDayProperty, value, false);
            }
        }

        public Color ColorSet_ActiveNight
        {
            get
            {
                return GetValue<Color>(BarGaugeZone.ColorSetActiveNightProperty);
            }
            set
            {
                SetValue(BarGaugeZone.ColorSetActiveNightProperty, value, false);
            }
        }


        public static readonly EntityProperty ColorSetActiveDayProperty = new EntityProperty(301, "ColorSet_ActiveDay");
        public static readonly EntityProperty ColorSetActiveNightProperty = new EntityProperty(302, "ColorSet_ActiveNight");

        public string ZoneName
        {
            get
            {
                // Doubles are formatted with the current culture when they are concatenated, so a
                // range of 0 to 12.5 may print with a comma as the decimal separator, depending on
                // the locale.
                return "Zone " + MinimumValue + " to " + MaximumValue;
            }
        }

        public double MinimumValue
        {
            get
            {
                return GetValue<double>(BarGaugeZone.MinimumValueProperty);
            }
            set
            {
                SetValue(BarGaugeZone.MinimumValueProperty, value, false);
            }
        }
        /// <summary>
        /// Both bounds use the decimal limits, so in practice no limit is declared for either end
        /// of the range.
        /// </summary>
        public static readonly EntityProperty MinimumValueProperty = new EntityProperty(305, "MinimumValue")
        {
            MinValue = decimal.MinValue,
            MaxValue = decimal.MaxValue
        };


        public double MaximumValue
        {
            get
            {
                return GetValue<double>(BarGaugeZone.MaximumValueProperty);
            }
            set
            {
                SetValue(BarGaugeZone.MaximumValueProperty, value, false);
            }
        }
        public static readonly EntityProperty MaximumValueProperty = new EntityProperty(306, "MaximumValue")
        {
            MinValue = decimal.MinValue,
            MaxValue = decimal.MaxValue
        };


        public double Size
        {
            get
            {
                double value = GetValue<double>(BarGaugeZone.SizeProperty);
                // A stored 0 is treated as unset. When a parent is present, its MinorLength is
                // returned instead, so a size explicitly set to 0 still reports the parent's
                // length; for example, MinorLength 12 gives Size 12. The parent must be a BarGauge
                // here, or the cast throws InvalidCastException.
                if (value == 0 && Parent != null)
                {
                    value = Convert.ToDouble(((BarGauge)Parent).MinorLength);
                }
                return value;
            }
            set
            {
                SetValue(BarGaugeZone.SizeProperty, value, false);
            }
        }
        public static readonly EntityProperty SizeProperty = new EntityProperty(307, "Size")
        {
            MinValue = 0,
            MaxValue = 9999
        };

        public int CompareTo(BarGaugeZone other)
        {
            return base.CompareTo(other);
        }

        public override string ToString()
        {
            return ZoneName;
        }
    }
}
