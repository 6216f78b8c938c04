/*
 * Describes one track point: float Latitude and Longitude plus integer StartStop, Time and
 * Altitude. Each is stored through EntityBase's GetValue and SetValue under a static descriptor.
 * Ids run from 99 to 103, with DisplayOrdinal equal to the id minus 98, so Latitude (99) is first
 * and Altitude (103) fifth.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

public class TrackPoint : EntityBase
{
    public float Latitude
    {
        get => GetValue<float>(LatitudeProperty);
        set => SetValue(LatitudeProperty, value);

    }
    public float Longitude
    {
        get => GetValue<float>(LongitudeProperty);
        set => SetValue(LongitudeProperty, value);
    }
    public int StartStop
    {
        get => GetValue<int>(StartStopProperty);
        set => SetValue(StartStopProperty, value);
    }
    /// <summary>
    /// Time and Altitude are ints, unlike the float coordinates. C# has no implicit float-to-int
    /// conversion, so a caller holding a float must cast or round it before assigning.
    /// </summary>
    public int Time
    {
        get => GetValue<int>(TimeProperty);
        set => SetValue(TimeProperty, value);
    }
    public int Altitude
    {
        get => GetValue<int>(AltitudeProperty);
        set => SetValue(AltitudeProperty, value);
    }

    public static readonly EntityClass TrackPointClass = new("TrackPoint");

    public static readonly EntityProperty LatitudeProperty =
        new EntityProperty(99, "Latitude") { DisplayOrdinal = 1};
    public static readonly EntityProperty LongitudeProperty =
        new EntityProperty(100, "Longitude") { DisplayOrdinal = 2};
    public static readonly EntityProperty StartStopProperty =
        new EntityProperty(101, "StartStop") { DisplayOrdinal = 3};
    public static readonly EntityProperty TimeProperty =
        new EntityProperty(102, "Time") { DisplayOrdinal = 4};
    public static readonly EntityProperty AltitudeProperty =
        new EntityProperty(103, "Altitude") { DisplayOrdinal = 5};
}
