using IxtaTix.ObjectModel.Framework;
using ListManagerType = IxtaTix.ObjectModel.Framework.ListManagerType;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Programming.Structures;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Animation settings for a graph series bound to a list column, with point count and value
    /// range.
    /// </summary>
    public class GraphWidgetDataSeriesAnimator : ScreenPrimitiveAnimator
    {
        /// <summary>
        /// Unique Identifier for this class.
        /// </summary>
        public static readonly EntityClass GraphWidgetDataSeriesAnimatorClass =  new EntityClass("GraphWidgetDataSeriesAnimator");

        #region Public Properties
        /// <summary>
        /// Property for the <see cref="ListName"/> property.
        /// </summary>
        public static readonly EntityProperty ListNameProperty = new EntityProperty(100, "ListName") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

        /// <summary>
        /// Lists that this support animation.
        /// </summary>
        public ListManagerType ListName
        {
            get
            {
                return GetValue<ListManagerType>(ListNameProperty);
            }
            set
            {
                SetValue(ListNameProperty, value);
                // Changing the list resets the column to 0, since a column index from the old list
                // may not exist in the new one; assign ListColumn after ListName.
                ListColumn = 0;
            }
        }

        /// <summary>
        /// Property for the <see cref="ListColumn"/> property.
        /// </summary>
        public static readonly EntityProperty ListColumnProperty = new EntityProperty(101, "ListColumn") {SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat};

        /// <summary>
        /// The column the list is bound to.
        /// </summary>
        public int ListColumn
        {
            get
            {
                return GetValue<int>(ListColumnProperty);
            }
            set
            {
                SetValue(ListColumnProperty, value);
            }
        }

        /// <summary>
        /// Property for the <see cref="ListColumnType"/> property.
        /// </summary>
        public static readonly EntityProperty ListColumnTypeProperty = new EntityProperty(102, "ListColumnType") {SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat};

        /// <summary>
        /// Type of variable bound to the list column.
        /// </summary>
        public ListColumnType ListColumnType
        {
            get
            {
                return GetValue<ListColumnType>(ListColumnTypeProperty);
            }
            set
            {
                SetValue(ListColumnTypeProperty, value);
            }
        }

        /// <summary>
        /// Property for <see cref="IsAreaStyle"/>
        /// </summary>
        public static readonly EntityProperty IsAreaStyleProperty = new EntityProperty(103, "IsAreaStyle") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

        /// <summary>
        /// Determines whether the series is drawn in area style.
        /// </summary>
        public bool IsAreaStyle
        {
            get
            {
                return GetValue<bool>(IsAreaStyleProperty);
            }
            set
            {
                SetValue(IsAreaStyleProperty, value);
            }
        }

        /// <summary>
        /// Property for <see cref="NumberOfPoints"/>.
        /// </summary>
        public static readonly EntityProperty NumberOfPointsProperty = new EntityProperty(104, "NumberOfPoints") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        /// <summary>
        /// The maximum number of points in the graph.
        /// </summary>
        public int NumberOfPoints
        {
            get
            {
                return GetValue<int>(NumberOfPointsProperty);
            }
            set
            {
                SetValue(NumberOfPointsProperty, value);
            }
        }

        /// <summary>
        /// Property for the <see cref="MinimumValue"/> property.
        /// </summary>
        public static readonly EntityProperty MinimumValueProperty = new EntityProperty(105, "MinimumValue") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        /// <summary>
        /// The value to represent the minimum.
        /// </summary>
        public float MinimumValue
        {
            get
            {
                return GetValue<float>(MinimumValueProperty);
            }
            set
            {
                SetValue(MinimumValueProperty, value);
            }
        }

        /// <summary>
        /// Property for the <see cref="MaximumValue"/> property.
        /// </summary>
        public static readonly EntityProperty MaximumValueProperty = new EntityProperty(106, "MaximumValue") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };
        /// <summary>
        /// The value to represent the maximum.
        /// </summary>
        public float MaximumValue
        {
            get
            {
                return GetValue<float>(MaximumValueProperty);
            }
            set
            {
                SetValue(MaximumValueProperty, value);
            }
        }
        #endregion
    }
}
