/*
 * MapOverlayFlags holds overlay bit flags that combine by OR: Traffic 1, Weather 2, Trails 4, with
 * None as 0.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum MapOverlayFlags : int
    {
        None, Traffic = (1 << 0), Weather = (1 << 1), Trails = (1 << 2)
    }
}
