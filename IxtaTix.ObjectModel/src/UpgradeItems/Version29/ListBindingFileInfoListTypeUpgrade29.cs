using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ListManagerType = IxtaTix.ObjectModel.Framework.ListManagerType;

namespace IxtaTix.ObjectModel.UpgradeItems.Version29
{
    /// <summary>
    /// Upgrade method for to change ListManagerType from "FileInfo" to FileInformation as part of expanding the FileInformation functions
    /// and providing direct upgrades from the legacy FileInfo ListManagerType.
    /// </summary>
    public class ListBindingFileInfoListTypeUpgrade29 : UpgradeMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ListBindingFileInfoListTypeUpgrade29()
            :base("GaugeAppConfiguration/GaugeApp.xml", 2910400)
        {
        }
        

        /// <summary>
        /// Upgrades the application configuration. This will replace FileInfo ListManagerType with FileInformation for the Lists and List Widgets in the configuration.
        /// Affects both FileInfo List declarations and List Widgets used in the Page Views.
        /// </summary>
        /// <param name="document">XDocument of the configuration file</param>
        /// <param name="context">Dictionary context to convey upgrade data state between Upgrade classes in the same pass</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            // replace ListManagerType FileInfo each occurance of a ListManagerType == FileInfo Type and replace their values with FileInformation
            foreach (var listBinding in document.Descendants("ListBinding").Where(x =>  !x.IsEmpty && x.Element("ListName").Value == "FileInfo"))
            {
                // Empty ListBinding elements are filtered out, and non-empty ones need a ListName
                // child. The enum name is written, so the value follows the enum member.
                listBinding.Element("ListName").Value = ListManagerType.FileInformation.ToString();
            }
            foreach (var listWidget in document.Descendants("ListWidget").Where(x => !x.IsEmpty && x.Element("ListType").Value == "FileInfo"))
            {
                // List widgets keep the type in ListType rather than ListName, so they get their
                // own pass.
                listWidget.Element("ListType").Value = ListManagerType.FileInformation.ToString();
            }

        }
    }
}
