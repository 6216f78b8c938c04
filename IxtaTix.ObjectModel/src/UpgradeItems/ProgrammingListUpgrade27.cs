/*
 * Builds a Lists element of ListDefinition entries in the programming configuration XML. If Lists
 * already exists it returns at once, so a second run changes nothing. Otherwise it adds one
 * definition for each DatabaseManagerListItem under the NVMgr application. Unless the current
 * device name is in the LCP hardware list, it also adds three fixed definitions: Dm1List, Dm2List
 * and CANAddressInfo. Each definition gets its columns from AddNewListItem. That method reads the
 * entity class registered in ListDefinition.ListTypes for the list's ListManagerType.
 */
namespace IxtaTix.ObjectModel.UpgradeItems
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming.Structures;

    /// <summary>
    ///     Provided engine lists to operate with, built from the database manager list items.
    /// </summary>
    public class ProgrammingListUpgrade27 : UpgradeMethod
    {
        /// <summary>
        ///     Initializes a new instance of the ProgrammingListUpgrade27 class
        /// </summary>
        public ProgrammingListUpgrade27()
            : base(@"ProgrammingConfiguration/ProgrammingConfiguration.xml", 2710400L)
        {
        }

        /// <summary>
        ///     Make the change
        /// </summary>
        /// <param name="document">XDocument that contains the data</param>
        /// <param name="context">Collection of information pertaining to the processing</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            var xProgramming = document.Element("ProgrammingConfiguration");

            // An existing Lists element is taken as proof that the upgrade already ran.
            if (xProgramming.Element("Lists") != null)
            {
                return;
            }

            var xLists = new XElement("Lists");
            // Lists is attached before it is filled. Children added to it later appear in the
            // document because XElement keeps them by reference.
            xProgramming.Add(xLists);

            // Only the first application named NVMgr is used. Its list items can sit at any depth
            // below it.
            var xNvMgr = document.Descendants("ApplicationInformation").FirstOrDefault(x => x.Element("ApplicationName").Value == "NVMgr");
            foreach (var item in xNvMgr.Descendants("DatabaseManagerListItem"))
            {
                var xList = new XElement("ListDefinition");
                xLists.Add(xList);
                xList.Add(new XElement("GroupName", "ListItems"));
                // The Name is the ListManagerType text with "Type" appended, e.g. a type "Dm1List"
                // would give "Dm1ListType".
                xList.Add(new XElement("Name", item.Element("ListManagerType").Value + "Type"));
                xList.Add(new XElement("ListManagerType", item.Element("ListManagerType").Value));
                // MaxItems is copied as text without parsing, so whatever it holds becomes the
                // RowCount.
                xList.Add(new XElement("RowCount", item.Element("MaxItems").Value));

                // Enum.Parse is case-sensitive and throws when the ListManagerType text is not a
                // member of the enum. The parsed value then selects the entity class whose
                // properties become the columns.
                var classInfo = ListDefinition.ListTypes[(Core.ProtoConduit.ListManagerType)(System.Enum.Parse(typeof(Core.ProtoConduit.ListManagerType), item.Element("ListManagerType").Value))];
                AddNewListItem(xList, classInfo);
            }

            // A null hardware list is treated as "not an LCP device", so the three fixed lists are
            // added in that case too.
            if (HardwareDefinitions.HardwareApplication.AllLCPHardwareList == null || !HardwareDefinitions.HardwareApplication.AllLCPHardwareList.Contains(ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName))
            {
                var xDM01List = new XElement("ListDefinition");
                xLists.Add(xDM01List);
                xDM01List.Add(new XElement("GroupName", "ListItems"));
                xDM01List.Add(new XElement("Name", "Dm1ListType"));
                xDM01List.Add(new XElement("ListManagerType", "Dm1List"));
                // The row counts of the fixed lists are constants written here, not read from the
                // file.
                xDM01List.Add(new XElement("RowCount", "55"));
                AddNewListItem(xDM01List, ListDefinition.ListTypes[Core.ProtoConduit.ListManagerType.Dm1List]);

                var xDM02List = new XElement("ListDefinition");
                xLists.Add(xDM02List);
                xDM02List.Add(new XElement("GroupName", "ListItems"));
                xDM02List.Add(new XElement("Name", "Dm2ListType"));
                xDM02List.Add(new XElement("ListManagerType", "Dm2List"));
                xDM02List.Add(new XElement("RowCount", "55"));
                AddNewListItem(xDM02List, ListDefinition.ListTypes[Core.ProtoConduit.ListManagerType.Dm2List]);

                var xCanAddressInfoList = new XElement("ListDefinition");
                xLists.Add(xCanAddressInfoList);
                xCanAddressInfoList.Add(new XElement("GroupName", "ListItems"));
                xCanAddressInfoList.Add(new XElement("Name", "CANAddressInfo"));
                xCanAddressInfoList.Add(new XElement("ListManagerType", "CANAddressInfo"));
                // This list gets a row count of 2, unlike the 55 of the two lists above.
                xCanAddressInfoList.Add(new XElement("RowCount", "2"));
                AddNewListItem(xCanAddressInfoList, ListDefinition.ListTypes[Core.ProtoConduit.ListManagerType.CANAddressInfo]);
            }
        }

        /// <summary>
        /// Appends ColumnCount and a ColumnDefinitions block to listItem. It writes one
        /// ListDefinitionColumn per entity property, and each column has a name, width, offset,
        /// script visibility and, where known, a type.
        /// </summary>
        private static void AddNewListItem(XElement listItem, EntityClass classInfo)
        {
            // Column count, widths and offsets all come from the ConfigToolFormat serializer
            // layout, so the order of the properties decides the offsets.
            var infoProperties = classInfo.GetEntityProperties(SerializerFormats.ConfigToolFormat);
            // ColumnCount is the number of properties returned, which is also the number of
            // columns written below.
            listItem.Add(new XElement("ColumnCount", infoProperties.Count().ToString()));

            var xColumnDefinitions = new XElement("ColumnDefinitions");
            listItem.Add(xColumnDefinitions);

            foreach (var item in infoProperties)
            {
                var xListDefinitionColumn = new XElement("ListDefinitionColumn");
                xColumnDefinitions.Add(xListDefinitionColumn);
                xListDefinitionColumn.Add(new XElement("Name", item.Value.PropertyName));
                // A FixedSizeProperty of 0 means the width comes from the class's size rule. Any
                // other value is used as the width directly, e.g. 16 gives width 16.
                if (item.Value.FixedSizeProperty == 0)
                {
                    xListDefinitionColumn.Add(new XElement("ColumnWidth", classInfo.GetPropertySize(item.Value)));
                }
                else
                {
                    xListDefinitionColumn.Add(new XElement("ColumnWidth", item.Value.FixedSizeProperty));
                }

                // The offset is calculated by the class in the same serializer format used to list
                // the properties, so offsets line up with the column order.
                xListDefinitionColumn.Add(new XElement("ColumnOffset", classInfo.CalculateOffset(SerializerFormats.ConfigToolFormat, item.Value)));
                // XElement writes the bool as "true" or "false".
                xListDefinitionColumn.Add(new XElement("HiddenInScript", item.Value.HideInScripting));

                // The first matching branch wins. A fixed-size property is always CharArray
                // whatever its type, and a type not listed here gets no ColumnType element at all.
                if (item.Value.FixedSizeProperty > 0)
                {
                    // The enum value is stored as its member name.
                    xListDefinitionColumn.Add(new XElement("ColumnType", ListColumnType.CharArray));
                }
                else if (item.Value.PropertyType == typeof(long))
                {
                    xListDefinitionColumn.Add(new XElement("ColumnType", ListColumnType.Integer64));
                }
                else if (item.Value.PropertyType == typeof(int))
                {
                    xListDefinitionColumn.Add(new XElement("ColumnType", ListColumnType.Integer32));
                }
                else if (item.Value.PropertyType == typeof(double))
                {
                    xListDefinitionColumn.Add(new XElement("ColumnType", ListColumnType.Double));
                }
                else if (item.Value.PropertyType == typeof(float))
                {
                    xListDefinitionColumn.Add(new XElement("ColumnType", ListColumnType.Float));
                }
                else if (item.Value.PropertyType == typeof(bool))
                {
                    xListDefinitionColumn.Add(new XElement("ColumnType", ListColumnType.Bool));
                }
            }
        }
    }
}
