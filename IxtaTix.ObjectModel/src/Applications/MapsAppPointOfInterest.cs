/*
 * Holds a point-of-interest category entry: its name, icon path, category id, a visibility flag
 * and a count. Each property is a thin accessor over the EntityBase value store. Every accessor is
 * keyed by the static EntityProperty declared for it.
 */
using System.Xml.Serialization;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class MapsAppPointOfInterest : EntityBase
    {
        public static readonly EntityClass MapsAppPointOfInterestClass = new EntityClass("MapsAppPointOfInterest");

        /// <summary>
        /// Category and CategoryId each have a fixed size of 64, and IconPath has 128. CategoryId
        /// is a string, not a number.
        /// </summary>
        public static readonly EntityProperty CategoryProperty = new EntityProperty(100, "Category") { DisplayOrdinal = 1, FixedSizeProperty = 64 };
        public static readonly EntityProperty IconPathProperty = new EntityProperty(101, "IconPath") { DisplayOrdinal = 2, FixedSizeProperty = 128 };
        public static readonly EntityProperty CategoryIdProperty = new EntityProperty(102, "CategoryId") { DisplayOrdinal = 3, FixedSizeProperty = 64 };
        public static readonly EntityProperty VisibleProperty = new EntityProperty(103, "Visible") { DisplayOrdinal = 4 };
        public static readonly EntityProperty CountProperty = new EntityProperty(104, "Count") { DisplayOrdinal = 5 };

        /// <summary>
        /// Count comes first among the accessors, but its descriptor has DisplayOrdinal 5. The
        /// ordinal is set on the descriptor, not taken from where the accessor sits.
        /// </summary>
        public int Count
        {
            get { return GetValue<int>(MapsAppPointOfInterest.CountProperty); }
            set { SetValue(MapsAppPointOfInterest.CountProperty, value); }
        }

        public string Category
        {
            get { return GetValue<string>(MapsAppPointOfInterest.CategoryProperty); }
            set { SetValue(MapsAppPointOfInterest.CategoryProperty, value); }
        }

        public string IconPath
        {
            get { return GetValue<string>(MapsAppPointOfInterest.IconPathProperty); }
            set { SetValue(MapsAppPointOfInterest.IconPathProperty, value); }
        }

        public bool Visible
        {
            get { return GetValue<bool>(MapsAppPointOfInterest.VisibleProperty); }
            set { SetValue(MapsAppPointOfInterest.VisibleProperty, value); }
        }

        public string CategoryId
        {
            get { return GetValue<string>(MapsAppPointOfInterest.CategoryIdProperty); }
            set { SetValue(MapsAppPointOfInterest.CategoryIdProperty, value); }
        }

        public MapsAppPointOfInterest()
        {   
        }
    }
}
