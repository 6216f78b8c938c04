/*
 * Copies each ReservedString element that sits directly under a ReservedStrings element of the
 * gauge app XML into the current configuration's programming reserved strings. The elements are
 * deserialised with the config tool format, and the document itself is not modified.
 */
using System.Xml.Linq;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class ReservedStringUpgrade24 : UpgradeMethod
	{
		public ReservedStringUpgrade24() : base(@"GaugeAppConfiguration/GaugeApp.xml", 2510000L)
		{
		}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			var serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat, null);
			foreach (var element in document.Descendants("ReservedString"))
			{
				if (element.Parent.Name == "ReservedStrings")
				{
					var newString = serializer.XmlDeserializeEntity(0, element);
					// The as cast yields null when the deserialised entity is not a
					// ReservedString.
					ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.Add(newString as ReservedString);
				}
			}
		}
	}
}
