/*
 * Selection targets root, current or now playing, valued 0 to 2.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum SelectIndexType
    {
        SelectRoot,
        SelectCurrent,
        SelectNowPlaying,
    }
}
