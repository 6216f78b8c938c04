/*
 * Describes a named map location: coordinates as doubles, a home flag, an icon number, two Nng
 * strings, and a direction, distance and distance unit. The class keeps no fields of its own. Each
 * property reads and writes the EntityBase store through its static EntityProperty. The ids run
 * 100 to 109, and DisplayOrdinal runs 1 to 10 in declaration order.
 */
using System.Xml.Serialization;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class MapsAppLocation : EntityBase
    {
        public static readonly EntityClass MapsAppLocationClass = new EntityClass("MapsAppLocation");

        public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name") { DisplayOrdinal = 1, FixedSizeProperty = 256 };
        public static readonly EntityProperty LatitudeProperty = new EntityProperty(101, "Latitude") { DisplayOrdinal = 2 };
        public static readonly EntityProperty LongitudeProperty = new EntityProperty(102, "Longitude") { DisplayOrdinal = 3 };
        public static readonly EntityProperty IsHomeProperty = new EntityProperty(103, "IsHome") { DisplayOrdinal = 4 };
        public static readonly EntityProperty IconProperty = new EntityProperty(104, "Icon") { DisplayOrdinal = 5 };
        /// <summary>
        /// NngId has the largest fixed size in the class, 4096, and is marked HideInScripting.
        /// NngReference, sized 256, sets HideInScripting to false explicitly.
        /// </summary>
        public static readonly EntityProperty NngIdProperty = new EntityProperty(105, "NngId") { DisplayOrdinal = 6, FixedSizeProperty = 4096, HideInScripting = true };
        public static readonly EntityProperty NngReferenceProperty = new EntityProperty(106, "NngReference") { DisplayOrdinal = 7, FixedSizeProperty = 256, HideInScripting = false };
        public static readonly EntityProperty DirectionProperty = new EntityProperty(107, "Direction") { DisplayOrdinal = 8 };
        public static readonly EntityProperty DistanceProperty = new EntityProperty(108, "Distance") { DisplayOrdinal = 9 };
        /// <summary>
        /// Direction and DistanceUnit are plain ints, and this class attaches no enum or list of
        /// allowed values to either of them.
        /// </summary>
        public static readonly EntityProperty DistanceUnitProperty = new EntityProperty(109, "DistanceUnit") { DisplayOrdinal = 10 };

        public string Name
        {
            get { return GetValue<string>(MapsAppLocation.NameProperty); }
            set { SetValue(MapsAppLocation.NameProperty, value); }
        }

        /// <summary>
        /// These are doubles, unlike the float coordinates in Favorites and Route. Moving a value
        /// from here into one of those needs an explicit cast, and a float keeps only about seven
        /// significant digits.
        /// </summary>
        public double Latitude
        {
            get { return GetValue<double>(MapsAppLocation.LatitudeProperty); }
            set { SetValue(MapsAppLocation.LatitudeProperty, value); }
        }

        public double Longitude
        {
            get { return GetValue<double>(MapsAppLocation.LongitudeProperty); }
            set { SetValue(MapsAppLocation.LongitudeProperty, value); }
        }

        public bool IsHome
        {
            get { return GetValue<bool>(MapsAppLocation.IsHomeProperty); }
            set { SetValue(MapsAppLocation.IsHomeProperty, value); }
        }

        /// <summary>
        /// Icon is stored as a number, not as a path, unlike the IconPath strings in
        /// MapsAppPointOfInterest and MapsAppRouteStep.
        /// </summary>
        public int Icon
        {
            get { return GetValue<int>(MapsAppLocation.IconProperty); }
            set { SetValue(MapsAppLocation.IconProperty, value); }
        }

        public string NngId 
        {
            get { return GetValue<string>(MapsAppLocation.NngIdProperty); }
            set { SetValue(MapsAppLocation.NngIdProperty, value); }
        }

        public string NngReference
        {
            get { return GetValue<string>(MapsAppLocation.NngReferenceProperty); }
            set { SetValue(MapsAppLocation.NngReferenceProperty, value); }
        }

        public int Direction
        {
            get { return GetValue<int>(MapsAppLocation.DirectionProperty); }
            set { SetValue(MapsAppLocation.DirectionProperty, value); }
        }

        public double Distance
        {
            get { return GetValue<double>(MapsAppLocation.DistanceProperty); }
            set { SetValue(MapsAppLocation.DistanceProperty, value); }
        }

        public int DistanceUnit
        {
            get { return GetValue<int>(MapsAppLocation.DistanceUnitProperty); }
            set { SetValue(MapsAppLocation.DistanceUnitProperty, value); }
        }

        public MapsAppLocation()
        { 
        }
    }
}
