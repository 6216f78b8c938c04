/*
 * Renames the VerticalAlignment and HorizontalAlignment children of every TextGauge and TextWidget
 * to VerticalTextAlignment and HorizontalTextAlignment. Only direct children are renamed, and a
 * missing child is skipped, so an element that was already upgraded stays as it is.
 */
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.UpgradeItems
{
	public class TextAlignmentUpgrade25 : UpgradeMethod
	{
		public TextAlignmentUpgrade25() : base(@"GaugeAppConfiguration/GaugeApp.xml", 2510035L)
		{}
		public override void UpgradeData(XDocument document, System.Collections.Generic.Dictionary<string,object> context)
		{
			Arg.ValidateNotNull("document", document);
			foreach (var element in document.Descendants("TextGauge"))
			{
				var verticalAlignment = element.Element("VerticalAlignment");
				var horizontalAlignment = element.Element("HorizontalAlignment");
				
				if (verticalAlignment != null)
				{
					verticalAlignment.Name = "VerticalTextAlignment";
				}
				if (horizontalAlignment != null)
				{
					horizontalAlignment.Name = "HorizontalTextAlignment";
				}
			}
			
			// Applies the same renaming to text widgets. Renaming does not change the tree's
			// structure, so walking Descendants while renaming is unaffected.
			foreach (var element in document.Descendants("TextWidget"))
			{
				var verticalAlignment = element.Element("VerticalAlignment");
				var horizontalAlignment = element.Element("HorizontalAlignment");
				
				if (verticalAlignment != null)
				{
					verticalAlignment.Name = "VerticalTextAlignment";
				}
				if (horizontalAlignment != null)
				{
					horizontalAlignment.Name = "HorizontalTextAlignment";
				}
			}
		}
	}
}
