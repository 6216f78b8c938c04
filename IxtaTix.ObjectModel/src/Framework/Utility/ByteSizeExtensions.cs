using LanbeTro.Core.Framework;

namespace IxtaTix.ObjectModel.Framework.Utility
{
    public static class ByteSizeExtensions
    {
        /// <summary>
        /// The byte count in 1024-based units, e.g. 1536 gives "1.5 KB".
        /// </summary>
        public static string BytesToString(this long byteCount)
        {
            return ByteSizes.BytesToString(byteCount);
        }
    }
}
