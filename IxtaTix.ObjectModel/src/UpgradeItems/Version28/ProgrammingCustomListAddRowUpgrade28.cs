/*
 * Makes sure each custom list definition in the programming configuration has a RowID column as
 * its first column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
    /// <summary>
    /// Adds AddRow to CustomList if doesn't exist
    /// </summary>
    public class ProgrammingCustomListAddRowUpgrade28 : UpgradeMethod
    {
        public ProgrammingCustomListAddRowUpgrade28()
            : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2810346) { }

        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            XElement listConfig = document.Element("ProgrammingConfiguration").Element("Lists");
            // Without a Lists container nothing changes.
            if (listConfig != null)
            {
                foreach (XElement listDefinition in listConfig.Elements())
                {
                    // A definition qualifies when its ListManagerType starts with Custom and no
                    // column is named RowID. The string cast gives null for a column without Name,
                    // so such a column simply does not match. ListManagerType and
                    // ColumnDefinitions must exist.
                    if (listDefinition.Element("ListManagerType").Value.StartsWith("Custom")
                        && !listDefinition.Element("ColumnDefinitions").Elements("ListDefinitionColumn").Any(c => (string)c.Element("Name") == "RowID"))
                    {
                        XElement rowId = XElement.Parse(@"<ListDefinitionColumn><Guid>" + Guid.NewGuid().ToString() + @"</Guid><Name>RowID</Name><ColumnType>Integer32</ColumnType><ColumnWidth>4</ColumnWidth><ColumnOffset>0</ColumnOffset><HiddenInScript>false</HiddenInScript></ListDefinitionColumn>");
                        // AddFirst puts the new Integer32 column, with width 4 and offset 0, ahead
                        // of the existing columns.
                        listDefinition.Element("ColumnDefinitions").AddFirst(rowId);
                    }
                }
            }
        }
    }
}
