/*
 * Describes a map point with Latitude and Longitude, an icon index, a fixed-size byte-array
 * description, a distance, a leader value and a colour stored as ints, a long ExternalId and a
 * Following flag. Every property reads and writes through EntityBase's GetValue and SetValue under
 * its own static EntityProperty descriptor, and the class keeps no fields. WayPointClass names the
 * entity for the framework.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

public class WayPoint: EntityBase
{
    /// <summary>
    /// The property and its descriptor's string are both "IconIndex", but the static field is
    /// IconProperty. Code that refers to the descriptor must use the field name IconProperty.
    /// </summary>
    public int IconIndex
    {
        get => GetValue<int>(IconProperty);
        set => SetValue(IconProperty, value);
    }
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
    public byte[] Description
    {
        get => GetValue<byte[]>(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }
    public float Distance
    {
        get => GetValue<float>(DistanceProperty);
        set => SetValue(DistanceProperty, value);
    }
    /// <summary>
    /// IsLeader is an int, not a bool like Following, so values other than 0 and 1 can be stored
    /// and read back.
    /// </summary>
    public int IsLeader
    {
        get => GetValue<int>(IsLeaderProperty);
        set => SetValue(IsLeaderProperty, value);
    }
    public int TrackColor
    {
        get => GetValue<int>(TrackColorProperty);
        set => SetValue(TrackColorProperty, value);
    }
    public long ExternalId
    {
        get => GetValue<long>(ExternalIdProperty);
        set => SetValue(ExternalIdProperty, value);
    }
    public bool Following
    {
        get => GetValue<bool>(FollowingProperty);
        set => SetValue(FollowingProperty, value);
    }

    public static readonly EntityClass WayPointClass = new("WayPoint");

    /// <summary>
    /// Ids 99 to 107 map to DisplayOrdinal 1 to 9 (id minus 98). So IconIndex, the first property
    /// declared above, has id 101 and is displayed third, after Latitude and Longitude.
    /// </summary>
    public static readonly EntityProperty LatitudeProperty =
        new (99, "Latitude") { DisplayOrdinal = 1 };
    public static readonly EntityProperty LongitudeProperty =
        new (100, "Longitude") { DisplayOrdinal = 2 };
    public static readonly EntityProperty IconProperty =
        new (101, "IconIndex") { DisplayOrdinal = 3 };
    /// <summary>
    /// Description is the only descriptor here with a FixedSizeProperty, set to 100.
    /// </summary>
    public static readonly EntityProperty DescriptionProperty =
        new (102, "Description") { DisplayOrdinal = 4, FixedSizeProperty = 100};
    public static readonly EntityProperty DistanceProperty =
        new (103, "Distance") { DisplayOrdinal = 5 };
    public static readonly EntityProperty IsLeaderProperty =
        new (104, "IsLeader") { DisplayOrdinal = 6 };
    public static readonly EntityProperty TrackColorProperty =
        new (105, "TrackColor") { DisplayOrdinal = 7 };
    public static readonly EntityProperty ExternalIdProperty =
        new (106, "ExternalId") { DisplayOrdinal = 8 };
    public static readonly EntityProperty FollowingProperty =
        new (107, "Following") { DisplayOrdinal = 9};
}
