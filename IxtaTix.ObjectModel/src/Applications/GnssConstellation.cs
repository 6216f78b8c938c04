/*
 * GnssConstellation names two satellite constellations, with GPS as 0 and GLONASS as 1.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum GnssConstellation : int
    {
        Gps = 0,
        Glonass = 1
    }
}
