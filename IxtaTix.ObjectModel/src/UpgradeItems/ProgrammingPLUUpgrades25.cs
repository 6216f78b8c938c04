/*
 * Renames the parent of each EventType element in the programming XML according to the EventType
 * value. CalculatedVariable and EventCondition parents are renamed, and their EventType becomes
 * Calculation. Transition parents are renamed and keep their value. Any other EventType value is
 * left untouched.
 */
using System.Xml.Linq;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class ProgrammingPLUUpgrades25 : UpgradeMethod
	{
		public ProgrammingPLUUpgrades25() : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2510033L)
		{
		}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			foreach (var element in document.Descendants("EventType"))
			{
				if (element != null)
				{
					if (element.Value == "CalculatedVariable")
					{
						element.Parent.Name = "ConfigurationEventPLUVariable";
						element.Value = "Calculation";
					}
					else if (element.Value == "EventCondition")
					{
						element.Parent.Name = "ConfigurationEventPLUEvent";
						element.Value = "Calculation";
					}
					else if (element.Value == "Transition")
					{
						element.Parent.Name = "ConfigurationEventTransition";
					}
				}
			}
		}
	}
}
