/*
 * Creates an RsaCngW for the given key name.
 */
using System.Security.Cryptography;

namespace LanbeTro.Core.Security
{
    public interface IRsaFactory
    {
        RsaCngW CreateRsaW(string keyName);
    }
}
