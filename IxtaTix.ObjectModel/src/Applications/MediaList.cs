/*
 * Seven media list categories valued 0 to 6, with Songs first.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum MediaList
    {
        Songs,
        Albums,
        Artists,
        Playlist,
        Podcasts,
        Audiobooks,
        AppleMusic
    }
}
