/*
 * Rotation direction: Clockwise is 0 and the default, and Counterclockwise is 1.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum PdfRotateDirection
    {
        Clockwise,
        Counterclockwise
    }
}
