/*
 * Exposes an object's help text as a read-only string.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface IHasHelpText
    {
        string HelpText { get; }
    }
}
