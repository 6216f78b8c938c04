/*
 * Command codes 251 to 255, each small enough to cast to one byte.
 */
namespace IxtaTix.ObjectModel.Framework.Utility
{
    public enum Verbs
    {
        WILL = 251,
        WONT = 252,
        DO = 253,
        DONT = 254,
        IAC = 255
    }
}
