/*
 * Holds one route item: an ordinal, float coordinates, a mode, a byte-array description, distance,
 * direction, a route handle, time, a last-item marker and a destination type. All values are kept
 * in the EntityBase store, and each one is reached through its static EntityProperty. The class
 * adds no logic beyond these accessors.
 */
using System.Xml.Serialization;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class Route : EntityBase
    {

        public static readonly EntityClass RouteClass = new EntityClass("Route");

        /// <summary>
        /// The ids run 100 to 108 and then 110 and 111, so 109 is not taken in this class.
        /// DisplayOrdinal still runs 1 to 11 without a gap.
        /// </summary>
        public static readonly EntityProperty OrdinalProperty = new EntityProperty(100, "Ordinal") { DisplayOrdinal = 1 };
        public static readonly EntityProperty LatitudeProperty = new EntityProperty(101, "Latitude") { DisplayOrdinal = 2 };
        public static readonly EntityProperty LongitudeProperty = new EntityProperty(102, "Longitude") { DisplayOrdinal = 3 };
        public static readonly EntityProperty ModeProperty = new EntityProperty(103, "Mode") { DisplayOrdinal = 4 };
        /// <summary>
        /// Description is held as raw bytes with a fixed size of 256. This class applies no text
        /// encoding, so whoever reads or writes it decides how the bytes map to characters.
        /// </summary>
        public static readonly EntityProperty DescriptionProperty = new EntityProperty(104, "Description") { DisplayOrdinal = 5, FixedSizeProperty = 256 };
        public static readonly EntityProperty DistanceProperty = new EntityProperty(105, "Distance") { DisplayOrdinal = 6 };
        public static readonly EntityProperty DirectionProperty = new EntityProperty(106, "Direction") { DisplayOrdinal = 7 };
        /// <summary>
        /// RouteHandle is a plain int, and this class ties it to no other entity.
        /// </summary>
        public static readonly EntityProperty RouteHandleProperty = new EntityProperty(107, "RouteHandle") { DisplayOrdinal = 8 };
        public static readonly EntityProperty TimeProperty = new EntityProperty(108, "Time") { DisplayOrdinal = 9 };
        public static readonly EntityProperty IsLastItemProperty = new EntityProperty(110, "IsLastItem") { DisplayOrdinal = 10 };
        public static readonly EntityProperty DestinationTypeProperty = new EntityProperty(111, "DestinationType") { DisplayOrdinal = 11 };

        public int Time
        {
            get { return GetValue<int>(Route.TimeProperty); }
            set { SetValue(Route.TimeProperty, value); }
        }

        /// <summary>
        /// IsLastItem is an int, not a bool, and nothing here limits it to two values.
        /// </summary>
        public int IsLastItem
        {
            get { return GetValue<int>(Route.IsLastItemProperty); }
            set { SetValue(Route.IsLastItemProperty, value); }
        }

        public int Ordinal
        {
            get { return GetValue<int>(Route.OrdinalProperty); }
            set { SetValue(Route.OrdinalProperty, value); }
        }

        /// <summary>
        /// Latitude and Longitude are floats while Distance is a double. A float keeps about seven
        /// significant digits, so a latitude of 12.3456789 comes back close to 12.345679.
        /// </summary>
        public float Latitude
        {
            get { return GetValue<float>(Route.LatitudeProperty); }
            set { SetValue(Route.LatitudeProperty, value); }
        }

        public float Longitude
        {
            get { return GetValue<float>(Route.LongitudeProperty); }
            set { SetValue(Route.LongitudeProperty, value); }
        }

        public int Mode
        {
            get { return GetValue<int>(Route.ModeProperty); }
            set { SetValue(Route.ModeProperty, value); }
        }

        public byte[] Description
        {
            get { return GetValue<byte[]>(Route.DescriptionProperty); }
            set { SetValue(Route.DescriptionProperty, value); }
        }

        public double Distance
        {
            get { return GetValue<double>(Route.DistanceProperty); }
            set { SetValue(Route.DistanceProperty, value); }
        }

        public int Direction
        {
            get { return GetValue<int>(Route.DirectionProperty); }
            set { SetValue(Route.DirectionProperty, value); }
        }

        public int RouteHandle
        {
            get { return GetValue<int>(Route.RouteHandleProperty); }
            set { SetValue(Route.RouteHandleProperty, value); }
        }

        public int DestinationType
        {
            get { return GetValue<int>(Route.DestinationTypeProperty); }
            set { SetValue(Route.DestinationTypeProperty, value); }
        }

        public Route()
        { 
        }
    }
}
