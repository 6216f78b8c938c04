/*
 * Describes one column of a list definition: name, value type, byte width, offset and a
 * hidden-in-script flag, all saved with ConfigToolFormat. Choosing a column type also sets the
 * width that type takes, and any width change asks the parent ListDefinition to update its size.
 * Width and offset are stored as given; nothing here derives the offset from other columns.
 */
#region Using directives

using IxtaTix.ObjectModel.Framework;
using System;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace IxtaTix.ObjectModel.Programming.Structures
{
    public class ListDefinitionColumn : EntityBase, IHasName
    {
        #region Public static entity classes

        public static readonly EntityClass StructureDataColumnClass = new EntityClass("ListDefinitionColumn");

        #endregion

        #region Public static entity properties

        public static readonly EntityProperty NameProperty = new EntityProperty( 100, "Name", SerializerFormats.ConfigToolFormat );

        public static readonly EntityProperty ColumnTypeProperty = new EntityProperty(101, "ColumnType", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty ColumnWidthProperty = new EntityProperty(103, "ColumnWidth", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty ColumnOffsetProperty = new EntityProperty(104, "ColumnOffset", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty HiddenInScriptProperty = new EntityProperty(105, "HiddenInScript", SerializerFormats.ConfigToolFormat);

        #endregion

        #region Protected static entity properties

        #endregion

        #region Public static operations

        #endregion

        #region Protected static operations

        #endregion

        #region Public properties

        public bool HiddenInScript
        {
            get { return GetValue<bool>( HiddenInScriptProperty ); }
            set { SetValue( HiddenInScriptProperty, value ); }
        }

        public int ColumnOffset
        {
            get { return GetValue<int>( ColumnOffsetProperty ); }
            set { SetValue( ColumnOffsetProperty, value ); }
        }

        public int ColumnWidth
        {
            get { return GetValue<int>( ColumnWidthProperty ); }
            set { SetValue( ColumnWidthProperty, value ); }
        }

        /// <summary>
        /// The width is assigned before the type is stored, so while that width is being set,
        /// ColumnType still reads the previous type. For example, Integer16 sets 2, CharArray sets
        /// 64 and Bool sets 4, and a value outside the listed cases leaves the width unchanged.
        /// Setting the type overrides any width chosen earlier, so a custom width must be set after
        /// the type.
        /// </summary>
        public ListColumnType ColumnType
        {
            get { return GetValue<ListColumnType>( ColumnTypeProperty ); }
            set
            {
                switch (value)
                {
                
                    case ListColumnType.Integer64: ColumnWidth = 8; break;
                    case ListColumnType.Integer32: ColumnWidth = 4; break;
                    case ListColumnType.Integer16: ColumnWidth = 2; break;
                    case ListColumnType.Integer8: ColumnWidth = 1; break;
                    case ListColumnType.Double: ColumnWidth = 8; break;
                    case ListColumnType.Float: ColumnWidth = 4; break;
                    case ListColumnType.Bool: ColumnWidth = 4; break;
                    case ListColumnType.CharArray: ColumnWidth = 64; break;
                }
                SetValue( ColumnTypeProperty, value );
            }
        }

        public string Name
        {
            get { return GetValue<string>( NameProperty ); }
            set { SetValue( NameProperty, value ); }
        }
        #endregion

        #region Public constructors and finalizers

        public ListDefinitionColumn()
        {
        }

        #endregion        

        #region Public operations

        /// <summary>
        /// Only width changes trigger UpdateSize, and the parent is asked before the base
        /// notification runs. A column with no parent, or whose parent is not a ListDefinition,
        /// skips the call.
        /// </summary>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            if (entityProperty == ColumnWidthProperty)
            {
                (Parent as ListDefinition)?.UpdateSize();
            }
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
        }


        #endregion

        #region Protected operations

        protected override void OnDelete()
        {            
            base.OnDelete();
        }

        #endregion

        #region Private methods and operators

        #endregion
    }
}
