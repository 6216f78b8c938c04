/*
 * Single page (0) or side-by-side (1) layout, each with a display label.
 */
using System;
using System.ComponentModel;

namespace IxtaTix.ObjectModel.Applications
{
    public enum PdfLayoutMode
    {
        [Description("Single Page")]
        SinglePage,
        [Description("Side By Side")]
        SideBySide
    }
}
