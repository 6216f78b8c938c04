/*
 * Represents a date and time split into seven integer fields, Year down to Second plus TimeZone.
 * Each property reads and writes through EntityBase's GetValue and SetValue under a static
 * EntityProperty descriptor. This class itself checks no ranges, so it passes a Month of 13 or a
 * negative Second on to SetValue unchanged.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

public class TimePoint : EntityBase
{
    public int Year
    {
        get => GetValue<int>(YearProperty);
        set => SetValue(YearProperty, value);
    }
    public int Month
    {
        get => GetValue<int>(MonthProperty);
        set => SetValue(MonthProperty, value);
    }
    public int Day
    {
        get => GetValue<int>(DayProperty);
        set => SetValue(DayProperty, value);
    }
    public int Hour
    {
        get => GetValue<int>(HourProperty);
        set => SetValue(HourProperty, value);
    }
    public int Minute
    {
        get => GetValue<int>(MinuteProperty);
        set => SetValue(MinuteProperty, value);
    }
    public int Second
    {
        get => GetValue<int>(SecondProperty);
        set => SetValue(SecondProperty, value);
    }
    /// <summary>
    /// TimeZone is a plain int, and this class fixes no unit or range for it.
    /// </summary>
    public int TimeZone
    {
        get => GetValue<int>(TimeZoneProperty);
        set => SetValue(TimeZoneProperty, value);
    }

    public static readonly EntityClass TimePointClass = new("TimePoint");

    /// <summary>
    /// Ids run from 101 to 107, and each DisplayOrdinal is the id minus 100. So Year (101) is
    /// first, Second (106) is sixth and TimeZone (107) is seventh, matching the declaration order
    /// of the properties.
    /// </summary>
    public static readonly EntityProperty YearProperty =
        new EntityProperty(101, "Year"){  DisplayOrdinal = 1 };
    public static readonly EntityProperty MonthProperty =
        new EntityProperty(102, "Month") { DisplayOrdinal = 2};
    public static readonly EntityProperty DayProperty =
        new EntityProperty(103, "Day") { DisplayOrdinal = 3};
    public static readonly EntityProperty HourProperty =
        new EntityProperty(104, "Hour") { DisplayOrdinal = 4};
    public static readonly EntityProperty MinuteProperty =
        new EntityProperty(105, "Minute") { DisplayOrdinal = 5};
    public static readonly EntityProperty SecondProperty =
        new EntityProperty(106, "Second") { DisplayOrdinal = 6};
    public static readonly EntityProperty TimeZoneProperty =
        new EntityProperty(107, "TimeZone") { DisplayOrdinal = 7 };

}
