/*
 * Finds the first ApplicationInformation named IO in the programming XML. It records the Guid
 * values of that application's Output High and Output Low actions in the shared context dictionary
 * under fixed keys, and leaves the document unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class ProgrammingIoAppUpgrade25 : UpgradeMethod
	{
		public ProgrammingIoAppUpgrade25() : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2510058L)
		{
		}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			Arg.ValidateNotNull("context", context);
			
			var ioApp = document.Descendants("ApplicationInformation").FirstOrDefault( x => x.Element("ApplicationName").Value == "IO");
			if (ioApp != null)
			{
				// Dictionary.Add throws if the key is already present, so these entries can be
				// added only once per context.
				context.Add("OutputHighActionGuid", ioApp.Descendants("ApplicationAction").FirstOrDefault( x => x.Element("ActionName").Value == "Output High").Element("Guid").Value);
				context.Add("OutputLowActionGuid", ioApp.Descendants("ApplicationAction").FirstOrDefault( x => x.Element("ActionName").Value == "Output Low").Element("Guid").Value);
			}
		}
	}
}
