/*
 * Describes one zone of a gauge back plate as an angular band between an inner and an outer
 * radius. Each value is kept in the entity property store through GetValue and SetValue, keyed by
 * the static EntityProperty descriptors. The zone's label is built from its start and end angles,
 * and that label is also its display name and its string form. A new zone starts with red as both
 * its day and its night colour.
 */
using System;
using System.Drawing;

using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class BackPlateZone : ScreenObject, IComparable<BackPlateZone>
    {
        public static readonly EntityClass BackPlateZoneClass = new EntityClass("BackPlateZone");
        public Color ColorSet_ActiveDay
        {
            get
            {
                return GetValue<Color>(BackPlateZone.ColorSetActiveDayProperty);
            }
            set
            {
                SetValue(BackPlateZone.ColorSetActiveDayProperty, value, false);
            }
        }

        public Color ColorSet_ActiveNight
        {
            get
            {
                return GetValue<Color>(BackPlateZone.ColorSetActiveNightProperty);
            }
            set
            {
                SetValue(BackPlateZone.ColorSetActiveNightProperty, value, false);
            }
        }


        /// <summary>
        /// Property descriptors pair a numeric id with a name. The colour pair takes ids 301 and
        /// 302, and the geometry below takes 305 through 308.
        /// </summary>
        public static readonly EntityProperty ColorSetActiveDayProperty = new EntityProperty(301, "ColorSet_ActiveDay");
        public static readonly EntityProperty ColorSetActiveNightProperty = new EntityProperty(302, "ColorSet_ActiveNight");

        public string ZoneName
        {
            get 
            {
                // The label is rebuilt on every read, so it always reflects the current angles;
                // StartAngle 230 and EndAngle -50 give "Zone 230 to -50".
                return "Zone " + StartAngle + " to " + EndAngle;
            }
        }

        public int InnerRadius
        {
            get
            {
                return GetValue<int>(BackPlateZone.InnerRadiusProperty);
            }
            set
            {
                SetValue(BackPlateZone.InnerRadiusProperty, value, false);
            }
        }

        public int OuterRadius
        {
            get
            {
                return GetValue<int>(BackPlateZone.OuterRadiusProperty);
            }
            set
            {
                SetValue(BackPlateZone.OuterRadiusProperty, value, false);
            }
        }

        public int StartAngle
        {
            get
            {
                return GetValue<int>(BackPlateZone.StartAngleProperty);
            }
            set
            {
                SetValue(BackPlateZone.StartAngleProperty, value, false);
            }
        }
        /// <summary>
        /// The radii declare a range of 0 to 9999, and the angles below declare -360 to 360, which
        /// admits negative angles.
        /// </summary>
        public static readonly EntityProperty InnerRadiusProperty = new EntityProperty(305, "InnerRadius")
        {
            MinValue = 0,
            MaxValue = 9999
        };
        public static readonly EntityProperty OuterRadiusProperty = new EntityProperty(306, "OuterRadius")
        {
            MinValue = 0,
            MaxValue = 9999
        };
        public static readonly EntityProperty StartAngleProperty = new EntityProperty(307, "StartAngle")
        {
            MinValue = -360,
            MaxValue = 360
        };

        public int EndAngle
        {
            get
            {
                return GetValue<int>(BackPlateZone.EndAngleProperty);
            }
            set
            {
                SetValue(BackPlateZone.EndAngleProperty, value, false);
            }
        }

        public static readonly EntityProperty EndAngleProperty = new EntityProperty(308, "EndAngle")
        {
            MinValue = -360,
            MaxValue = 360
        };

        /// <summary>
        /// The display name always mirrors ZoneName and assignments are ignored, so a zone is
        /// renamed only by changing its angles.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return this.ZoneName;
            }
            set
            {
                // Do nothing
            }
        }

        public BackPlateZone()
        {
            this.ColorSet_ActiveDay = Color.Red;
            this.ColorSet_ActiveNight = Color.Red;
        }

        /// <summary>
        /// The typed comparison delegates to the base ScreenObject CompareTo; nothing about the
        /// angles or radii is compared here.
        /// </summary>
        public int CompareTo(BackPlateZone other)
        {
            return base.CompareTo(other);
        }

        public override string ToString()
        {
            return ZoneName;
        }
    }
}
