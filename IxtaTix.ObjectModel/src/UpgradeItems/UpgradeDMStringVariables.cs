/*
 * Moves six diagnostic-message variables of the programming XML into ReservedString entries under
 * the ProgrammingConfiguration element's ReservedStrings child, creating that child if it is
 * absent. Each matched variable keeps its Guid, gets a new name, and is removed from the
 * variables. BuildReservedString builds each replacement entry. The names looked up are the ones
 * UpgradeDMVariableNames produces by stripping the UserDefinedVariable prefix.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class UpgradeDMStringVariables : UpgradeMethod
	{
		public UpgradeDMStringVariables() : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2510063L)
		{
		}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			
			//add ReservedStrings node to programming configuration
			var programmingDocument = document.Descendants("ProgrammingConfiguration").FirstOrDefault();
			// ReservedStrings is created only when absent, so an existing list is appended to
			// rather than duplicated.
			var reservedStringsList = programmingDocument.Element("ReservedStrings");
			if (reservedStringsList == null)
			{
				reservedStringsList = new XElement("ReservedStrings");
				programmingDocument.Add(reservedStringsList);
			}
			
			//vars to move to reserved strings
			var variable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "Dm1.DeviceNameId");
			if (variable != null)
			{
				BuildReservedString(variable.Element("Guid").Value, "Dm1.DeviceName", reservedStringsList);
				variable.Remove();
			}
			variable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "Dm1.DiagnosticStringId");
			if (variable != null)
			{
				BuildReservedString(variable.Element("Guid").Value, "Dm1.DiagnosticString", reservedStringsList);
				variable.Remove();
			}
			variable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "Dm1.CorrectiveActionString");
			if (variable != null)
			{
				BuildReservedString(variable.Element("Guid").Value, "Dm1.CorrectiveActionString", reservedStringsList);
				variable.Remove();
			}
			variable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "Dm2.DeviceNameId");
			if (variable != null)
			{
				BuildReservedString(variable.Element("Guid").Value, "Dm2.DeviceName", reservedStringsList);
				variable.Remove();
			}
			variable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "Dm2.DiagnosticStringId");
			if (variable != null)
			{
				BuildReservedString(variable.Element("Guid").Value, "Dm2.DiagnosticString", reservedStringsList);
				variable.Remove();
			}
			variable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "Dm2.CorrectiveActionString");
			if (variable != null)
			{
				BuildReservedString(variable.Element("Guid").Value, "Dm2.CorrectiveActionString", reservedStringsList);
				variable.Remove();
			}
		}
		
		/// <summary>
		/// Builds one ReservedString with the given Guid and name, an identifier derived from the
		/// name by Script.CreateIdentifier, the Diagnostic Messages group and a StringLength of
		/// 1000, then appends it to the list.
		/// </summary>
		private static void BuildReservedString(string guid, string newName, XElement reservedStringsList)
		{
			var newString = new XElement("ReservedString");
			newString.Add(new XElement("Guid") { Value = guid });
			newString.Add(new XElement("Name") { Value = newName });
			newString.Add(new XElement("NameIdentifier") { Value = Script.CreateIdentifier(newName) });
			newString.Add(new XElement("GroupName") { Value = "Diagnostic Messages" });
			newString.Add(new XElement("StringLength") { Value = "1000" });
			
			reservedStringsList.Add(newString);
		}
	}
}
