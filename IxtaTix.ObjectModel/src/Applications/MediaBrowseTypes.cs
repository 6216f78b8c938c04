/*
 * Five media browse groupings, valued 0 to 4 in declaration order.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum MediaBrowseTypes
    {
        SongsByAlbum,
        SongsByAlbumAndArtist,
        AlbumsByArtist,
        SongsByPlaylist,
        SongsByPodcast
    }
}
