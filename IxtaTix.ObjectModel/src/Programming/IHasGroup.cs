/*
 * Gives an item a group name that can be read and changed.
 */
namespace IxtaTix.ObjectModel.Programming
{
    public interface IHasGroup
    {
        string GroupName { get; set; }
    }
}
