/*
 * Creates an RsaCngW for a given key name.
 */
namespace IxtaTix.ObjectModel
{
    public interface IRsaFactory
    {
        RsaCngW CreateRsaW(string keyName);
    }
}
