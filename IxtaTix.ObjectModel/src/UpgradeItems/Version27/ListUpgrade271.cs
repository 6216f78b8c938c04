/*
 * Rewrites each ListBinding in the GaugeApp document so that its ListColumn holds a column's GUID
 * string in place of a numeric column offset. For each binding with a ListName, it finds the list
 * definition in the current programming configuration. It then scans that list's columns for one
 * whose ColumnOffset equals the parsed number.
 */
using IxtaTix.ObjectModel.Programming.Structures;
using System.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version27
{
    public class ListUpgrade271 : UpgradeMethod
    {
        public ListUpgrade271() : base("GaugeAppConfiguration/GaugeApp.xml", 2710407) { }

        public override void UpgradeData(System.Xml.Linq.XDocument document, System.Collections.Generic.Dictionary<string, object> context)
        {
            foreach(var x in document.Descendants("ListBinding"))
            {
                var listNameNode = x.Element("ListName");

                if (listNameNode != null)
                {
                    // The list is matched by its ListManagerType name. If no list matches, the
                    // binding keeps its old number.
                    var definition = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FirstOrDefault(x => x.ListManagerType.ToString() == listNameNode.Value);
                    if (definition == null)
                        continue;
                    var columnOffsetNode = x.Element("ListColumn");
                    int offset = 0;

                    foreach (var column in definition.ColumnDefinitions)
                    {
                        // A ListColumn that does not parse as an integer matches no column and is
                        // left as it is. With the value 3, the first column whose ColumnOffset is
                        // 3 supplies its GUID, and the loop stops there.
                        if (int.TryParse(columnOffsetNode.Value, out offset) && column.ColumnOffset == int.Parse(columnOffsetNode.Value))
                        {
                            columnOffsetNode.Value = column.GuidAsString;
                            break;
                        }
                    }
                }
            }
        }
    }
}
