/*
 * Exposes a settable flag for whether a cache miss throws.
 */
namespace IxtaTix.ObjectModel.Framework
{
    public interface ICacheableReference
    {
        bool ThrowsOnCacheMiss { get; set; }
    }
}
