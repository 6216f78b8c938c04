namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.Framework;

    /// <summary>
    /// Make Keyboard widgets programmable
    /// </summary>
    public class KeyboardWidgetUpdgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Sets every IncludeInProgramming flag under a keyboard widget to true.
        /// </summary>
        public KeyboardWidgetUpdgrade29() : base("GaugeAppConfiguration/GaugeApp.xml", 2920010)
        {
        }

        /// <summary>
        /// Make Keyboard widgets programmable
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Set all widgets to be programmable
            foreach (var keyboard in document.Descendants("KeyboardWidget"))
            {
                foreach (var programmable in keyboard.Descendants("IncludeInProgramming"))
                {
                    // bool.ToString gives "True", matching how the other flags are stored.
                    programmable.Value = true.ToString();
                }
            }
        }
    }
}
