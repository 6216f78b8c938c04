/*
 * Zoom by Percentage (0) or by fit; only the two fit modes carry Description labels.
 */
using System.ComponentModel;

namespace IxtaTix.ObjectModel.Applications
{
    public enum PdfZoomMode
    {
        Percentage,
        [Description("Fit Width")]
        FitWidth,
        [Description("Fit Height")]
        FitHeight
    }
}
