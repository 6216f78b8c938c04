/*
 * Moves the loose settings of every MenuDataItemEditVariable element into a new
 * VariableData/MenuDataVariableItem wrapper, which is appended as the element's last child. The
 * FlipValues flag is read and then dropped. When its text is exactly "True", the increment and
 * decrement expressions swap names as they move, so the flip is stored in the expressions
 * themselves. Absent children are skipped, because LINQ to XML ignores null content passed to Add.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class ProgrammingMenuDataUpgrade26 : UpgradeMethod
	{
		public ProgrammingMenuDataUpgrade26()
			: base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2610058)
		{
		}
		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			IxtaTix.ObjectModel.Framework.Utility.Arg.ValidateNotNull("document", document);
			IxtaTix.ObjectModel.Framework.Utility.Arg.ValidateNotNull("context", context);
			foreach (XElement menuVariableEdit in document.Descendants("MenuDataItemEditVariable"))
			{
				XElement element = new XElement("VariableData");
				XElement element2 = new XElement("MenuDataVariableItem");
				// Any text other than exactly "True", or no FlipValues element at all, leaves the
				// expressions unswapped.
				XElement variableData = menuVariableEdit.Element("FlipValues");
				bool value = variableData != null && variableData.Value == "True";
				if (variableData != null)
				{
					variableData.Remove();
				}
				// Each child is detached before it is renamed. Otherwise a renamed
				// IncrementExpression could be found by the DecrementExpression lookup below
				// instead of the original element.
				variableData = menuVariableEdit.Element("IncrementExpression");
				if (variableData != null)
				{
					variableData.Remove();
				}
				if (value && variableData != null)
				{
					variableData.Name = "DecrementExpression";
				}
				// The wrapper receives children in a fixed order: the two expressions, then
				// Advanced, Max, Min, Increment and Loop.
				element2.Add(variableData);
				variableData = menuVariableEdit.Element("DecrementExpression");
				if (variableData != null)
				{
					variableData.Remove();
				}
				if (value && variableData != null)
				{
					variableData.Name = "IncrementExpression";
				}
				element2.Add(variableData);
				variableData = menuVariableEdit.Element("Advanced");
				if (variableData != null)
				{
					variableData.Remove();
				}
				element2.Add(variableData);
				variableData = menuVariableEdit.Element("Max");
				if (variableData != null)
				{
					variableData.Remove();
				}
				element2.Add(variableData);
				variableData = menuVariableEdit.Element("Min");
				if (variableData != null)
				{
					variableData.Remove();
				}
				element2.Add(variableData);
				variableData = menuVariableEdit.Element("Increment");
				if (variableData != null)
				{
					variableData.Remove();
				}
				element2.Add(variableData);
				variableData = menuVariableEdit.Element("Loop");
				if (variableData != null)
				{
					variableData.Remove();
				}
				element2.Add(variableData);
				element.Add(element2);
				menuVariableEdit.Add(element);
			}
		}
	}
}
