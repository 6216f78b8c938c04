/*
 * Enumerates release tracks 0 to 3; None is pinned at 99, which makes Unknown 100.
 */
namespace LanbeTro.Core.Client
{
    public enum SparkTrackType
    {
        Development,
        Canary,
        Beta,
        Release,
        None = 99,
        Unknown,
    }
}
