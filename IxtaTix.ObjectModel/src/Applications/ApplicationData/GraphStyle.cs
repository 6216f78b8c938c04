/*
 * Chooses how a graph is drawn: Line is 0 and Area is 1.
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum GraphStyle
    {
        Line,
        Area
    }
}
