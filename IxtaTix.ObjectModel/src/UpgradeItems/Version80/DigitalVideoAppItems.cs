/*
 * Renames the DigitalVideoApp actions StartCameraStream and StopCameraStream to
 * StartSelectedCameraStream and StopSelectedCameraStream in the programming configuration for
 * version 8.12.
 */
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


namespace IxtaTix.ObjectModel.UpgradeItems.Version80
{
    /// <summary>
    /// Update the Digital Video app name changes.
    /// </summary>
    public class DigitalVideoAppItems : UpgradeMethod
    {
        /// <summary>
        /// These are the element or attribute names looked up through GetAttributeOrElementValue
        /// and SetAttributeOrElementValue.
        /// </summary>
        public const string ApplicationInformation = "ApplicationInformation";
        public const string ApplicationName = "ApplicationName";
        public const string ApplicationAction = "ApplicationAction";
        public const string ActionName = "ActionName";

        public DigitalVideoAppItems()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "8.12")
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var app = document.Descendants(ApplicationInformation).FirstOrDefault(x => x.GetAttributeOrElementValue(ApplicationName) == "DigitalVideoApp");
            if (app != null)
            {
                // Only the first matching action within the first DigitalVideoApp is renamed.
                var actionItem = app.Descendants(ApplicationAction).FirstOrDefault(x => x.GetAttributeOrElementValue(ActionName) == "StartCameraStream");
                if (actionItem != null)
                {
                    actionItem.SetAttributeOrElementValue(ActionName, "StartSelectedCameraStream");
                    // The Stop rename is tried only after a Start action was found and renamed; a
                    // document holding only StopCameraStream keeps that name.
                    actionItem = app.Descendants(ApplicationAction).FirstOrDefault(x => x.GetAttributeOrElementValue(ActionName) == "StopCameraStream");
                    if (actionItem != null)
                    {
                        actionItem.SetAttributeOrElementValue(ActionName, "StopSelectedCameraStream");
                    }
                }
            }
        }
    }
}
