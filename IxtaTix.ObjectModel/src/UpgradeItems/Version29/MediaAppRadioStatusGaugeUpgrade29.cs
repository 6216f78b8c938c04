using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.Core;
using IxtaTix.Core.ProtoConduit;
using System.Security.Policy;
using ListManagerType = IxtaTix.ObjectModel.Framework.ListManagerType;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Upgrade method to move media app list bindings to the RadioStatus list
    /// </summary>
    public class MediaAppRadioStatusGaugeUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MediaAppRadioStatusGaugeUpgrade29()
            : base("GaugeAppConfiguration/GaugeApp.xml", 2910010)
        {
        }

        /// <summary>
        /// Upgrades list bindings that use the old comm status and source columns to the RadioStatus list columns
        /// </summary>
        /// <param name="document">XDocument of the configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // replace CommStatusProvider commStatus with RadioStatus isConnected
            {
                object upgradeData;
                object upgradeData2;

                // Both column GUIDs must be in the context, or the block is skipped. The casts
                // throw if the stored values are not strings.
                if (context.TryGetValue("commStatusColumnGuid_2910010", out upgradeData) &&
                    context.TryGetValue("isConnectedColumnGuid_2910010", out upgradeData2))
                {
                    string commStatusColumnGuid = (string)upgradeData;
                    string isConnectedColumnGuid = (string)upgradeData2;
                    // Bindings without ListColumn are skipped. Matched bindings need ListName,
                    // RelativeOffset and Offset children, or the assignments throw.
                    foreach (var listBinding in document.Descendants("ListBinding").Where(x => x.Element("ListColumn") is not null && x.Element("ListColumn").Value == commStatusColumnGuid))
                    {
                        listBinding.Element("ListName").Value = ListManagerType.RadioStatus.ToString();
                        listBinding.Element("ListColumn").Value = isConnectedColumnGuid;
                        // Offset 0 relative to the current row makes the binding read the current
                        // RadioStatus row.
                        listBinding.Element("RelativeOffset").Value = ListBindingOffsetType.RelativeToCurrent.ToString();
                        listBinding.Element("Offset").Value = "0";
                    }
                }
            }

            // replace old radio plugin sourceInfo or sourceType with active channe type type using RadioStatus mediaSource
            {
                object upgradeData;
                object upgradeData2;

                // This follows the same rules as the block above: both GUIDs are required, and
                // matched bindings need all four children.
                if (context.TryGetValue("sourceColumnGuid_2910010", out upgradeData) &&
                    context.TryGetValue("sourceTypeColumnGuid_2910010", out upgradeData2))
                {
                    string pluginSourceColumnGuid = (string)upgradeData;
                    string sourceTypeColumnGuid = (string)upgradeData2;
                    foreach (var listBinding in document.Descendants("ListBinding").Where(x => x.Element("ListColumn") is not null && x.Element("ListColumn").Value == pluginSourceColumnGuid))
                    {
                        listBinding.Element("ListName").Value = ListManagerType.RadioStatus.ToString();
                        listBinding.Element("ListColumn").Value = sourceTypeColumnGuid;
                        listBinding.Element("RelativeOffset").Value = ListBindingOffsetType.RelativeToCurrent.ToString();
                        listBinding.Element("Offset").Value = "0";
                    }
                }
            }
        }
    }
}
