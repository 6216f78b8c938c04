using System.Linq;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// Mode controls how the offset for reading data list values from the next item in a list row is obtained.
    /// </summary>
    public enum ListBindingOffsetType
    {
        /// <summary>
        /// A numeric value is used to increment to the next list item
        /// </summary>
        FixedOffset = 0,
        /// <summary>
        /// A variable is used to increment to the next list item relative to the current item
        /// </summary>
        RelativeToCurrent = 1,
        /// <summary>
        /// A variable is used to increment to the next list item relative to the current items page
        /// </summary>
        RelativeToPage = 2
    }
}
