/*
 * Models a diagram step that appends a row to a configured list, holding one column mapping per
 * column of the chosen list. Choosing a ListType rebuilds the mappings from the matching list
 * definition in the current programming configuration. SyncColumnMappings later reconciles
 * existing mappings with that definition after its columns change, matching them by column guid.
 * Validation, export and import are passed down to each mapping, so work on a mapping goes through
 * this activity's ColumnMappings collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using Xv = System.Xml.Linq;
using IxtaTix.Core.ProtoConduit;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using IxtaTix.ObjectModel.Programming.Structures;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class AddListItemActivity : DiagramActivity
    {
        #region Enums
        #endregion
        #region Entity Class
        public static readonly EntityClass AddListItemActivityClass = new EntityClass("AddListItemActivity");
        #endregion

        #region Entity Property Fields
        public static readonly EntityProperty ListTypeProperty = new EntityProperty(300, "ListType") { SerializationType = SerializerFormats.ConfigToolFormat }; //Type: ListManagerType
        public static readonly EntityProperty AutoDeleteProperty = new EntityProperty(301, "AutoDelete");
        public static readonly EntityProperty ColumnMappingsProperty = new EntityProperty(302, "ColumnMappings"); //Type: EntityCollection<AddListItemActivityColumnMapping>
        #endregion
        #region Properties
        public override string ComponentType
        {
            get { return "Add List Item"; }
        }
        public Core.ProtoConduit.ListManagerType ListType
        {
            get
            {
                return GetValue<Core.ProtoConduit.ListManagerType>(ListTypeProperty);
            }
            set
            {
                // Mappings are rebuilt only when a programming configuration is loaded and the
                // type actually changes, so assigning the same ListType again keeps any variables
                // already mapped; if no list definition matches the new type, the collection is
                // left empty.
                if(ConfigurationService.CurrentConfiguration.ProgrammingConfiguration != null && value != ListType)
                {
                    ColumnMappings.Clear();
                    var listDefinition = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FirstOrDefault(x => x.ListManagerType == value);
                    if(listDefinition != null)
                    {
                        foreach(var column in listDefinition.ColumnDefinitions)
                        {
                            ColumnMappings.Add(new AddListItemActivityColumnMapping(value, column.Name));
                        }
                    }
                }
                // The value is stored even when no configuration is loaded, in which case the
                // existing mappings stay as they were.
                SetValue(ListTypeProperty, value);
            }
        }
        public bool AutoDelete
        {
            get
            {
                return GetValue<bool>(AutoDeleteProperty);
            }
            set
            {
                SetValue(AutoDeleteProperty, value);
            }
        }
        public EntityCollection<AddListItemActivityColumnMapping> ColumnMappings
        {
            get
            {
                return GetValue<EntityCollection<AddListItemActivityColumnMapping>>(ColumnMappingsProperty);
            }
            set
            {
                SetValue(ColumnMappingsProperty, value);
            }
        }
        #endregion
        #region Constructors
        public AddListItemActivity()
            : base()
        {
            // The collection must exist before ListType is assigned, because the ListType setter
            // may call ColumnMappings.Clear on it.
            ColumnMappings = new EntityCollection<AddListItemActivityColumnMapping>();
            ListType = ListManagerType.NotInitialized; //Set default to nothing selected yet
        }
        #endregion
        #region Methods
        protected override void OnDelete()
        {
            base.OnDelete();
            // The mapping collection is emptied after the base deletion has run.
            ColumnMappings.Clear();
        }
        #endregion
        #region Validation
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
            // Each mapping whose description reads the disabled not-mapped text adds its own
            // error, so three unmapped columns give three identical errors, all pointing at this
            // activity.
            foreach (var item in ColumnMappings)
            {
                if (item.VariableDescription == "(Not Mapped - Disabled)")
                {
                    validationItems.Add(new ValidationError(String.Format("A variable is not mapped for this item in the list."), "Add List Item", ErrorLevel.Error, this));
                }
            }
        }
        #endregion
        #region Import/Export
        /// <summary>
        /// Works in three passes against the list definition for the current ListType: drop
        /// mappings whose column guid no longer exists, add a mapping for each new column, then
        /// refresh offset, type and size of the ones that remain. If no list definition matches,
        /// nothing is changed.
        /// </summary>
        public void SyncColumnMappings()
        {
            var listDef = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FirstOrDefault(x => x.ListManagerType == ListType);
            if (listDef != null)
            {
                // Stale mappings are gathered first and removed afterwards so the collection is
                // not modified while it is being enumerated.
                var removeMe = new List<AddListItemActivityColumnMapping>();
                foreach (var column in ColumnMappings)
                {
                    if (!listDef.ColumnDefinitions.Any(x => x.GuidAsString == column.ListBinding.ListColumn))
                    {
                        removeMe.Add(column);
                    }
                }
                foreach(var item in removeMe)
                {
                    ColumnMappings.Remove(item);
                }
                foreach (var column in listDef.ColumnDefinitions)
                {
                    var mappedColumn = (from items in ColumnMappings
                                        where items.ListBinding.ListColumn == column.GuidAsString
                                        select items).FirstOrDefault();
                    // A column with no mapping gets a fresh one built from the column name, which
                    // resolves its own offset, size and type through its list binding.
                    if (mappedColumn == null)
                    {
                        ColumnMappings.Add(new AddListItemActivityColumnMapping(ListType, column.Name));
                    }
                    else
                    {
                        // Only a switch between text (CharArray) and a non-text type resets both
                        // the numeric and the string mapping, dropping ownership and the mapped
                        // name so the column has to be mapped again; a change between two non-text
                        // types keeps the mapping.
                        if (mappedColumn.ColumnType == ListColumnType.CharArray //Changing to number
                            && column.ColumnType != ListColumnType.CharArray
                            ||(mappedColumn.ColumnType != ListColumnType.CharArray
                            && column.ColumnType == ListColumnType.CharArray) ) //Changing to string
                        {
                            mappedColumn.NumericVariable.OwnsVariable = mappedColumn.StringVariable.OwnsReservedString = false;
                            mappedColumn.NumericVariable.MappedVariable = mappedColumn.StringVariable.MappedReservedString = string.Empty;
                        }
                        // Offset is re-read from the binding because earlier columns may have been
                        // added, removed or resized; the binding and the mapping each keep a copy
                        // of offset and type, and both copies are written here.
                        mappedColumn.ListBinding.ListColumnOffset = mappedColumn.ColumnOffset = mappedColumn.ListBinding.GetListColumnOffset();
                        mappedColumn.ListBinding.ListColumnType = mappedColumn.ColumnType = column.ColumnType;
                        // Size is read last, after the binding's column type has been updated.
                        mappedColumn.ColumnSize = mappedColumn.ListBinding.GetListColumnSize();
                    }
                }
            }
        }
        /// <summary>
        /// Each mapping receives the same package and validation list, so its list binding is
        /// prepared for export as well.
        /// </summary>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);
            foreach (var item in ColumnMappings)
            {
                item.PrepareForExport(package, validationitems);
            }
        }
        /// <summary>
        /// Each existing mapping imports from the same export item as the activity.
        /// </summary>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            foreach (var item in ColumnMappings)
            {
                item.ImportItem(package, exportItem, reprocessItems, nameShifts);
            }
        }
        #endregion
    }
}
