using System;
using System.Drawing;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// Describes one panel the tool can show: which UI type to build (WinForms or WPF, chosen by
    /// IsWinForms), its icon, and the constructor arguments in Objects. All reference properties
    /// start null, so consumers must check the one IsWinForms selects.
    /// </summary>
    public class DisplayPanelData
    {
        /// <summary>
        /// The title of the display panel
        /// </summary>
        public string Title { get; set; } = null;

        /// <summary>
        /// A group of display panels that can be grouped with this one on the display list
        /// </summary>
        public string Group { get; set; } = null;

        /// <summary>
        /// The order of the panel among those the Find All References view lists
        /// </summary>
        public int FindAllReferencesPriority { get; set; }

        /// <summary>
        /// Free-text description; no summary here, and null by default like Title and Group.
        /// </summary>
        public string Description { get; set; } = null;

        /// <summary>
        /// The Winforms user control, which will use UserControl as InitType or BaseForm if the this is a windows form
        /// </summary>
        public Type WinFormsType { get; set; } = null;

        /// <summary>
        /// The WPF user control, which will use UserControl as InitType
        /// </summary>
        public Type WPFFormsType { get; set; } = null;

        /// <summary>
        /// if set to false will look at the WPFFormsType form
        /// </summary>
        public bool IsWinForms { get; set; }
        /// <summary>
        /// Winform icon null is displayed when converted in to Image
        /// </summary>
        public System.Drawing.Image IconWinforms { get; set; }

        /// <summary>
        /// ResourceName of the Icon in the IxtaTix.Windows.Panel
        /// </summary>
        public string IconWPFResourceName { get; set; }

        /// <summary>
        /// What to do with the type after the parameters have been passed
        /// </summary>
        public InitType InitType { get; set; }

        /// <summary>
        /// The parameters that will be passed to the constructor of the user control
        /// </summary>
        public object[] Objects { get; set; }
    }
}
