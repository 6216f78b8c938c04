/*
 * Makes each animation in the in-memory programming configuration have a single user by cloning it
 * for each extra state action or event action that points at its Guid. It works on
 * ConfigurationService.CurrentConfiguration, not on the XML document passed in.
 */
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
	/// <summary>
	/// Makes a copy of any animations that were used in TransitionCompleted multiple times
	/// </summary>
	public class FixBrokenAnimations : UpgradeMethod
	{
		public FixBrokenAnimations() : base("GaugeAppConfiguration/GaugeApp.xml", 2810184) { }

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			// ToArray snapshots the list, so copies added inside the loop are not scanned
			// themselves.
			foreach (var animation in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ActionData.ToArray())
			{
				// One counter spans the state actions and then the event actions, so the first
				// reference found in that order keeps the original. With two state references and
				// one event reference, two copies are made.
				int count = 0;
				foreach (var machineState in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.StateMachines)
				{
					foreach (var state in machineState.States)
					{
						foreach (var stateAction in state.StateActions)
						{
							if (stateAction.ActionData == animation.GuidAsString)
							{
								count++;
								if(count>1)
								{
									var unique = animation.CopyDeep<ApplicationDataBase>(true, true);
									ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ActionData.Add(unique);
									stateAction.ActionData = unique.GuidAsString;
								}
							}
						}
					}
				}
				foreach (var machineEvent in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
				{
					foreach (var eventAction in machineEvent.EventActions)
					{
						if (eventAction.ActionData == animation.GuidAsString)
						{
							count++;
							if(count>1)
							{
								var unique = animation.CopyDeep<ApplicationDataBase>(true, true);
								ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ActionData.Add(unique);
								eventAction.ActionData = unique.GuidAsString;
							}
						}
					}
				}
			}
		}
	}
}
