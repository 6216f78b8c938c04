/*
 * Upgrades a programming configuration document's radio setup. It renames a Fusion radio type to
 * FusionAV600. Unless the owning application already has an action whose name starts with "Send",
 * it also adds one generic send action and repoints that application's state actions to it.
 */
namespace IxtaTix.ObjectModel.Framework
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Utility;

    public class UpgradeRadio : UpgradeMethod
    {
        public UpgradeRadio()
            : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2411164L)
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            Arg.ValidateNotNull("document", document);
            Dictionary<string, string> actions = new Dictionary<string, string>();

            // Only the first RadioType element is handled; a document without one, or with "None",
            // is left unchanged.
            XElement radioNode = document.Descendants("RadioType").FirstOrDefault();

            if (radioNode == null)
            {
                return;
            }

            if (radioNode.Value == "None")
            {
                return;
            }

            // The rename happens before the Send check below, so it is kept even when no action is
            // added.
            if (radioNode.Value == "Fusion")
            {
                radioNode.Value = "FusionAV600";
            }

            // The application element is taken to be the RadioType's grandparent; its Guid and
            // AppActions children are read from it.
            XElement appNode = radioNode.Parent.Parent;

            string appId = appNode.Element("Guid").Value;

            // Maps each action's Guid to its name. A duplicate Guid makes Add throw, and the first
            // Send-prefixed action ends the upgrade, so the dictionary only ever holds actions
            // that come before it.
            foreach (XElement action in appNode.Descendants("ApplicationAction"))
            {
                string code = action.Element("ActionName").Value;
                string id = action.Element("Guid").Value;
                actions.Add(id, code);
                if (code.StartsWith("Send"))
                {
                    return;
                }
            }

            string actionId = System.Guid.NewGuid().ToString();
            XElement actionNode = new XElement("ApplicationAction");

            actionNode.Add(new XElement("Guid", actionId));
            // With radio type FusionAV600 the new action is named "Send FusionAV600 Command" and
            // carries "FusionAV600 List" as its data.
            actionNode.Add(new XElement("ActionName", "Send " + radioNode.Value + " Command"));
            actionNode.Add(new XElement("ActionData", radioNode.Value + " List"));

            appNode.Element("AppActions").Add(actionNode);
            // A state action is rewritten only if it belongs to this application and its
            // ActionName holds the Guid of one of the collected actions.
            foreach (XElement stateAction in document.Descendants("StateAction"))
            {
                string app = stateAction.Element("ActionApplication").Value;
                string code = stateAction.Element("ActionName").Value;
                if (app == appId && actions.ContainsKey(code))
                {
                    string type = actions[code];
                    stateAction.Element("ActionName").Value = actionId;
                    // The old action's name, with every "Fusion" and "Clarion" removed, becomes
                    // the data for the new send action; for example "FusionPower" becomes "Power".
                    type = type.Replace("Fusion", string.Empty).Replace("Clarion", string.Empty);
                    stateAction.Element("ActionData").Value = type;
                }
            }
        }
    }
}
