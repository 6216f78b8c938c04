/*
 * Map engine choice, with None at value 0 and four engines after it.
 */
namespace IxtaTix.ObjectModel.Applications.Maps
{
    public enum MapEngine
    {
        None,
        Navionics,
        OSM,
        HERE,
        Kessel
    }
}
