/*
 * One named option code, SGA, with the integer value 3.
 */
namespace IxtaTix.ObjectModel.Framework.Utility
{
    public enum Options
    {
        SGA = 3
    }
}
