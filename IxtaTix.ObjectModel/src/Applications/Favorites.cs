/*
 * Keeps a favourite entry as five values: two byte arrays, a count, and a float latitude and
 * longitude. None of these values sit in fields of the class. Each static EntityProperty pairs a
 * numeric id with a name. Every accessor passes its descriptor to the EntityBase GetValue or
 * SetValue, so that descriptor is the only key to its value.
 */
using System.Xml.Serialization;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class Favorites : EntityBase
    {
        public static readonly EntityClass FavoritesClass = new EntityClass("Favorites");

        /// <summary>
        /// Description and FilePath are byte arrays, not strings, and each has a fixed size of 100.
        /// DisplayOrdinal runs 1 to 5 in declaration order.
        /// </summary>
        public static readonly EntityProperty DescriptionProperty = new EntityProperty(100, "Description") { DisplayOrdinal = 1, FixedSizeProperty = 100 };
        public static readonly EntityProperty FilePathProperty = new EntityProperty(101, "FilePath") { DisplayOrdinal = 2, FixedSizeProperty = 100 };
        public static readonly EntityProperty CountProperty = new EntityProperty(102, "Count") { DisplayOrdinal = 3 };
        /// <summary>
        /// Latitude and longitude are floats here, while the MapsApp location classes use doubles
        /// for the same values.
        /// </summary>
        public static readonly EntityProperty LatitudeProperty = new EntityProperty(103, "Latitude") { DisplayOrdinal = 4 };
        public static readonly EntityProperty LongitudeProperty = new EntityProperty(104, "Longitude") { DisplayOrdinal = 5 };

        public byte[] Description
        {
            get { return GetValue<byte[]>(Favorites.DescriptionProperty); }
            set { SetValue(Favorites.DescriptionProperty, value); }
        }

        public byte[] FilePath
        {
            get { return GetValue<byte[]>(Favorites.FilePathProperty); }
            set { SetValue(Favorites.FilePathProperty, value); }
        }

        public int Count
        {
            get { return GetValue<int>(Favorites.CountProperty); }
            set { SetValue(Favorites.CountProperty, value); }
        }

        public float Latitude
        {
            get { return GetValue<float>(Favorites.LatitudeProperty); }
            set { SetValue(Favorites.LatitudeProperty, value); }
        }

        public float Longitude
        {
            get { return GetValue<float>(Favorites.LongitudeProperty); }
            set { SetValue(Favorites.LongitudeProperty, value); }
        }

        public Favorites()
        { 
        }
    }
}
