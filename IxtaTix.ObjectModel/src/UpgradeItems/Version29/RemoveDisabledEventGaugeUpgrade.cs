namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IxtaTix.ObjectModel.Framework;
    using System.Xml.Linq;

    /// <summary>
    /// Remove ""1eb29bfc-1018-4e67-a9dc-e62c6d469f84" Guids set to Guid.Empty
    /// </summary>
    public class RemoveDisabledEventGaugeUpgrade : UpgradeMethod
    {
        /// <summary>
        /// Same replacement as the CAN step, applied to the gauge app file.
        /// </summary>
        public RemoveDisabledEventGaugeUpgrade() : base("GaugeAppConfiguration/GaugeApp.xml", 2920004)
        {
        }
      
        /// <summary>
        /// Remove ""1eb29bfc-1018-4e67-a9dc-e62c6d469f84" Guids set to Guid.Empty
        /// </summary>
        /// <param name="document">Xml document to apply upgrades against</param>
        /// <param name="context">Any contextual information required to apply the upgrade against the version</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            string disabledEvent = null;
            object contextObject;

            // Without a "DisabledEvent" context entry the method returns without changes.
            if (context.TryGetValue("DisabledEvent", out contextObject))
            {
                disabledEvent = contextObject as string;

                // Every element without child elements whose text equals the event is reset; the
                // matches are collected before values change.
                foreach (var node in document.Descendants().Where(x => !x.HasElements && x.Value == disabledEvent).ToList())
                {
                    node.Value = Guid.Empty.ToString();
                }
            }
            else
            {
                return;
            }
        }
    }
}
