/*
 * Holds the details of the song now playing: title, artist, album, art, queue and library
 * positions, and track number and count. These are nine values in the EntityBase property store,
 * each read and written through GetValue and SetValue keyed by a static EntityProperty. The
 * descriptors also carry DisplayOrdinal, size and scripting flags, and the class adds no further
 * logic.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
	public class MediaAppNowPlayingSong : EntityBase
	{
		public static readonly EntityClass MediaAppNowPlayingSongClass = new EntityClass("MediaAppNowPlayingSong");
        /// <summary>
        /// Ids run from 100 to 108 in declaration order. The four string properties carry
        /// FixedSizeProperty 256, and DisplayOrdinal runs 1, 3, 4, 5, 5, 6, 7, 8, 9, so HasArt and
        /// Art share ordinal 5 and none uses 2.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name") { DisplayOrdinal = 1, FixedSizeProperty = 256 };
        public static readonly EntityProperty ArtistProperty = new EntityProperty(101, "Artist") { DisplayOrdinal = 3, FixedSizeProperty = 256 };
        public static readonly EntityProperty AlbumProperty = new EntityProperty(102, "Album") { DisplayOrdinal = 4, FixedSizeProperty = 256 };
        public static readonly EntityProperty HasArtProperty = new EntityProperty(103, "HasArt") { DisplayOrdinal = 5 };
        public static readonly EntityProperty ArtProperty = new EntityProperty(104, "Art") { DisplayOrdinal = 5, FixedSizeProperty = 256 };
        /// <summary>
        /// QueueIndex and AllSongIndex are the only properties flagged HideInScripting.
        /// </summary>
        public static readonly EntityProperty QueueIndexProperty = new EntityProperty(105, "QueueIndex") { DisplayOrdinal = 6, HideInScripting = true };
        public static readonly EntityProperty AllSongIndexProperty = new EntityProperty(106, "AllSongIndex") { DisplayOrdinal = 7, HideInScripting = true };
        public static readonly EntityProperty TrackProperty = new EntityProperty(107, "Track") { DisplayOrdinal = 8 };
        public static readonly EntityProperty TrackCountProperty = new EntityProperty(108, "TrackCount") { DisplayOrdinal = 9 };
        
        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set
            {
                SetValue(NameProperty, value);
            }
        }

        public string Artist
        {
            get { return GetValue<string>(ArtistProperty); }
            set
            {
                SetValue(ArtistProperty, value);
            }
        }

        public string Album
        {
            get { return GetValue<string>(AlbumProperty); }
            set
            {
                SetValue(AlbumProperty, value);
            }
        }

        /// <summary>
        /// HasArt is stored separately from Art, so setting one does not change the other.
        /// </summary>
        public bool HasArt
        {
            get { return GetValue<bool>(HasArtProperty); }
            set
            {
                SetValue(HasArtProperty, value);
            }
        }
        public string Art
        {
            get { return GetValue<string>(ArtProperty); }
            set
            {
                SetValue(ArtProperty, value);
            }
        }

        public int QueueIndex
        {
            get { return GetValue<int>(QueueIndexProperty); }
            set
            {
                SetValue(QueueIndexProperty, value);
            }
        }

        public int AllSongIndex
        {
            get { return GetValue<int>(AllSongIndexProperty); }
            set
            {
                SetValue(AllSongIndexProperty, value);
            }
        }

        public int Track
        {
            get { return GetValue<int>(TrackProperty); }
            set
            {
                SetValue(TrackProperty, value);
            }
        }

        public int TrackCount
        {
            get { return GetValue<int>(TrackCountProperty); }
            set
            {
                SetValue(TrackCountProperty, value);
            }
        }

        /// <summary>
        /// The empty constructor sets no defaults, so any value read before it is set comes from
        /// whatever GetValue returns for an unset property.
        /// </summary>
        public MediaAppNowPlayingSong()
		{
		}
	}
}
