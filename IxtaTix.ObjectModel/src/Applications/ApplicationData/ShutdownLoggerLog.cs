/*
 * Defines a log-record entity with one float Timestamp and twenty numbered float values, Value01
 * to Value20. The class keeps no backing fields. Every property reads and writes through
 * EntityBase's GetValue and SetValue, keyed by a static EntityProperty descriptor declared at the
 * bottom of the class. Each descriptor pairs a numeric id with a name and a DisplayOrdinal, and
 * ShutdownLoggerLogClass gives the entity its class name. Adding a value means adding both a
 * property and a matching descriptor.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

/// <summary>
/// The properties come before the descriptors they use. That is allowed because C# runs every
/// static field initializer before the first instance exists, so a getter never sees an unset
/// descriptor field.
/// </summary>
public class ShutdownLoggerLog : EntityBase
{
    /// <summary>
    /// A single class descriptor, created once when the type is first used and shared by all
    /// instances. Its string matches the class name.
    /// </summary>
    public static readonly EntityClass ShutdownLoggerLogClass = new("ShutdownLoggerLog");

    /// <summary>
    /// Like every property below, Timestamp holds nothing itself. SetValue stores the value under
    /// TimestampProperty, and GetValue&lt;float&gt; reads it back under the same descriptor, so
    /// getter and setter must always name the same field.
    /// </summary>
    public float Timestamp
    {
        get => GetValue<float>(TimestampProperty);
        set => SetValue(TimestampProperty, value);
    }
    /// <summary>
    /// Value01 through Value20 repeat one pattern. A new Value21 would need its own property here
    /// and a descriptor below with a new id and ordinal, and its getter and setter would both have
    /// to name that descriptor.
    /// </summary>
    public float Value01
    {
        get => GetValue<float>(Value01Property);
        set => SetValue(Value01Property, value);
    }
    public float Value02
    {
        get => GetValue<float>(Value02Property);
        set => SetValue(Value02Property, value);
    }
    public float Value03
    {
        get => GetValue<float>(Value03Property);
        set => SetValue(Value03Property, value);
    }
    public float Value04
    {
        get => GetValue<float>(Value04Property);
        set => SetValue(Value04Property, value);
    }
    public float Value05
    {
        get => GetValue<float>(Value05Property);
        set => SetValue(Value05Property, value);
    }
    public float Value06
    {
        get => GetValue<float>(Value06Property);
        set => SetValue(Value06Property, value);
    }
    public float Value07
    {
        get => GetValue<float>(Value07Property);
        set => SetValue(Value07Property, value);
    }
    public float Value08
    {
        get => GetValue<float>(Value08Property);
        set => SetValue(Value08Property, value);
    }
    public float Value09
    {
        get => GetValue<float>(Value09Property);
        set => SetValue(Value09Property, value);
    }
    public float Value10
    {
        get => GetValue<float>(Value10Property);
        set => SetValue(Value10Property, value);
    }
    public float Value11
    {
        get => GetValue<float>(Value11Property);
        set => SetValue(Value11Property, value);
    }
    public float Value12
    {
        get => GetValue<float>(Value12Property);
        set => SetValue(Value12Property, value);
    }
    public float Value13
    {
        get => GetValue<float>(Value13Property);
        set => SetValue(Value13Property, value);
    }
    public float Value14
    {
        get => GetValue<float>(Value14Property);
        set => SetValue(Value14Property, value);
    }
    public float Value15
    {
        get => GetValue<float>(Value15Property);
        set => SetValue(Value15Property, value);
    }
    public float Value16
    {
        get => GetValue<float>(Value16Property);
        set => SetValue(Value16Property, value);
    }
    public float Value17
    {
        get => GetValue<float>(Value17Property);
        set => SetValue(Value17Property, value);
    }
    public float Value18
    {
        get => GetValue<float>(Value18Property);
        set => SetValue(Value18Property, value);
    }
    public float Value19
    {
        get => GetValue<float>(Value19Property);
        set => SetValue(Value19Property, value);
    }
    /// <summary>
    /// Value20 is the last slot. Its descriptor has id 220 and DisplayOrdinal 21, the highest in
    /// the class.
    /// </summary>
    public float Value20
    {
        get => GetValue<float>(Value20Property);
        set => SetValue(Value20Property, value);
    }

    /// <summary>
    /// Ids run from 200 to 220, and DisplayOrdinal is always the id minus 199. So Timestamp (200)
    /// is shown first, Value10 (210) eleventh and Value20 (220) twenty-first.
    /// </summary>
    public static readonly EntityProperty TimestampProperty = 
        new (200, "Timestamp") {  DisplayOrdinal = 1 };
    /// <summary>
    /// The two-digit suffix makes the names sort in the same order as their ids and ordinals. For
    /// example, Value02 sorts before Value10, just as 202 comes before 210.
    /// </summary>
    public static readonly EntityProperty Value01Property =
        new (201, "Value01") { DisplayOrdinal = 2};
    public static readonly EntityProperty Value02Property =
        new (202, "Value02") { DisplayOrdinal = 3};
    public static readonly EntityProperty Value03Property =
        new (203, "Value03") { DisplayOrdinal = 4};
    public static readonly EntityProperty Value04Property =
        new (204, "Value04") { DisplayOrdinal = 5};
    public static readonly EntityProperty Value05Property =
        new (205, "Value05") { DisplayOrdinal = 6};
    public static readonly EntityProperty Value06Property =
        new (206, "Value06") { DisplayOrdinal = 7};
    public static readonly EntityProperty Value07Property =
        new (207, "Value07") { DisplayOrdinal = 8};
    public static readonly EntityProperty Value08Property =
        new (208, "Value08") { DisplayOrdinal = 9};
    public static readonly EntityProperty Value09Property =
        new (209, "Value09") { DisplayOrdinal = 10};
    public static readonly EntityProperty Value10Property =
        new (210, "Value10") { DisplayOrdinal = 11 };
    public static readonly EntityProperty Value11Property =
        new (211, "Value11") { DisplayOrdinal = 12 };
    public static readonly EntityProperty Value12Property =
        new (212, "Value12") { DisplayOrdinal = 13 };
    public static readonly EntityProperty Value13Property =
        new (213, "Value13") { DisplayOrdinal = 14};
    public static readonly EntityProperty Value14Property =
        new (214, "Value14") { DisplayOrdinal = 15};
    public static readonly EntityProperty Value15Property =
        new (215, "Value15") { DisplayOrdinal = 16};
    public static readonly EntityProperty Value16Property =
        new (216, "Value16") { DisplayOrdinal = 17};
    public static readonly EntityProperty Value17Property =
        new (217, "Value17") { DisplayOrdinal = 18};
    public static readonly EntityProperty Value18Property =
        new (218, "Value18") { DisplayOrdinal = 19};
    public static readonly EntityProperty Value19Property =
        new (219, "Value19") { DisplayOrdinal = 20};
    public static readonly EntityProperty Value20Property =
        new (220, "Value20") { DisplayOrdinal = 21 };

}
