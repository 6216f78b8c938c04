/*
 * Retargets programming actions aimed at smart text widgets. State actions and event actions that
 * call the Screen application's active-value navigation actions are switched to its plain value
 * navigation actions when their target is a SmartTextWidget. These actions live in the in-memory
 * configuration from ConfigurationService and are changed there. The gauge app document passed in
 * is only read, to find which widget a Guid belongs to.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class UpgadeSmartWidgets26 : UpgradeMethod
	{
        public UpgadeSmartWidgets26()
			: base("GaugeAppConfiguration/GaugeApp.xml", 2610000)
		{
		}

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var customApp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == "Screen");
            // Without the Screen application, or without its NextValue action, nothing is changed.
            if (customApp == null) return;

            var setSmartTextNext = customApp.AppActions.FirstOrDefault(x => x.ActionName == "NextValue");
            var setSmartTextPrevious = customApp.AppActions.FirstOrDefault(x => x.ActionName == "PreviousValue");
            var setSmartBarNext = customApp.AppActions.FirstOrDefault(x => x.ActionName == "NextActiveValue");
            var setSmartBarPrevious = customApp.AppActions.FirstOrDefault(x => x.ActionName == "PreviousActiveValue");

            if (setSmartTextNext == null) return;

            //Find all the state Actions that are set bar to target bar
            foreach (var stateMachine in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines)
            {
                foreach (var state in stateMachine.States.ToList())
                {
                    var stateActions = state.StateActions.ToArray();
                    foreach (var action in stateActions)
                    {
                        // ActionName is compared with the Guid strings of the two active-value
                        // actions, and ActionData with the text of Guid elements in the document.
                        if (action.ActionName == setSmartBarNext.GuidAsString || action.ActionName == setSmartBarPrevious.GuidAsString)
                        {
                            // The first element named Guid anywhere in the document with that text
                            // decides the case. The action is changed only when that element is a
                            // direct child of a SmartTextWidget.
                            var variable = document.Descendants().FirstOrDefault(x => x.Name == "Guid" && x.Value == action.ActionData);
                            if(variable != null && variable.Parent.Name == "SmartTextWidget")
                            {
                                // Direction is kept: a match on NextActiveValue gets the NextValue
                                // Guid, and anything else gets the PreviousValue Guid.
                                action.ActionName = action.ActionName == setSmartBarNext.GuidAsString ? setSmartTextNext.GuidAsString : setSmartTextPrevious.GuidAsString;
                            }
                        }
                    }
                }
            }
            

            foreach (var eventAction in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
            {
                var actions = eventAction.EventActions.ToArray();
                foreach (var action in actions)
                {
                    // Applies the same rewrite as for state actions to every action of every
                    // event.
                    if (action.ActionName == setSmartBarNext.GuidAsString || action.ActionName == setSmartBarPrevious.GuidAsString)
                    {
                        var variable = document.Descendants().FirstOrDefault(x => x.Name == "Guid" && x.Value == action.ActionData);
                        if (variable != null && variable.Parent.Name == "SmartTextWidget")
                        {
                            action.ActionName = action.ActionName == setSmartBarNext.GuidAsString ? setSmartTextNext.GuidAsString : setSmartTextPrevious.GuidAsString;
                        }
                    }
                }
            }

        }
    }
}
