/*
 * Marks an item whose selection state can be read and set.
 */
namespace LanbeTro.Core
{
    public interface IIsSelectable
    {
        bool IsSelected { get; set; }
    }
}
