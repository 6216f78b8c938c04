using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version40
{
    /// <summary>
    /// Strips the "NNG" literal from variables mapped by the M2MapsApp at 4.265.
    /// </summary>
    public class UpgradeNNGVariables : UpgradeMethod
    {
        public UpgradeNNGVariables() : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", "4.265") { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Get the application information for the map app.
            XElement applicationInformation = document.Descendants("ApplicationInformation")
                                            ?.FirstOrDefault(x => x.Element("ApplicationName")?.Value == "M2MapsApp");
            // The application may be blank, or may not have any NNG variables, which is fine. Do nothing then.
            if (applicationInformation != null)
                foreach (var item in applicationInformation.Descendants("ApplicationVariable"))
                {
                    // The app action now has a name identifier, and that name identifier must remain the same for plug and play.
                    // For the old NNG applications to open up, we need to go find the variable information, and make the name valid.
                    if (item.Element("MappedVariable")?.Value != null)
                    {
                        // find the variable.
                        var variableInformation = document.Descendants("Variable")?.FirstOrDefault(x => x.Element("Guid")?.Value == item.Element("MappedVariable")?.Value);
                        // Make sure we don't have any NNG literal in the app.
                        if (variableInformation != null && variableInformation.Element("Name").Value.Contains("NNG"))
                        {
                            // Every occurrence is removed, so for example "NNGSpeed" becomes
                            // "Speed".
                            variableInformation.Element("Name").Value = variableInformation.Element("Name").Value.Replace("NNG", "");
                            variableInformation.Element("NameIdentifier").Value = variableInformation.Element("NameIdentifier").Value.Replace("NNG", "");
                            item.Element("VariableDeviceName").Value = item.Element("VariableDeviceName").Value.Replace("NNG", "");
                        }
                    }
                }
        }
    }
}
