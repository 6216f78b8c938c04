/*
 * Binds one list column to the variable that supplies its value when an Add List Item activity
 * runs. A column holds either text (CharArray) or a number, so the mapping keeps both a numeric
 * variable mapping and a reserved-string mapping, and ListBinding.ListColumnType picks which one
 * VariableDescription and OwnsVariable read and write. The list binding supplies the column's
 * name, offset, size and type. These are copied into this entity's own properties when it is built
 * and refreshed by the owning activity's SyncColumnMappings. Before serialization to a
 * non-config-tool format, the chosen variable or string is turned into the integer MappedVariable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.Core.ProtoConduit;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using IxtaTix.ObjectModel.Programming.Structures;

namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
    public class AddListItemActivityColumnMapping : EntityBase, IListBinding
    {
        #region Interface implementations
        /// <summary>
        /// Both binding kinds are reported as supported because the mapping carries a numeric and a
        /// string variable and chooses between them by column type.
        /// </summary>
        bool IListBinding.SupportsNumericBinding { get { return true; } }
        bool IListBinding.SupportsStringBinding { get { return true; } }
        #endregion

        #region Entity Class
        public static readonly EntityClass AddListItemActivityColumnMappingClass = new EntityClass("AddListItemActivityColumnMapping");
        #endregion

        #region Entity Property Fields
        /// <summary>
        /// The binding, both variable mappings and the resolved MappedVariable are marked for both
        /// the config-tool and large-device formats, while offset, type and size are declared
        /// without a format.
        /// </summary>
        public static readonly EntityProperty ListBindingProperty = new EntityProperty(100, "ListBinding") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat }; //Type: ListBinding
        public static readonly EntityProperty ColumnOffsetProperty = new EntityProperty(101, "ColumnOffset"); //Type: int
        public static readonly EntityProperty ColumnTypeProperty = new EntityProperty(102, "ColumnType"); //Type: ListColumnType
        public static readonly VariableMappingProperty NumericVariableProperty = new VariableMappingProperty(103, "NumericVariable") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat }; //Type: VariableMapping
        public static readonly ReservedStringMappingProperty StringVariableProperty = new ReservedStringMappingProperty(104, "StringVariable") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat }; //Type: VariableMapping
        public static readonly EntityProperty MappedVariableProperty = new EntityProperty(105, "MappedVariable") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat }; //Type: int
        public static readonly EntityProperty ColumnSizeProperty = new EntityProperty(106, "ColumnSize"); //Type: int
        #endregion
        #region Properties
        public ListBinding ListBinding
        {
            get
            {
                return GetValue<ListBinding>(ListBindingProperty);
            }
            set
            {
                SetValue(ListBindingProperty, value);
            }
        }

        /// <summary>
        /// Read-only and taken from the binding, so it depends on ListBinding having been set,
        /// which both constructors do.
        /// </summary>
        public string ColumnName
        {
            get
            {
                return ListBinding.ListColumnName;
            }
        }

        /// <summary>
        /// Offset, size and type are copies of the binding's values; SyncColumnMappings rewrites
        /// them together when the list definition changes.
        /// </summary>
        public int ColumnOffset
        {
            get
            {
                return GetValue<int>(ColumnOffsetProperty);
            }
            set
            {
                SetValue(ColumnOffsetProperty, value);
            }
        }

        public int ColumnSize
        {
            get
            {
                return GetValue<int>(ColumnSizeProperty);
            }
            set
            {
                SetValue(ColumnSizeProperty, value);
            }
        }

        public ListColumnType ColumnType
        {
            get
            {
                return GetValue<ListColumnType>(ColumnTypeProperty);
            }
            set
            {
                SetValue(ColumnTypeProperty, value);
            }
        }

        public VariableMappingEntityBaseSingle NumericVariable
        {
            get
            {
                VariableMappingEntityBaseSingle var = GetValue<VariableMappingEntityBaseSingle>(NumericVariableProperty);
                // Defaults are refreshed on every read from the owning activity's parent; this
                // assumes the mapping sits in an activity whose parent is an IProgrammingItem,
                // otherwise the cast result is null and reading GroupName throws.
                var.DefaultGroupName = (Parent.Parent as IProgrammingItem).GroupName;
                // For a list described as "Orders" and a column "Qty", the suggested variable name
                // becomes "Orders.Qty".
                var.DefaultVariableName = ListBinding.ListNameDescription + "." + ColumnName;
                return var;
            }
            set
            {
                SetValue(NumericVariableProperty, value);
            }
        }
        public ReservedStringMappingEntityBaseSingle StringVariable
        {
            get
            {
                ReservedStringMappingEntityBaseSingle var = GetValue<ReservedStringMappingEntityBaseSingle>(StringVariableProperty);
                // Applies the same group and list-and-column defaults as NumericVariable, so
                // whichever mapping is in use suggests the same name.
                var.DefaultGroupName = (Parent.Parent as IProgrammingItem).GroupName;
                var.DefaultReservedStringName = ListBinding.ListNameDescription + "." + ColumnName;
                return var;
            }
            set
            {
                SetValue(StringVariableProperty, value);
            }
        }
        /// <summary>
        /// Holds the integer resolved in SerializationStarted: a string ID from the strings cache
        /// for text columns, or a variable ObjectId for the others.
        /// </summary>
        public int MappedVariable
        {
            get
            {
                return GetValue<int>(MappedVariableProperty);
            }
            set
            {
                SetValue(MappedVariableProperty, value);
            }
        }
        public string VariableDescription
        {
            get
            {
                // The choice follows the binding's column type, not the ColumnType copy; the
                // constructor and SyncColumnMappings set the two equal.
                if (ListBinding.ListColumnType == ListColumnType.CharArray)
                {
                    return StringVariable.ReservedStringDescription;
                }
                else
                {
                    return NumericVariable.VariableDescription;
                }
            }
            set
            {
                // A write goes to just one of the two mappings; the other keeps whatever it held.
                if (ListBinding.ListColumnType == ListColumnType.CharArray)
                {
                    StringVariable.ReservedStringDescription = value;
                }
                else
                {
                    NumericVariable.VariableDescription = value;
                }
            }
        }
        public bool OwnsVariable
        {
            get
            {
                // Ownership is read from and written to the same mapping that VariableDescription
                // selects.
                if (ListBinding.ListColumnType == ListColumnType.CharArray)
                {
                    return StringVariable.OwnsReservedString;
                }
                else
                {
                    return NumericVariable.OwnsVariable;
                }
            }
            set
            {
                if (ListBinding.ListColumnType == ListColumnType.CharArray)
                {
                    StringVariable.OwnsReservedString = value;
                }
                else
                {
                    NumericVariable.OwnsVariable = value;
                }
            }
        }
        #endregion
        #region Constructors
        public AddListItemActivityColumnMapping()
            : base()
        {
            // Both variable mappings are created up front so their getters have an object to set
            // defaults on; only the numeric one is marked as not initially invalid.
            ListBinding = new ListBinding();
            NumericVariable = new VariableMappingEntityBaseSingle() { DefaultInitiallyInvalid = false };
            StringVariable = new ReservedStringMappingEntityBaseSingle();
        }

        public AddListItemActivityColumnMapping(ListManagerType listType, string columnName)
            :this()
        {
            // The list is set before the column name, and offset, size and type are read only
            // afterwards, because the binding resolves them from that list and column. The list
            // type is cast by value from the ProtoConduit enum to the Framework enum.
            ListBinding.ListName = (Framework.ListManagerType)listType;
            ListBinding.ListColumnName = columnName;
            ColumnOffset = ListBinding.GetListColumnOffset();
            ColumnSize = ListBinding.GetListColumnSize();
            ColumnType = ListBinding.ListColumnType;
        }
        #endregion
        #region Methods
        protected override void OnDelete()
        {
            // Both child mappings are deleted, whichever one the column type uses.
            base.OnDelete();
            (NumericVariable as IEntity).Delete();
            (StringVariable as IEntity).Delete();
        }
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            // The config-tool format keeps the guid-based mappings as they are; every other format
            // first gets MappedVariable resolved to an integer.
            if (serializer.Format != SerializerFormats.ConfigToolFormat)
            {
                //Push it into variables
                if (ColumnType == ListColumnType.CharArray)
                {
                    // For text columns, the reserved string whose guid matches the string mapping
                    // is looked up, and its text is registered in the serializer's strings cache
                    // to obtain the ID stored in MappedVariable.
                    var StringsCache = serializer.GetStringsCache();
                    ReservedString rs = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == StringVariable.MappedReservedString);
                    MappedVariable = StringsCache.GetStringID(rs.StringInstance);
                }
                else
                {
                    // For other columns, the variable named by the numeric mapping's guid is
                    // looked up and its ObjectId is stored.
                    MappedVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.FindVariable(NumericVariable.MappedVariable).ObjectId;
                }
            }
        }
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);
            // The null-conditional skips the binding if it has been cleared.
            ListBinding?.PrepareForExport(package, validationitems);
        }
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            ListBinding?.ImportItem(package, exportItem, reprocessItems, nameShifts);
        }
        #endregion
    }
}
