/*
 * Deletes two obsolete programming variables, each matched by name in either of two
 * capitalizations, together with the output mapping that points at it. The mapping is the parent
 * of the first PLUOutputObject whose text equals the variable's Guid. If no such object exists,
 * only the variable is removed. Only the first variable matching each name pair is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class RemoveOldDMStringVariables : UpgradeMethod
	{
		public RemoveOldDMStringVariables()
			: base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2610000)
		{
		}

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			Arg.ValidateNotNull("document", document);

            var progConfigElement = document.Descendants("ProgrammingConfiguration").FirstOrDefault();
            var dmVariable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "DM1DeviceNameId" || x.Element("Name").Value == "Dm1DeviceNameId");
            if (dmVariable != null)
            {
                var smIndex = document.Descendants("PLUOutputObject").FirstOrDefault( x => x.Value == dmVariable.Element("Guid").Value);
                // The whole parent of the matching PLUOutputObject is removed, not just the object
                // itself.
                smIndex?.Parent.Remove();
                dmVariable.Remove();
            }

            dmVariable = document.Descendants("Variable").FirstOrDefault(x => x.Element("Name").Value == "DM1DiagnosticStringId" || x.Element("Name").Value == "Dm1DiagnosticStringId");
            if (dmVariable != null)
            {
                var smIndex = document.Descendants("PLUOutputObject").FirstOrDefault(x => x.Value == dmVariable.Element("Guid").Value);
                smIndex?.Parent.Remove();
                dmVariable.Remove();
            }
        }
	}
}
