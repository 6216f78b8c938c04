/*
 * Updates the Bluetooth app's "Enable Bluetooth" action when its ActionData is still "(Empty)".
 * The action gets BluetoothEnableMode data and a zero enumeration value. Every configuration event
 * action that refers to it by Guid gets its ActionData set to Application. Because of the
 * "(Empty)" check, an action already upgraded is left alone.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version60
{
    public class UpgradeBTActions : UpgradeMethod
    {
        public UpgradeBTActions() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "6.634") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Only the first ApplicationInformation named BTApp and, within it, the first matching
            // action are considered.
            var appInfo = document.Descendants("ApplicationInformation")
                                       .FirstOrDefault(x => GetAttributeOrElementValue(x, "ApplicationName") == "BTApp");

            if (appInfo != null)
            {
                var actionElement = appInfo.Descendants("ApplicationAction")
                    .FirstOrDefault(x => GetAttributeOrElementValue(x, "ActionName") == "Enable Bluetooth");
                if (actionElement != null)
                {
                    if (GetAttributeOrElementValue(actionElement, "ActionData") == "(Empty)")
                    {
                        SetAttributeOrElementValue(actionElement, "ActionData", "BluetoothEnableMode");
                        // The enumeration value is written only when the action already has one.
                        if (GetAttributeOrElementValue(actionElement, "ActionEnumerationValue") != null)
                        {
                            SetAttributeOrElementValue(actionElement, "ActionEnumerationValue", "0");
                        }

                        // Event actions point at the application action by storing its Guid in
                        // their ActionName, so without a Guid no events are touched.
                        String actionGuid = GetAttributeOrElementValue(actionElement, "Guid");
                        if (actionGuid != null)
                        {
                            IEnumerable<XElement> rootConfigEvents = document.Descendants("Events");
                            if (rootConfigEvents != null)
                            {
                                foreach (var cfgEvent in rootConfigEvents.Descendants("ConfigurationEvent"))
                                {
                                    foreach (var eventActions in cfgEvent.Descendants("EventActions"))
                                    {
                                        foreach (var eventAction in eventActions.Descendants("ConfigurationEventAction"))
                                        {
                                            // Example: an event action whose ActionName equals the
                                            // action's Guid and that has ActionData gets
                                            // ActionData set to Application; matching event
                                            // actions without ActionData are skipped.
                                            if (GetAttributeOrElementValue(eventAction, "ActionName") == actionGuid)
                                            {
                                                if (GetAttributeOrElementValue(eventAction, "ActionData") != null)
                                                    SetAttributeOrElementValue(eventAction, "ActionData", "Application");
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
    }
}
