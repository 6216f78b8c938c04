/*
 * Holds an artist record built the same way as the album entity. Every property reads and writes
 * through EntityBase GetValue and SetValue with a static EntityProperty descriptor. The first four
 * descriptors repeat the album's names and constructor numbers 100 to 103.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
    public class MediaAppArtist : EntityBase
    {
        #region Constructors
        public MediaAppArtist() { }
        #endregion

        #region Public Properties
        /// <summary>
        /// Shared class descriptor naming this entity type, created once for all instances.
        /// </summary>
        public static readonly EntityClass MediaAppArtistClass = new EntityClass("MediaAppArtist");

        /// <summary>
        /// As in the album entity, only Name and Description carry DisplayOrdinal and
        /// FixedSizeProperty values.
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
            get { return GetValue<int>(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public static readonly EntityProperty SongCountProperty = new EntityProperty(103, "SongCount");
        public int SongCount
        {
            get { return GetValue<int>(SongCountProperty); }
            set { SetValue(SongCountProperty, value); }
        }

        /// <summary>
        /// AlbumCount is the one property the album entity lacks. It takes the next constructor
        /// number, 104, after SongCount.
        /// </summary>
        public static readonly EntityProperty AlbumCountProperty = new EntityProperty(104, "AlbumCount");
        public int AlbumCount
        {
            get { return GetValue<int>(AlbumCountProperty); }
            set { SetValue(AlbumCountProperty, value); }
        }
        #endregion
    }
}
