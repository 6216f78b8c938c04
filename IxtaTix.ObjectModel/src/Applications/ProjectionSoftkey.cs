/*
 * ProjectionSoftkey lists softkey identifiers; Home, with value 0, is its only member.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum ProjectionSoftkey : int
    {
        Home = 0x0
    }
}
