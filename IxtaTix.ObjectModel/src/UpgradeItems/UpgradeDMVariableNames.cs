/*
 * Strips the UserDefinedVariable prefix from a fixed list of diagnostic and fault-conversion
 * variable names in the programming XML. UpgradeVariableName renames the first Variable with each
 * full name and fixes or creates its NameIdentifier. Names that are not present are skipped. The
 * stripped Dm names are the ones UpgradeDMStringVariables looks for.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class UpgradeDMVariableNames : UpgradeMethod
	{
		public UpgradeDMVariableNames() : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2510058L)
		{
		}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.CorrectiveActionString");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.DeviceNameId");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.DiagnosticStringId");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.FMI");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.IsActive");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.LampStatus");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.ListPointer");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.OccuranceCount");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.PlugId");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.SourceAddress");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.SPN");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.TotalFaultsInList");
			UpgradeVariableName(document, "UserDefinedVariable.Dm1.Acknowledged");
			
			// Each call renames only the first remaining match, after which that name no longer
			// matches. These four identical calls therefore rename up to four variables that share
			// this name.
			UpgradeVariableName(document, "UserDefinedVariable.Dtc.FaultConversion");
			UpgradeVariableName(document, "UserDefinedVariable.Dtc.FaultConversion");
			UpgradeVariableName(document, "UserDefinedVariable.Dtc.FaultConversion");
			UpgradeVariableName(document, "UserDefinedVariable.Dtc.FaultConversion");
			
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.CorrectiveActionString");
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.DeviceNameId");
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.DiagnosticStringId");
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.FMI");
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.LampStatus");
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.ListPointer");
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.OccuranceCount");
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.PlugId");
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.SourceAddress");
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.SPN");
			UpgradeVariableName(document, "UserDefinedVariable.Dm2.TotalFaultsInList");
		}
		
		/// <summary>
		/// Removes the dotted prefix from Name and the underscore prefix from an existing
		/// NameIdentifier, or adds a NameIdentifier built from the new name when there is none. For
		/// example, UserDefinedVariable.Dm1.SPN becomes Dm1.SPN. Replace removes the prefix
		/// wherever it occurs in the string, not only at the start.
		/// </summary>
		private static void UpgradeVariableName(XDocument document, string name)
		{
			Arg.ValidateNotNull("document", document);
			// Every Variable is expected to carry a Name child for this comparison.
			var variable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == name);
			if (variable != null)
			{
				//remove UserDefinedVariable prefix from name and nameIdentifier
				variable.Element("Name").Value = variable.Element("Name").Value.Replace("UserDefinedVariable.", string.Empty);
				if (variable.Element("NameIdentifier") != null)
				{
					variable.Element("NameIdentifier").Value = variable.Element("NameIdentifier").Value.Replace("UserDefinedVariable_", string.Empty);
				}
				else
				{
					variable.Add(new XElement("NameIdentifier") {
						Value = Script.CreateIdentifier(variable.Element("Name").Value)
					});
				}
			}
		}
	}
}
