/*
 * Converts timer and action type elements in the programming XML to enum member names and renames
 * those elements to Type.
 */
using System;
using System.Xml.Linq;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class ProgrammingUpgrades25 : UpgradeMethod
	{
		public ProgrammingUpgrades25() : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2510013L)
		{
		}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			foreach (var element in document.Descendants("TimerType"))
			{
				if (element != null)
				{
					// Only the exact text One Shot maps to OneShot; every other timer value
					// becomes Recurring.
					if (element.Value == "One Shot")
					{
						element.Value = Programming.TimerType.OneShot.ToString();
					}
					else
					{
						element.Value = Programming.TimerType.Recurring.ToString();
					}
					
					element.Name = "Type";
				}
			}
			
			foreach (var element in document.Descendants("ActionType"))
			{
				// Every ActionType element is renamed, but only those under a StateAction have
				// their value rewritten. There, any value other than On Exit or OnExit becomes
				// OnEntry.
				element.Name = "Type";
				if (element != null && element.Parent.Name == "StateAction")
				{
					if (element.Value == "On Exit" || element.Value == "OnExit")
					{
						element.Value = Programming.ActionType.OnExit.ToString();
					}
					else
					{
						element.Value = Programming.ActionType.OnEntry.ToString();
					}
				}
			}
		}
	}
}
