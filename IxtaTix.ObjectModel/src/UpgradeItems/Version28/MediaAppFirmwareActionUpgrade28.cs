using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using System.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
	/// <summary>
	/// Renamed Media App Update Fireball action to Update Firmware
	/// </summary>
	public class MediaAppFirmwareActionUpgrade28 : UpgradeMethod
	{
		public MediaAppFirmwareActionUpgrade28()
			: base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2810121) { }

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			// Every matching ActionName is renamed.
			foreach (XElement actionName in document.Descendants("ActionName")
										  .Where(x => x.Value == "UpdateFireballFirmware").ToList())
				actionName.Value = "UpdateFirmware";
		}
	}
}
