/*
 * Holds the settings that tie on-screen text to a column of a list: which list, which column and
 * its type, a row offset and how that offset is applied, and how many rows fit on a page. Values
 * live in entity properties with ids 402 through 407 and are read and written through typed
 * wrappers. Its draw hooks only pass through to the base animator.
 */
using IxtaTix.Core.ProtoConduit;
using ListManagerType = IxtaTix.ObjectModel.Framework.ListManagerType;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming.Structures;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Animator that binds a list column to on-screen text. All of its list settings are stored in
    /// the ConfigToolFormat (XML) and large device formats.
    /// </summary>
    public class TextScreenListDataAnimator : ScreenPrimitiveAnimator
    {
        public static readonly EntityClass TextScreenListDataAnimatorClass = new EntityClass("TextScreenListDataAnimator");
        public static readonly EntityProperty ListNameProperty = new EntityProperty(402, "ListName") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public static readonly EntityProperty ListColumnProperty = new EntityProperty(403, "ListColumn") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public static readonly EntityProperty ListColumnTypeProperty = new EntityProperty(404, "ListColumnType") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public static readonly EntityProperty OffsetProperty = new EntityProperty(405, "Offset") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public static readonly EntityProperty RelativeOffsetProperty = new EntityProperty(406, "RelativeOffset") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        public static readonly EntityProperty RowsOnPageProperty = new EntityProperty(407, "RowsOnPage") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        
        public ListManagerType ListName
        {
            get => GetValue<ListManagerType>(ListNameProperty);
            // Changing the list resets the column to index 0 after the new list is stored, so a
            // column chosen for the old list is never kept. When setting both values, set the list
            // first and the column after it.
            set
            {
                SetValue(ListNameProperty, value);
                ListColumn = 0;
            }
        }

        public int ListColumn
        {
            get => GetValue<int>(ListColumnProperty);
            set => SetValue(ListColumnProperty, value);
        }

        public ListColumnType ListColumnType
        {
            get => GetValue<ListColumnType>(ListColumnTypeProperty);
            set => SetValue(ListColumnTypeProperty, value);
        }


        public int Offset
        {
            get => GetValue<int>(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }

        public ListBindingOffsetType RelativeOffset
        {
            get => GetValue<ListBindingOffsetType>(RelativeOffsetProperty);
            set => SetValue(RelativeOffsetProperty, value);
        }

        /// <summary>
        /// No range is declared for RowsOnPage or Offset, so any int value can be stored.
        /// </summary>
        public int RowsOnPage
        {
            get => GetValue<int>(RowsOnPageProperty);
            set => SetValue(RowsOnPageProperty, value);
        }

        /// <summary>
        /// Both draw hooks only call the base, so drawing behaves exactly as in
        /// ScreenPrimitiveAnimator.
        /// </summary>
        public override void BeforeDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
        {
            base.BeforeDraw(drawingEngine, positionedObject);
        }

        public override void AfterDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
        {
            base.AfterDraw(drawingEngine, positionedObject);
        }
    }
}
