/*
 * Holds an album record on EntityBase. Each property getter and setter goes through GetValue and
 * SetValue, keyed by a static EntityProperty descriptor, so no value is kept in a field of this
 * class.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
    public class MediaAppAlbum : EntityBase
    {
        #region Constructors
        public MediaAppAlbum() { }
        #endregion

        #region Public Properties
        /// <summary>
        /// Class descriptor for this entity type, created once and shared by every instance.
        /// </summary>
        public static readonly EntityClass MediaAppAlbumClass = new EntityClass("MediaAppAlbum");

        /// <summary>
        /// Only Name and Description get DisplayOrdinal and FixedSizeProperty settings. Duration
        /// and SongCount use the plain two-argument constructor.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name") { DisplayOrdinal = 1, FixedSizeProperty = 64 };
        public  string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }


        public static readonly EntityProperty DescriptionProperty = new EntityProperty(101, "Description") { DisplayOrdinal = 2, FixedSizeProperty = 128 };
        public string Description
	    {
		    get { return GetValue<string>(DescriptionProperty); }
		    set { SetValue(DescriptionProperty, value); }
	    }

        public static readonly EntityProperty DurationProperty = new EntityProperty(102, "Duration");
        public int Duration
        { 
            // Duration and SongCount both go through GetValue<int>. What an unset value reads as
            // is decided by EntityBase, not here.
            get { return GetValue<int>(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public static readonly EntityProperty SongCountProperty = new EntityProperty(103, "SongCount");
        public int SongCount
        {
            get { return GetValue<int>(SongCountProperty); }
            set { SetValue(SongCountProperty, value); }
        }
        #endregion
    }
}
