/*
 * Clears the Keyboard reference of each KeyboardWidget in the gauge app XML when it matches no
 * keyboard GUID of the Keyboard application in the current programming configuration. If that
 * application is missing, or its data entity is not KeyboardData, nothing changes.
 */
using IxtaTix.Core;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.GaugeInformation;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    public class KeyboardWidgetUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public KeyboardWidgetUpgrade29()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2921037)
        {
        }

        /// <summary>
        /// Method to perform the upgrade
        /// </summary>
        /// <param name="document">XDocument of the configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var keyboardInfo = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == ApplicationTypes.Keyboard.ToString());

            if (keyboardInfo is not null && keyboardInfo.ApplicationDataEntity is KeyboardData)
            {
                // This query is lazy, so the keyboard list is enumerated again for every Contains
                // call below, and values are compared as GUID strings.
                IEnumerable<string> keyboards = (keyboardInfo.ApplicationDataEntity as KeyboardData).Keyboards.Select(x => x.GuidAsString);

                foreach (var keyboardWidget in document.Descendants("KeyboardWidget"))
                {

                    XElement keyboard = keyboardWidget.Element("Keyboard");

                    // Widgets without a Keyboard element are skipped. Matching is exact and
                    // case-sensitive on the stored string.
                    if (keyboard is not null && !keyboards.Contains(keyboard.Value))
                    {
                        // The element is kept with empty text rather than removed.
                        keyboard.Value = string.Empty;
                    }

                }
            }
        }
    }
}
