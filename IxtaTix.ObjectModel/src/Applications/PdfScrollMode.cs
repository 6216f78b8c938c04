/*
 * Scrolling by Page (0, the default) or Continuous (1).
 */
namespace IxtaTix.ObjectModel.Applications
{
    public enum PdfScrollMode
    {
        Page,
        Continuous
    }
}
