/*
 * Moves each entry of the ActionData container under every ConfigurationEventAction and
 * StateAction that refers to it by Guid. Event actions are handled first, then state actions. The
 * first reference takes the entry itself, which is renamed to ActionDataEntity and keeps its old
 * element name in a type attribute. Each later reference gets a deep copy with a fresh Guid.
 * Entries still left in the container at the end are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Renames ActionDataEntity move to ActionData as a child element referenced
    /// by the parent
    /// </summary>
    public class ActionDataUpgrade28 : UpgradeMethod
    {
        public ActionDataUpgrade28()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2810220) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            XElement actionDataElement = document.Element("ProgrammingConfiguration").Element("ActionData");

            // Without an ActionData container the document is left unchanged. Each container entry
            // must have a Guid child, and ToDictionary throws if two entries share a Guid. Each
            // action must have an ActionData child.
            if(actionDataElement == null)
            {
                return;
            }

            // Dictionary of all ActionData action elements
            var dictionaryActionData = actionDataElement.Elements().ToDictionary(x => x.Element("Guid").Value);

            foreach (XElement configurationEvent in document.Descendants("ConfigurationEventAction"))
            {
                var actionData = configurationEvent.Element("ActionData").Value;
                XElement actionDataEntity;
                if (dictionaryActionData.TryGetValue(actionData, out actionDataEntity))
                {
                    configurationEvent.Element("ActionData").Value = string.Empty;
                    // A type attribute means an earlier reference already moved this node, so this
                    // owner gets a copy with a new Guid. For example, one entry used by one event
                    // action and two state actions ends as the original plus two copies.
                    if (actionDataEntity.Attribute("type") != null)
                    {
                        actionDataEntity = new XElement(actionDataEntity);
                        actionDataEntity.Element("Guid").Value = Guid.NewGuid().ToString();
                    }
                    else
                    {
                        // Detaching first makes the Add below move this same node instead of
                        // copying it. The dictionary then still points at it, and the type
                        // attribute added here marks it as taken.
                        actionDataEntity.Remove();
                        actionDataEntity.Add(new XAttribute("type", actionDataEntity.Name));
                    }
                    actionDataEntity.Name = "ActionDataEntity";
                    configurationEvent.Add(actionDataEntity);
                }
            }

            foreach (XElement stateAction in document.Descendants("StateAction"))
            {
                var actionData = stateAction.Element("ActionData").Value;
                XElement actionDataEntity;
                if (dictionaryActionData.TryGetValue(actionData, out actionDataEntity))
                {
                    stateAction.Element("ActionData").Value = string.Empty;
                    if (actionDataEntity.Attribute("type") != null)
                    {
                        actionDataEntity = new XElement(actionDataEntity);
                        actionDataEntity.Element("Guid").Value = Guid.NewGuid().ToString();
                    }
                    else
                    {
                        actionDataEntity.Remove();
                        actionDataEntity.Add(new XAttribute("type", actionDataEntity.Name));
                    }
                    actionDataEntity.Name = "ActionDataEntity";
                    stateAction.Add(actionDataEntity);
                }
            }

            // ToList snapshots the children before removal; only entries that no action referenced
            // are still here.
            foreach (XElement entity in actionDataElement.Elements().ToList())
            {
                entity.Remove();
            }
        }
    }
}
