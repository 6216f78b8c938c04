/*
 * Overlay values are separate bits, so Traffic | Trails is 1 | 4 = 5.
 */
namespace IxtaTix.ObjectModel.Applications.Maps
{
    public enum MapOverlayFlags
    {
        None = 0,
        Traffic = 1 << 0,
        Weather = 1 << 1,
        Trails = 1 << 2
    }
}
