/*
 * A mutable property bag describing one panel or dialog entry. It holds its texts and menu group,
 * an icon and a control type for each UI toolkit, how it is opened, a priority value and an object
 * array.
 */
using System;
using System.Drawing;

namespace IxtaTix.ModernClient.Controls
{
    public class DisplayPanelData
    {
        public string Title { get; set; }
        public string Group { get; set; }
        public string Description { get; set; }
        public Type WinFormsType { get; set; }
        public Type WPFFormsType { get; set; }
        public bool IsWinForms { get; set; }
        public Image IconWinforms { get; set; }
        public string IconWPFResourceName { get; set; }
        public InitType InitType { get; set; }
        public int FindAllReferencesPriority { get; set; }
        public object[] Objects { get; set; }
    }
}
