/*
 * Renames two touch-related variables in the programming XML from the UIApp prefix to the Touch
 * prefix and moves both into the Screen Application group. NameIdentifier is updated only when the
 * variable already has one.
 */
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class RenameTouchVariables : UpgradeMethod
	{
		public RenameTouchVariables() : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2510062L)
		{}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			//UIApp.TouchSensitivity -> Touch.TouchSensitivity
			var variable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "UIApp.TouchSensitivity");
			if (variable != null)
			{
				variable.Element("Name").Value = "Touch.TouchSensitivity";
				if (variable.Element("NameIdentifier") != null)
				{
					variable.Element("NameIdentifier").Value = "Touch_TouchSensitivity";
				}
				variable.Element("GroupName").Value = "Screen Application";
			}
			
			//UIApp.GripSuppressionTop -> Touch.GripSuppressionTop
			variable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "UIApp.GripSuppressionTop");
			if (variable != null)
			{
				variable.Element("Name").Value = "Touch.GripSuppressionTop";
				if (variable.Element("NameIdentifier") != null)
				{
					variable.Element("NameIdentifier").Value = "Touch_GripSuppressionTop";
				}
				variable.Element("GroupName").Value = "Screen Application";
			}
		}
	}
}
