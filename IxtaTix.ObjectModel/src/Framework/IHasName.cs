/*
 * Exposes a name string that callers can both read and set.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IHasName
    {
        string Name { get; set; }
    }
}
