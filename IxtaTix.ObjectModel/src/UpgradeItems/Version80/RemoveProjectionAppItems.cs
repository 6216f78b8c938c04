/*
 * Deletes the Projection application from the programming configuration at 8.9, along with every
 * configuration event that involves projection custom data keys or vehicle data items.
 */
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version80
{
    /// <summary>
    /// Remove projection app items from ProgrammingConfiguration.xml.
    /// </summary>
    public class RemoveProjectionAppItems : UpgradeMethod
    {

        public RemoveProjectionAppItems()
        : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", "8.9")
        {
        }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // Only an ApplicationName attribute is checked; a missing attribute casts to null and
            // does not match. The Remove extension takes all matches before deleting, so each one
            // goes.
            document
                .Descendants("ApplicationInformation")
                .Where(node => (string)node.Attribute("ApplicationName") == "Projection")
                .Remove();

            // An event is removed when it, or any element inside it, has a type attribute equal to
            // ProjectionCustomDataKeyData.
            document
                .Descendants("ConfigurationEvent")
                .Where(node =>
                    node
                        .DescendantsAndSelf()
                        .Any(descendant => (string)descendant.Attribute("type") == "ProjectionCustomDataKeyData")
                )
                .Remove();

            // This query runs again after the first pass, so it sees only the events that remain.
            document
                .Descendants("ConfigurationEvent")
                .Where(node =>
                    node
                        .DescendantsAndSelf()
                        .Any(descendant => (string)descendant.Attribute("type") == "ProjectionVehicleDataItem")
                )
                .Remove();

        }
    }
}
