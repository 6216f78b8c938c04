/*
 * Renames ConnectedDisplay actions, events and a progress variable to a newer naming, both inside
 * the ConnectedDisplay application description and in the document's ConfigurationEvent and
 * Variable entries. Old Sync names move to UpdateList, and old Download or GetRelease names take
 * over the freed Sync names. When the application description already lists the BaseSyncDir
 * reserved string, the method returns before any rename. Without a ConnectedDisplay description,
 * the document-level renames still run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.UpgradeItems.Version70
{
    public class UpgradeConnectedDisplayVariableNames : UpgradeMethod
    {
        public UpgradeConnectedDisplayVariableNames() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "7.43") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Order matters, because each Sync name is renamed before a Download name is renamed
            // into it. Example: SyncStarted becomes UpdateListStarted first, so the later lookup
            // for DownloadStarted renames only that element to SyncStarted. In reverse order, the
            // new SyncStarted would be found again and turned into UpdateListStarted.
            List<(string old, string name)> binaryNameChanges = new List<(string old, string name)>()
            {
                ("ConnectedDisplay.SyncStarted", "ConnectedDisplay.UpdateListStarted"),
                ("ConnectedDisplay.SyncCompleted", "ConnectedDisplay.UpdateListCompleted"),
                ("ConnectedDisplay.SyncError", "ConnectedDisplay.UpdateListError"),
                ("ConnectedDisplay.DownloadStarted", "ConnectedDisplay.SyncStarted"),
                ("ConnectedDisplay.DownloadCompleted", "ConnectedDisplay.SyncCompleted"),
                ("ConnectedDisplay.DownloadError", "ConnectedDisplay.SyncError"),
            };
            string oldVariableName = "ConnectedDisplay.DownloadPercentComplete";
            string newVariableName = "ConnectedDisplay.SyncPercentComplete";

            XElement appInfo = document.Descendants("ApplicationInformation")
                   .FirstOrDefault(x => GetAttributeOrElementValue(x, "ApplicationName") == "ConnectedDisplay");
            if (appInfo != null)
            {
                // The return leaves the whole method, so the document-level renames below are
                // skipped as well.
                if (appInfo.Descendants("ApplicationReservedString")
                    .FirstOrDefault(x => GetAttributeOrElementValue(x, "ReservedStringDeviceName") == "ConnectedDisplay.BaseSyncDir") != null)
                {
                    // Was already upgraded.
                    return;
                }
                // Same ordering rule as for events: Sync is freed before GetRelease takes its
                // name, and only the first action per old name is renamed.
                foreach ((string oldName, string newName) in new List<(string old, string name)>()
                {
                    ("Sync", "UpdateList"),
                    ("GetRelease", "Sync"),
                })
                {
                    XElement action = appInfo.Descendants("ApplicationAction")
                        .FirstOrDefault(x => GetAttributeOrElementValue(x, "ActionName") == oldName);
                    if (action != null)
                    {
                        SetAttributeOrElementValue(action, "ActionName", newName);
                    }
                }

                foreach ((string oldEventName, string eventName) in binaryNameChanges)
                {
                    XElement eventElement = appInfo.Descendants("ApplicationEvent")
                        .FirstOrDefault(x => GetAttributeOrElementValue(x, "EventDeviceName") == oldEventName);
                    if (eventElement != null)
                    {
                        SetAttributeOrElementValue(eventElement, "EventDeviceName", eventName);
                    }
                }

                XElement appVariable = appInfo.Descendants("ApplicationVariable")
                    .FirstOrDefault(x => GetAttributeOrElementValue(x, "VariableDeviceName") == oldVariableName);
                if (appVariable != null)
                {
                    SetAttributeOrElementValue(appVariable, "VariableDeviceName", newVariableName);
                }
            }

            // NameIdentifier is rebuilt from the new name with Script.CreateIdentifier so it stays
            // in step with Name; only the first event per old name changes.
            foreach ((string oldEventName, string eventName) in binaryNameChanges)
            {
                XElement eventElement = document.Descendants("ConfigurationEvent")
                    .FirstOrDefault(x => GetAttributeOrElementValue(x, "Name") == oldEventName);
                if (eventElement != null)
                {
                    SetAttributeOrElementValue(eventElement, "Name", eventName);
                    SetAttributeOrElementValue(eventElement, "NameIdentifier", Script.CreateIdentifier(eventName));
                }
            }

            // Renames the first Variable named ConnectedDisplay.DownloadPercentComplete the same
            // way.
            XElement variable = document.Descendants("Variable")
                .FirstOrDefault(x => GetAttributeOrElementValue(x, "Name") == oldVariableName);
            if (variable != null)
            {
                SetAttributeOrElementValue(variable, "Name", newVariableName);
                SetAttributeOrElementValue(variable, "NameIdentifier", Script.CreateIdentifier(newVariableName));
            }
        }
    }
}
