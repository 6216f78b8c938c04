/*
 * Exposes a settable selection flag for items that can be selected.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IIsSelectable
    {
        bool IsSelected { get; set; }
    }
}
