/*
 * Groups the values kept for one track: a fixed-size UID and description, a hidden flag, two
 * System.Drawing colours, four geographic bounds, distance and time totals, width, point count, a
 * selected point range, drawing style settings and a following flag. As in the other entities,
 * each property goes through EntityBase's GetValue and SetValue with a static EntityProperty
 * descriptor, so the class has no fields of its own. The descriptors fall into two groups: the
 * first four set DisplayOrdinal, and the rest set only HideInScripting.
 */
using System.Drawing;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

public class TrackInfo : EntityBase
{
    public byte[] UID
    {
        get => GetValue<byte[]>(UIDProperty);
        set => SetValue(UIDProperty, value);
    }
    /// <summary>
    /// TrackHidden is declared above TrackColor, yet its descriptor has id 102 and ordinal 3, after
    /// TrackColor's 101 and 2. Property order here sets neither ids nor ordinals; only the
    /// descriptors do.
    /// </summary>
    public bool TrackHidden
    {
        get => GetValue<bool>(TrackHiddenProperty);
        set => SetValue(TrackHiddenProperty, value);
    }
    /// <summary>
    /// TrackColor here is a System.Drawing.Color, whereas WayPoint declares its own TrackColor as
    /// an int under a separate descriptor.
    /// </summary>
    public Color TrackColor
    {
        get => GetValue<Color>(TrackColorProperty);
        set => SetValue(TrackColorProperty, value);
    }
    public byte[] Description
    {
        get => GetValue<byte[]>(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }
    /// <summary>
    /// The four bounds are independent floats. Nothing in this class checks NorthernBound against
    /// SouthernBound or EasternBound against WesternBound.
    /// </summary>
    public float NorthernBound
    {
        get => GetValue<float>(NorthernBoundProperty);
        set => SetValue(NorthernBoundProperty, value);
    }
    public float SouthernBound
    {
        get => GetValue<float>(SouthernBoundProperty);
        set => SetValue(SouthernBoundProperty, value);
    }
    public float EasternBound
    {
        get => GetValue<float>(EasternBoundProperty);
        set => SetValue(EasternBoundProperty, value);
    }
    public float WesternBound
    {
        get => GetValue<float>(WesternBoundProperty);
        set => SetValue(WesternBoundProperty, value);
    }
    public float TrackDistance
    {
        get => GetValue<float>(TrackDistanceProperty);
        set => SetValue(TrackDistanceProperty, value);
    }
    public float TrackTime
    {
        get => GetValue<float>(TrackTimeProperty);
        set => SetValue(TrackTimeProperty, value);
    }
    public uint TrackWidth
    {
        get => GetValue<uint>(TrackWidthProperty);
        set => SetValue(TrackWidthProperty, value);
    }
    /// <summary>
    /// TrackPointCount is unsigned, so it can never hold a negative count.
    /// </summary>
    public uint TrackPointCount
    {
        get => GetValue<uint>(TrackPointCountProperty);
        set => SetValue(TrackPointCountProperty, value);
    }
    /// <summary>
    /// SelectedBeginPoint and SelectedEndPoint are unsigned, so neither can hold a negative value.
    /// This class does not check that begin is at most end, or that either is below
    /// TrackPointCount.
    /// </summary>
    public uint SelectedBeginPoint
    {
        get => GetValue<uint>(SelectedBeginPointProperty);
        set => SetValue(SelectedBeginPointProperty, value);
    }
    public uint SelectedEndPoint
    {
        get => GetValue<uint>(SelectedEndPointProperty);
        set => SetValue(SelectedEndPointProperty, value);
    }
    public Color SelectionColor
    {
        get => GetValue<Color>(SelectionColorProperty);
        set => SetValue(SelectionColorProperty, value);
    }
    public uint DrawTrackStyle
    {
        get => GetValue<uint>(DrawTrackStyleProperty);
        set => SetValue(DrawTrackStyleProperty, value);
    }
    public uint DrawTrackStyleDotSize
    {
        get => GetValue<uint>(DrawTrackStyleDotSizeProperty);
        set => SetValue(DrawTrackStyleDotSizeProperty, value);
    }
    public float TrimmedDistance
    {
        get => GetValue<float>(TrimmedDistanceProperty);
        set => SetValue(TrimmedDistanceProperty, value);
    }
    public bool Following
    {
        get => GetValue<bool>(FollowingProperty);
        set => SetValue(FollowingProperty, value);
    }

    /// <summary>
    /// The class descriptor named TrackInfo, shared by every instance.
    /// </summary>
    public static readonly EntityClass TrackInfoClass = new("TrackInfo");

    /// <summary>
    /// Only the first four descriptors carry a DisplayOrdinal, 1 to 4. The two byte-array
    /// properties, UID and Description, also set FixedSizeProperty, to 64 and 128 respectively.
    /// </summary>
    public static readonly EntityProperty UIDProperty =
        new (99, "UID") { DisplayOrdinal = 1, FixedSizeProperty = 64 };
    public static readonly EntityProperty TrackColorProperty =
        new(101, "TrackColor") { DisplayOrdinal = 2};
    public static readonly EntityProperty TrackHiddenProperty =
        new (102, "TrackHidden") { DisplayOrdinal = 3};
    public static readonly EntityProperty DescriptionProperty =
        new (104, "Description") { DisplayOrdinal = 4, FixedSizeProperty = 128};
    /// <summary>
    /// From id 105 to 119, descriptors set HideInScripting to false explicitly and give no
    /// DisplayOrdinal, leaving that value to whatever EntityProperty holds by default.
    /// </summary>
    public static readonly EntityProperty NorthernBoundProperty =
        new (105, "NorthernBound") { HideInScripting = false };
    public static readonly EntityProperty SouthernBoundProperty =
        new (106, "SouthernBound") { HideInScripting = false };
    public static readonly EntityProperty EasternBoundProperty =
        new (107, "EasternBound") { HideInScripting = false };
    public static readonly EntityProperty WesternBoundProperty =
        new (108, "WesternBound") { HideInScripting = false };
    public static readonly EntityProperty TrackDistanceProperty =
        new (109, "TrackDistance") { HideInScripting = false };
    public static readonly EntityProperty TrackTimeProperty =
        new (110, "TrackTime") { HideInScripting = false };
    public static readonly EntityProperty TrackWidthProperty =
        new (111, "TrackWidth") { HideInScripting = false };
    public static readonly EntityProperty TrackPointCountProperty =
        new (112, "TrackPointCount") { HideInScripting = false };
    public static readonly EntityProperty SelectedBeginPointProperty =
        new (113, "SelectedBeginPoint") { HideInScripting = false };
    public static readonly EntityProperty SelectedEndPointProperty =
        new (114, "SelectedEndPoint") { HideInScripting = false };
    public static readonly EntityProperty SelectionColorProperty =
        new (115, "SelectionColor") { HideInScripting = false };
    public static readonly EntityProperty DrawTrackStyleProperty =
        new (116, "DrawTrackStyle") { HideInScripting = false };
    public static readonly EntityProperty DrawTrackStyleDotSizeProperty =
        new (117, "DrawTrackStyleDotSize") { HideInScripting = false };
    public static readonly EntityProperty TrimmedDistanceProperty =
        new (118, "TrimmedDistance") { HideInScripting = false };
    public static readonly EntityProperty FollowingProperty =
        new (119, "Following") { HideInScripting = false };
}
