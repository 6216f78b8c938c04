/*
 * Describes one list used by an application: its name, its list manager type and its row count,
 * each kept through an entity property. Ordinal gives the list's position by name among the lists
 * of the parent's hardware application.
 */
using IxtaTix.Core.ProtoConduit;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;

using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Programming
{
    public class ApplicationList : EntityBase
    {
        public static readonly EntityClass ApplicationListClass = new EntityClass("ApplicationList")
        {
            LegacyName = "Application List"
        };
        public static readonly EntityProperty ListNameProperty = new EntityProperty(100, "ListName");
        public static readonly EntityProperty ListTypeProperty = new EntityProperty(101, "ListType");
        public static readonly EntityProperty ListRowCountProperty = new EntityProperty(102, "ListRowCount");

        /// <summary>
        /// Requires Parent to be an ApplicationInformation, since the cast fails otherwise. Each
        /// read searches HardwareApplication again. A name that is not found returns the last
        /// index: three hardware lists with no match give 2, and an empty hardware list gives -1.
        /// </summary>
        public int Ordinal
        {
            get
            {
                int countOfKeys = -1;
                foreach (var hardwareList in ((ApplicationInformation)Parent).HardwareApplication.Lists)
                {
                    countOfKeys++;
                    if (hardwareList.Key == ListName)
                        return countOfKeys;
                }
                return countOfKeys;
            }
        }
        public string ListName
        {
            get => GetValue<string>(ListNameProperty);
            set => SetValue(ListNameProperty, value);
        }

        public ListManagerType ListType
        {
            get => GetValue<ListManagerType>(ListTypeProperty);
            set => SetValue(ListTypeProperty, value);
        }
        public int ListRowCount
        {
            get => GetValue<int>(ListRowCountProperty);
            set => SetValue(ListRowCountProperty, value);
        }
        public ApplicationList()
        {
            
        }
    }

}
