/*
 * Returns a parent of the same interface type, so parent chains can be walked.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IHasParentViewModel
    {
        IHasParentViewModel GetParent();
    }
}
