/*
 * Holds the settings that bind an image screen primitive to a list: list name, column index,
 * column type, row offset, relative offset mode and rows on a page. Each value is stored in an
 * entity property with an id from 200 to 205. All of them are serialized only in the config-tool
 * and large-device formats. No drawing or list lookup happens here, so whatever reads these values
 * decides what they mean.
 */
using IxtaTix.Core.ProtoConduit;
using ListManagerType = IxtaTix.ObjectModel.Framework.ListManagerType;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation;

public class ImageScreenListDataAnimator : ScreenPrimitiveAnimator
{
    public static readonly new EntityClass ImageScreenListDataAnimatorClass = new EntityClass("ImageScreenListDataAnimator");
    /// <summary>
    /// ListName, ListColumn, ListColumnType, Offset, RelativeOffset and RowsOnPage all use the same
    /// two serialization formats. Changing one format set leaves the others out of step.
    /// </summary>
    public static readonly new EntityProperty ListNameProperty = new EntityProperty(200, "ListName") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly new EntityProperty ListColumnProperty = new EntityProperty(201, "ListColumn") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly new EntityProperty ListColumnTypeProperty = new EntityProperty(202, "ListColumnType") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly new EntityProperty OffsetProperty = new EntityProperty(203, "Offset") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly new EntityProperty RelativeOffsetProperty = new EntityProperty(204, "RelativeOffset") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
    public static readonly new EntityProperty RowsOnPageProperty = new EntityProperty(205, "RowsOnPage") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

    public ListManagerType ListName
    {
        get { return GetValue<ListManagerType>(ListNameProperty); }
        // Choosing a list resets the column to 0, so a column index from the previous list is not
        // carried over. Assign ListName before ListColumn, or the column is lost.
        set
        {
            SetValue(ListNameProperty, value);
            ListColumn = 0;
        }
    }

    public int ListColumn
    {
        get { return GetValue<int>(ListColumnProperty); }
        set { SetValue(ListColumnProperty, value); }
    }

    /// <summary>
    /// Column type is stored separately from the column index and is not reset when the list
    /// changes.
    /// </summary>
    public Programming.Structures.ListColumnType ListColumnType
    {
        get { return GetValue<Programming.Structures.ListColumnType>(ListColumnTypeProperty); }
        set { SetValue(ListColumnTypeProperty, value); }
    }

    public int Offset
    {
        get => GetValue<int>(OffsetProperty);
        set => SetValue(OffsetProperty, value);
    }

    /// <summary>
    /// Offset holds a number and RelativeOffset holds the mode the offset is taken in; both are
    /// stored without any check here.
    /// </summary>
    public ListBindingOffsetType RelativeOffset
    {
        get => GetValue<ListBindingOffsetType>(RelativeOffsetProperty);
        set => SetValue(RelativeOffsetProperty, value);
    }

    public int RowsOnPage
    {
        get => GetValue<int>(RowsOnPageProperty);
        set => SetValue(RowsOnPageProperty, value);
    }
}
