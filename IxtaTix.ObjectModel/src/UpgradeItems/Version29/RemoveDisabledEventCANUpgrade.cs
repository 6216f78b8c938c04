namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IxtaTix.ObjectModel.CANbusInformation;
    using IxtaTix.ObjectModel.Framework;
    using System.Xml.Linq;

    /// <summary>
    /// Remove ""1eb29bfc-1018-4e67-a9dc-e62c6d469f84" Guids set to Guid.Empty
    /// </summary>
    public class RemoveDisabledEventCANUpgrade : UpgradeMethod
    {
        /// <summary>
        /// Replaces every value equal to the disabled event, handed over through the shared
        /// context, with Guid.Empty in the CAN file.
        /// </summary>
        public RemoveDisabledEventCANUpgrade() : base(CANConfiguration.CANConfigFilePath, 2920004)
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

            // Without a "DisabledEvent" context entry the method does nothing.
            if (context.TryGetValue("DisabledEvent", out contextObject))
            {
                disabledEvent = contextObject as string;

                // Only elements without child elements are compared, so a parent whose whole text
                // equals the event keeps its children.
                foreach (var node in document.Descendants().Where(x => !x.HasElements && x.Value == disabledEvent))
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
