/*
 * Exposes a read-only description string for objects that carry one.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IHasDescription
    {
        string Description { get; }
    }
}
