/*
 * Exposes an object's parent as the same interface, so a chain of parents can be walked upward.
 */
namespace LanbeTro.Core
{
    public interface IHasParentViewModel
    {
        IHasParentViewModel GetParent();
    }
}
