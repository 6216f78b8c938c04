/*
 * Describes one step of a route. It holds a sequence index, a text description, integer type and
 * direction codes, distance, time, coordinates, an icon path and a distance unit. Values live in
 * the EntityBase store, keyed by ten static EntityProperty descriptors with ids 100 to 109 and
 * DisplayOrdinal 1 to 10. Beyond these accessors and an empty constructor, the class has no
 * behaviour of its own.
 */
using System;
using System.Xml.Serialization;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class MapsAppRouteStep : EntityBase
    {
        public static readonly EntityClass MapsAppRouteStepClass = new EntityClass("MapsAppRouteStep");

        /// <summary>
        /// Index is an ordinary stored int. Nothing in this class checks that steps are numbered
        /// without gaps or duplicates.
        /// </summary>
        public static readonly EntityProperty IndexProperty = new EntityProperty(100, "Index") { DisplayOrdinal = 1 };
        /// <summary>
        /// Description is a string with a fixed size of 128 here, whereas the Description in Route
        /// is a byte array sized 256.
        /// </summary>
        public static readonly EntityProperty DescriptionProperty = new EntityProperty(101, "Description") { DisplayOrdinal = 2, FixedSizeProperty = 128 };
        public static readonly EntityProperty TypeProperty = new EntityProperty(102, "Type") { DisplayOrdinal = 3 };
        public static readonly EntityProperty DirectionProperty = new EntityProperty(103, "Direction") { DisplayOrdinal = 4 };
        public static readonly EntityProperty DistanceProperty = new EntityProperty(104, "Distance") { DisplayOrdinal = 5 };
        /// <summary>
        /// Time is an int while Distance is a double. A distance can keep a fraction such as 0.4,
        /// but time is held only in whole units.
        /// </summary>
        public static readonly EntityProperty TimeProperty = new EntityProperty(105, "Time") { DisplayOrdinal = 6 };
        public static readonly EntityProperty LatitudeProperty = new EntityProperty(106, "Latitude") { DisplayOrdinal = 7 };
        public static readonly EntityProperty LongitudeProperty = new EntityProperty(107, "Longitude") { DisplayOrdinal = 8 };
        /// <summary>
        /// IconPath has the largest fixed size in the class, 512.
        /// </summary>
        public static readonly EntityProperty IconPathProperty = new EntityProperty(108, "IconPath") { DisplayOrdinal = 9, FixedSizeProperty = 512 };
        /// <summary>
        /// DistanceUnit takes id 109 and is declared last, after IconPath, so its DisplayOrdinal of
        /// 10 does not sit next to Distance's 5.
        /// </summary>
        public static readonly EntityProperty DistanceUnitProperty = new EntityProperty(109, "DistanceUnit") { DisplayOrdinal = 10 };

        public int Index
        {
            get { return GetValue<int>(MapsAppRouteStep.IndexProperty); }
            set { SetValue(MapsAppRouteStep.IndexProperty, value); }
        }

        public string Description
        {
            get { return GetValue<string>(MapsAppRouteStep.DescriptionProperty); }
            set { SetValue(MapsAppRouteStep.DescriptionProperty, value); }
        }

        public int Type
        {
            get { return GetValue<int>(MapsAppRouteStep.TypeProperty); }
            set { SetValue(MapsAppRouteStep.TypeProperty, value); }
        }

        public int Direction
        {
            get { return GetValue<int>(MapsAppRouteStep.DirectionProperty); }
            set { SetValue(MapsAppRouteStep.DirectionProperty, value); }
        }

        public double Distance
        {
            get { return GetValue<double>(MapsAppRouteStep.DistanceProperty); }
            set { SetValue(MapsAppRouteStep.DistanceProperty, value); }
        }

        public int Time
        {
            get { return GetValue<int>(MapsAppRouteStep.TimeProperty); }
            set { SetValue(MapsAppRouteStep.TimeProperty, value); }
        }

        public double Latitude
        {
            get { return GetValue<double>(MapsAppRouteStep.LatitudeProperty); }
            set { SetValue(MapsAppRouteStep.LatitudeProperty, value); }
        }

        public double Longitude
        {
            get { return GetValue<double>(MapsAppRouteStep.LongitudeProperty); }
            set { SetValue(MapsAppRouteStep.LongitudeProperty, value); }
        }

        public string IconPath
        {
            get { return GetValue<string>(MapsAppRouteStep.IconPathProperty); }
            set { SetValue(MapsAppRouteStep.IconPathProperty, value); }
        }

        public int DistanceUnit
        {
            get { return GetValue<int>(MapsAppRouteStep.DistanceUnitProperty); }
            set { SetValue(MapsAppRouteStep.DistanceUnitProperty, value); }
        }

        public MapsAppRouteStep()
        { 
        }
    }
}
