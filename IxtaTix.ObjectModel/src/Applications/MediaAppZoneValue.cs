/*
 * Defines application data that pairs a zone number with a value, both kept as ints in the
 * property store under ids 101 and 102 in the Zone Data group. New instances start at zone 1 with
 * value 50, and Value declares a range of -100 to 100 in its property metadata. EnumerationType
 * always returns the ScreenExpressionConstants type, and the editable-property hook leaves every
 * decision to the base class.
 */
using System;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class MediaAppZoneValue : Programming.ApplicationDataBase
    {
        public static readonly EntityClass MediaAppZoneValueClass = new EntityClass("MediaAppZoneValue", Int16.MaxValue);

        public static readonly EntityProperty ZoneProperty =
            new EntityProperty(101, "Zone") { Label = "Zone", Group = "Zone Data" };
        public int Zone
        {
            get { return GetValue<int>(ZoneProperty); }
            set { SetValue(ZoneProperty, value); }
        }

        public static readonly EntityProperty ValueProperty =
            new EntityProperty(102, "Value") { Label = "Value", Group = "Zone Data" ,MinValue = -100, MaxValue = 100};
        public int Value
        {
            get { return GetValue<int>(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public Type EnumerationType { get { return typeof(ScreenExpressionConstants); } }

        public MediaAppZoneValue()
        {
            this.Zone = 1;
            this.Value = 50;
        }

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            return base.OnAddEditableProperty(info);
        }
    }
}
