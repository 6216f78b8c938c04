/*
 * Enumerates container kinds; because None is -1, Software becomes 0 and Unknown 3.
 */
namespace LanbeTro.Core.Client
{
    public enum SparkContainerType
    {
        None = -1,
        Software,
        Dependency,
        CustomerPackage,
        Unknown
    }
}
