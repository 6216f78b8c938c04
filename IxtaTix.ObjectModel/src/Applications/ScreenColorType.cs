/*
 * Selects the stroke, fill start or fill end colour, valued 0 to 2.
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum ScreenColorType
    {
        Stroke,
        FillStart,
        FillEnd
    }
}
