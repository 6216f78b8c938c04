using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Names the menu movement commands with explicit values 0 to 9. They cover item moves (next,
    /// previous, select, back), page moves (next and previous page), and four arrow moves.
    /// </summary>
    public enum MenuMovementType
    {
        /// <summary>
        /// Because every value is explicit, reordering the members keeps each number unchanged,
        /// while any new member needs an unused value.
        /// </summary>
        [CaptionValue("Next", "pv-gaugemenumodel-movementtype")]
        Next = 0,

        /// <summary>
        /// The member name is Prev, but its caption reads "Previous", so code that matches on
        /// captions and code that matches on names see different text.
        /// </summary>
        [CaptionValue("Previous", "pv-gaugemenumodel-movementtype")]
        Prev = 1,

        [CaptionValue("Select", "pv-gaugemenumodel-movementtype")]
        Select = 2,

        [CaptionValue("Back", "pv-gaugemenumodel-movementtype")]
        Back = 3,

        [CaptionValue("Next Page", "pv-gaugemenumodel-movementtype")]
        NextPage = 4,

        [CaptionValue("Previous Page", "pv-gaugemenumodel-movementtype")]
        PrevPage = 5,

        // Arrow moves used while editing a variable: Left/Down step the value, Right/Up leave the edit.
        [CaptionValue("Left", "pv-gaugemenumodel-movementtype")]
        Left = 6,

        [CaptionValue("Right", "pv-gaugemenumodel-movementtype")]
        Right = 7,

        [CaptionValue("Up", "pv-gaugemenumodel-movementtype")]
        Up = 8,

        [CaptionValue("Down", "pv-gaugemenumodel-movementtype")]
        Down = 9,
    }
}
