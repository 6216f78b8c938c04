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
			// Only the first matching ActionName is renamed; any later matches keep the old value.
			XElement actionName = document.Descendants("ActionName")
										  .FirstOrDefault(x => x.Value == "UpdateFireballFirmware");
			if (actionName != null) actionName.Value = "UpdateFirmware";
		}
	}
}
