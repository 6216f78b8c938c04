/*
 * Holds the commit identifier as a compile-time string constant.
 */
namespace LanbeTro.Core {
    internal class Commit {
        public const string Id = "3ef7ddf";
    }
}
