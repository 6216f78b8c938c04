/*
 * Stores caller ID data as two fixed-size (32) byte-array properties, number and alpha, plus an
 * integer format type, all hidden from scripting. The number is also exposed as UTF-8 text, and
 * that text form is the entry this class adds to the property editor.
 */
using System.Collections.Generic;
using System.Text;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

public class CallerIDData : ApplicationDataBase
{
    public static readonly EntityClass CallerIDDataClass = new("CallerIDData");

    public static readonly EntityProperty FormatTypeProperty =
        new(101, nameof(FormatType)) { HideInScripting = true };

    public static readonly EntityProperty NumberProperty = new(102, nameof(Number))
    {
        FixedSizeProperty = 32,
        HideInScripting = true
    };

    public static readonly EntityProperty AlphaProperty = new(103, nameof(Alpha))
    {
        FixedSizeProperty = 32,
        HideInScripting = true
    };

    public byte[] Number
    {
        get => GetValue<byte[]>(NumberProperty);
        set => SetValue(NumberProperty, value, false);
    }

    /// <summary>
    /// This is not a registered property. It converts on every access, so setting "555" stores the
    /// three UTF-8 bytes of those digits in Number.
    /// </summary>
    public string NumberAsString
    {
        get => Encoding.UTF8.GetString(Number);
        set => Number = Encoding.UTF8.GetBytes(value);
    }

    public byte[] Alpha
    {
        get => GetValue<byte[]>(AlphaProperty);
        set => SetValue(AlphaProperty, value, false);
    }

    public int FormatType
    {
        get => GetValue<int>(FormatTypeProperty);
        set => SetValue(FormatTypeProperty, value, false);
    }

    public CallerIDData()
    {
        Number = Encoding.UTF8.GetBytes("");
        Alpha = Encoding.UTF8.GetBytes("");
    }

    /// <summary>
    /// The list comes from the base class with one extra "Phone Number" entry for the text form of
    /// Number. OnAddEditableProperty below returns false whatever info it receives.
    /// </summary>
    public override List<PropertyEditInfo> GetEditableProperties()
    {
        var list = base.GetEditableProperties();
        list.Add(new PropertyEditInfo
        {
            PropertyName = nameof(NumberAsString), PropertyLabel = "Phone Number", PropertyGroup = "(Data)"
        });
        return list;
    }

    protected override bool OnAddEditableProperty(PropertyEditInfo info)
    {
        return false;
    }
}
