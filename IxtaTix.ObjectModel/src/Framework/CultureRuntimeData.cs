/*
 * Describes the runtime culture entity through three entity properties. Their values live in the
 * EntityBase store and are read and written through GetValue and SetValue.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Framework;

/// <summary>
/// Values kept on the device at run time. All three properties are serialized only in the large
/// device format.
/// </summary>
public class CultureRuntimeData : EntityBase
{
    public static readonly EntityClass CultureConfigurationClass = new EntityClass("CultureRuntimeData");
    /// <summary>
    /// Ids 100, 101 and 102 tell the three properties apart within this class, so each new property
    /// needs an id of its own.
    /// </summary>
    public static readonly EntityProperty CurrentLanguageProperty = new EntityProperty(100, "CurrentLanguage", SerializerFormats.LargeDeviceFormat);
    public static readonly EntityProperty StringVersionDataProperty = new EntityProperty(101, "StringVersionData", SerializerFormats.LargeDeviceFormat);
    public static readonly EntityProperty StringMutexProperty = new EntityProperty(102, "StringMutex", SerializerFormats.LargeDeviceFormat);

    public int CurrentLanguage
    {
        get { return GetValue<int>(CurrentLanguageProperty); }
        set { SetValue(CurrentLanguageProperty, value, false); }
    }

    public List<int> StringVersionData
    {
        get { return GetValue<List<int>>(StringVersionDataProperty); }
        set { SetValue(StringVersionDataProperty, value, false); }
    }

    public double StringMutex
    {
        get { return GetValue<double>(StringMutexProperty); }
        set { SetValue(StringMutexProperty, value, false); }
    }
}
