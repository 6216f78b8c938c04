/*
 * Wraps a single byte-array Text property, stored through EntityBase under descriptor id 209 with
 * FixedSizeProperty 256 and DisplayOrdinal 1.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

public class TextList : EntityBase
{
    public byte[] Text
    {
        get => GetValue<byte[]>(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public static readonly EntityClass TextListClass = new("TextList");

    public static readonly EntityProperty TextProperty =
        new(209, "Text") { FixedSizeProperty = 256, DisplayOrdinal = 1 };
}
