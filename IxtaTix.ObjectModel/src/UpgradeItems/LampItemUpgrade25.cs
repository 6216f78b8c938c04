/*
 * For each element whose IsLampWidget child is True, moves eight lamp-related sibling elements out
 * of that parent and into a new LampElement, which is appended as the parent's last child.
 * IsLampWidget and any other children stay where they were.
 */
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class LampItemUpgrade25 : UpgradeMethod
	{
		public LampItemUpgrade25() : base(@"GaugeAppConfiguration/GaugeApp.xml", 2510013L)
		{}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			foreach (var element in document.Descendants("IsLampWidget"))
			{
				if (element != null && element.Value == "True")
				{
					var parent = element.Parent;
					var minimum = parent.Element("MinimumRange");
					var maximum = parent.Element("MaximumRange");
					var inactive = parent.Element("Inactive");
					var initialState = parent.Element("Default");
					var discrete = parent.Element("Discrete");
					var showInDesigner = parent.Element("ShowInDesigner");
					var lampVariable = parent.Element("LampDataGuid");
					var lampUnit = parent.Element("LampUnit");
					
					// Each element is detached before it is added again, and the order of the Add
					// calls below fixes the child order inside LampElement, from MinimumRange to
					// LampUnit.
					minimum.Remove();
					maximum.Remove();
					inactive.Remove();
					initialState.Remove();
					discrete.Remove();
					showInDesigner.Remove();
					lampVariable.Remove();
					lampUnit.Remove();
					
					var newElement = new XElement("LampElement");
					newElement.Add(minimum);
					newElement.Add(maximum);
					newElement.Add(inactive);
					newElement.Add(initialState);
					newElement.Add(discrete);
					newElement.Add(showInDesigner);
					newElement.Add(lampVariable);
					newElement.Add(lampUnit);
					
					parent.Add(newElement);
				}
			}
		}
	}
}
