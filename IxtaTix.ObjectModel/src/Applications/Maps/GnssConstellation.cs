/*
 * Chooses the satellite constellation, Gps (0) or Glonass (1).
 */
namespace IxtaTix.ObjectModel.Applications.Maps
{
    public enum GnssConstellation
    {
        Gps,
        Glonass
    }
}
