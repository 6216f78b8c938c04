/*
 * Holds one search entry for a maps application: a code, a category number, a count, a search
 * string, an include flag, an Nng id and an availability value. Every accessor forwards to
 * GetValue or SetValue on EntityBase with the matching static descriptor. Those seven descriptors
 * make up the whole storage layout of the class.
 */
using System.Xml.Serialization;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class MapsAppSearchData : EntityBase
    {
        public static readonly EntityClass MapsAppSearchDataClass = new EntityClass("MapsAppSearchData");

        /// <summary>
        /// EisCode has the smallest fixed size in this document, 8. Like NngId it is marked
        /// HideInScripting, while the other five descriptors leave that flag unset.
        /// </summary>
        public static readonly EntityProperty EisCodeProperty = new EntityProperty(100, "EisCode") { DisplayOrdinal = 1, FixedSizeProperty = 8, HideInScripting = true };
        public static readonly EntityProperty SearchCategoryProperty = new EntityProperty(101, "SearchCategory") { DisplayOrdinal = 2 };
        public static readonly EntityProperty CountProperty = new EntityProperty(102, "Count") { DisplayOrdinal = 3 };
        public static readonly EntityProperty SearchStringProperty = new EntityProperty(103, "SearchString") { DisplayOrdinal = 4, FixedSizeProperty = 256 };
        public static readonly EntityProperty IncludeInSearchProperty = new EntityProperty(104, "IncludeInSearch") { DisplayOrdinal = 5 };
        /// <summary>
        /// This descriptor has the same id 105, name, fixed size 4096 and HideInScripting setting
        /// as NngId in MapsAppLocation, but the two are separate objects in different entity
        /// classes.
        /// </summary>
        public static readonly EntityProperty NngIdProperty = new EntityProperty(105, "NngId") { DisplayOrdinal = 6, FixedSizeProperty = 4096, HideInScripting = true };
        public static readonly EntityProperty AvailableForSearchProperty = new EntityProperty(106, "AvailableForSearch") { DisplayOrdinal = 7 };

        public string EisCode
        {
            get { return GetValue<string>(MapsAppSearchData.EisCodeProperty); }
            set { SetValue(MapsAppSearchData.EisCodeProperty, value); }
        }

        public int SearchCategory
        {
            get { return GetValue<int>(MapsAppSearchData.SearchCategoryProperty); }
            set { SetValue(MapsAppSearchData.SearchCategoryProperty, value); }
        }

        public int Count
        {
            get { return GetValue<int>(MapsAppSearchData.CountProperty); }
            set { SetValue(MapsAppSearchData.CountProperty, value); }
        }

        public string SearchString
        {
            get { return GetValue<string>(MapsAppSearchData.SearchStringProperty); }
            set { SetValue(MapsAppSearchData.SearchStringProperty, value); }
        }

        public bool IncludeInSearch
        {
            get { return GetValue<bool>(MapsAppSearchData.IncludeInSearchProperty); }
            set { SetValue(MapsAppSearchData.IncludeInSearchProperty, value); }
        }

        public string NngId
        {
            get { return GetValue<string>(MapsAppSearchData.NngIdProperty); }
            set { SetValue(MapsAppSearchData.NngIdProperty, value); }
        }

        /// <summary>
        /// AvailableForSearch is an int, not a bool like IncludeInSearch, so it is not limited to
        /// two values.
        /// </summary>
        public int AvailableForSearch
        {
            get { return GetValue<int>(MapsAppSearchData.AvailableForSearchProperty); }
            set { SetValue(MapsAppSearchData.AvailableForSearchProperty, value); }
        }

        public MapsAppSearchData()
        {   
        }
    }
}
