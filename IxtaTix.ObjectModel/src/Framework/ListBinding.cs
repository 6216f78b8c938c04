/*
 * Binds a display value to one column of a configured list. The list type, column, offsets and
 * paging values are kept as entity properties. Names and layout are resolved by finding the list
 * in the current programming configuration whose ListManagerType equals ListName, then the column
 * whose GUID equals ListColumn. Setting ListName clears the column. Serialization in any
 * non-config-tool format first refreshes ListColumnOffset from configuration. Export swaps the
 * column GUID for its name, and import maps the name back through the ListColumnName setter.
 */
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Programming.Structures;
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.Framework
{
    using System.Collections.Generic;

    public class ListBinding : EntityBase
    {
        /// <summary>
        /// Class descriptor that identifies this entity kind by the name "ListBinding".
        /// </summary>
        public static readonly EntityClass ListBindingClass = new EntityClass("ListBinding");

        public static readonly EntityProperty ListNameProperty = new EntityProperty(402, "ListName")
        {
            DisplayOrdinal = 2,
            Label = "List",
            Group = "List Binding",
            HelpText = "Display a value from this list."
        };

        /// <summary>
        /// Normally holds the column's GUID string. Between PrepareForExport and ImportItem it
        /// holds the column name instead.
        /// </summary>
        public static readonly EntityProperty ListColumnProperty = new EntityProperty(403, "ListColumn")
        {
            SerializationType = SerializerFormats.ConfigToolFormat,
            DisplayOrdinal = 3,
            Label = "Column",
            Group = "List Binding",
            HelpText = "Display a value from this list."
        };

        /// <summary>
        /// These two have no display metadata. ListColumnOffset is filled by SerializationStarted,
        /// and ListColumnType by the ListColumnName setter.
        /// </summary>
        public static readonly EntityProperty ListColumnOffsetProperty = new EntityProperty(404, "ListColumnOffset");
        public static readonly EntityProperty ListColumnTypeProperty = new EntityProperty(405, "ListColumnType");

        public static readonly EntityProperty OffsetProperty = new EntityProperty(406, "Offset")
        {
            DisplayOrdinal = 4,
            Label = "Offset",
            Group = "List Binding",
            HelpText = "Offset from (current or top) to display."
        };

        public static readonly EntityProperty RelativeOffsetProperty = new EntityProperty(407, "RelativeOffset")
        {
            DisplayOrdinal = 5,
            Label = "Relative Offset",
            Group = "List Binding",
            HelpText = "Calculate offset from Current Selected row instead of top of list."
        };

        public static readonly EntityProperty RowsOnPageProperty = new EntityProperty(408, "RowsOnPage")
        {
            DisplayOrdinal = 5, 
            Label = "Rows on Page",
            Group = "List Binding",
            HelpText = "Number of rows on the page, used when using page style offsets."
        };

        public ListColumnType ListColumnType
        {
            get
            {
                return GetValue<ListColumnType>(ListColumnTypeProperty);
            }
            set
            {
                SetValue(ListColumnTypeProperty, value);
            }
        }

        public int RowsOnPage
        {
            get
            {
                return GetValue<int>(RowsOnPageProperty);
            }
            set
            {
                SetValue(RowsOnPageProperty, value);
            }
        }

        public ListManagerType ListName
        {
            get
            {
                return GetValue<ListManagerType>(ListNameProperty);
            }
            set
            {
                // A column GUID only has meaning within its own list, so switching lists drops the
                // old column to an empty string.
                SetValue(ListNameProperty, value);
                ListColumn = String.Empty;
            }
        }

        public string ListNameDescription
        {
            get
            {
                // Returns "(None)" when no configured list has this ListManagerType.
                var list = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FirstOrDefault(x => (ListManagerType)x.ListManagerType == this.ListName);
                if (list != null)
                    return list.Name;
                return "(None)";
            }
        }

        public string ListColumn
        {
            get
            {
                return GetValue<String>(ListColumnProperty);
            }
            set
            {
                SetValue(ListColumnProperty, value);
            }
        }

        public int ListColumnOffset
        {
            get
            {
                return GetValue<int>(ListColumnOffsetProperty);
            }
            set
            {
                SetValue(ListColumnOffsetProperty, value);
            }
        }

        public string ListColumnName
        {
            get
            {
                // Two-step lookup, list then column by GUID. It returns "(None)" if either step
                // fails, which includes an empty ListColumn.
                var list = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FirstOrDefault(x => (ListManagerType)x.ListManagerType == this.ListName);
                if (list != null)
                {
                    var column = list.ColumnDefinitions.FirstOrDefault(x => x.GuidAsString == ListColumn);
                    if (column != null)
                    {
                        return column.Name;
                    }
                }
                return "(None)"; 
            }
            set
            {
                // Matches the column by name, then stores its GUID and its type together. If the
                // list or the name is not found, nothing changes, so ListColumn and ListColumnType
                // keep their old values.
                var list = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FirstOrDefault(x => (ListManagerType)x.ListManagerType == this.ListName);
                if (list != null)
                {
                    var column = list.ColumnDefinitions.FirstOrDefault(x => x.Name == value);
                    if (column != null)
                    {
                        ListColumn = column.GuidAsString;
                        ListColumnType = column.ColumnType;
                    }
                }
            }
        }

        public int Offset
        {
            get
            {
                return GetValue<int>(OffsetProperty);
            }
            set
            {
                SetValue(OffsetProperty, value);
            }
        }

        public ListBindingOffsetType RelativeOffset
        {
            get
            {
                return GetValue<ListBindingOffsetType>(RelativeOffsetProperty);
            }
            set
            {
                SetValue(RelativeOffsetProperty, value);
            }
        }

        public ListBinding()
        {
            // Assigning through the ListName setter also sets ListColumn to an empty string, so a
            // new binding starts with no column.
            ListName = (ListManagerType)IxtaTix.Core.ProtoConduit.ListManagerType.UnknownListManagerType;
        }

        /// <summary>
        /// Byte offset of the bound column as configured now. Returns 0 when the list or the column
        /// cannot be resolved.
        /// </summary>
        public int GetListColumnOffset()
        {
            int listOffset = 0;
            var list = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FirstOrDefault(x => (ListManagerType)x.ListManagerType == this.ListName);
            if (list != null)
            {
                var column = list.ColumnDefinitions.FirstOrDefault(x => x.GuidAsString == ListColumn);
                if (column != null)
                {
                    listOffset = column.ColumnOffset;
                }
            }
            return listOffset;
        }

        /// <summary>
        /// Same lookup as GetListColumnOffset, but returns the column's ColumnWidth. It is 0 when
        /// unresolved.
        /// </summary>
        public int GetListColumnSize()
        {
            int listColumnSize = 0;
            var list = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FirstOrDefault(x => (ListManagerType)x.ListManagerType == this.ListName);
            if (list != null)
            {
                var column = list.ColumnDefinitions.FirstOrDefault(x => x.GuidAsString == ListColumn);
                if (column != null)
                {
                    listColumnSize = column.ColumnWidth;
                }
            }
            return listColumnSize;
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            // The config tool format skips the refresh. Every other format recomputes the offset
            // from the current column layout, so edits to the list after binding are reflected.
            if (serializer.Format != SerializerFormats.ConfigToolFormat)
            {
                // we need to repopulate this variable in the blob before sending
                ListColumnOffset = this.GetListColumnOffset();
            }

        }

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);

            // We want to store the Column Name here,  in case the user edits our list later (by deleting, resetting,renumbering)
            ListColumn = ListColumnName;  //for display in xml, otherwise guid is confusing

            // After the swap above, ListColumn holds the name. If the column could not be resolved
            // it holds "(None)". The list is looked up again here only to report the dependency.
            ListDefinition widgetListContext = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.Where(value => (ListManagerType)value.ListManagerType == ListName).FirstOrDefault();

            if (widgetListContext != null )
            {
                // Added at Information level, so it only records that the export relies on this
                // list.
                validationitems.Add(new ValidationError("A Widget is dependent on the list " 
                    + widgetListContext.Name, "Export", ErrorLevel.Information, widgetListContext));
            }
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            // The setter maps the exported name back to a GUID and column type. If the target list
            // has no column with that name, ListColumn keeps the name string.
            ListColumnName = ListColumn; // translate back
        }
    }
}
