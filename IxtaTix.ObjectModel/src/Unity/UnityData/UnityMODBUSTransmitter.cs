/*
 * Describes a Modbus transmitter entity: a description, a starting address, a packed
 * type-and-index reference, and the Modbus table type and data type. QuantityVisibleBoolean is
 * derived from the table type, so the TableTypeEnum setter raises a change notification for it.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Unity.UnityHeaders;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    [CLSCompliant(false)]
    public class UnityMODBUSTransmitter : UnityEntityBase
    {
        /// <summary>
        /// Static field initializers run first, so UnityMODBUSTransmitterClass is set even though
        /// it is declared after this constructor.
        /// </summary>
        static UnityMODBUSTransmitter()
        {
            UnityEntityBase.RemoveEntityProperties(UnityMODBUSTransmitterClass);
        }
        #region Property Fields
        public static readonly EntityClass UnityMODBUSTransmitterClass = new EntityClass(typeof(UnityMODBUSTransmitter).Name, (int)UnityType.UnityModbusTranmitter) { Label = "Unity Modbus Transmitter" };

        public static readonly EntityProperty DescriptionProperty = new EntityProperty(302, "Description");
        public String Description
        {
            get { return GetValue<String>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }


        public static readonly EntityProperty StartingAddressProperty = new EntityProperty(303, "StartingAddress");
        public Int16 StartingAddress
        {
            get { return GetValue<Int16>(StartingAddressProperty); }
            set { SetValue(StartingAddressProperty, value); }
        }

        public static readonly EntityProperty TypeIDProperty = new EntityProperty(304, "TypeID");
        public static readonly EntityProperty IndexProperty = new EntityProperty(305, "Index");

        public Int32 TypeIndex
        {
            // Same packing as CANProperty.TypeIndex: TypeID goes in the high 16 bits and Index,
            // masked, in the low 16. TypeID 1 and Index -1 give 0x0001FFFF.
            get { return (TypeID << 16) | (Index & 0xFFFF); }
            // In the default unchecked context the low half 0xFFFF casts back to Int16 as -1, so
            // the example above round-trips.
            set { TypeID = (Int16)(value >> 16); Index = (Int16)(value & 0xFFFF); }
        }

        public short TypeID
        {
            get { return GetValue<Int16>(TypeIDProperty); }
            set { SetValue(TypeIDProperty, value); }
        }
        public short Index
        {
            get { return GetValue<Int16>(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }


        public static readonly EntityProperty TableTypeEnumProperty = new EntityProperty(306, "TableTypeEnum");
        public ModbusTableTypeEnum TableTypeEnum
        {
            get { return GetValue<ModbusTableTypeEnum>(TableTypeEnumProperty); }
            set
            {
                SetValue(TableTypeEnumProperty, value);
                // QuantityVisibleBoolean has no stored value, so views bound to it are told to
                // re-read after each table type change.
                RaiseNotifyPropertyChanged("QuantityVisibleBoolean");
            }
        }

        /// <summary>
        /// The registered name is "TableDataType", which matches the CLR property rather than the
        /// field name.
        /// </summary>
        public static readonly EntityProperty TableDataEnumProperty = new EntityProperty(307, "TableDataType");
        public ModbusTableDataTypeEnum TableDataType
        {
            get { return GetValue<ModbusTableDataTypeEnum>(TableDataEnumProperty); }
            set { SetValue(TableDataEnumProperty, value); }
        }

        /// <summary>
        /// False for Coils and for Discrete Inputs (0, also the unset value); true for every other
        /// table type.
        /// </summary>
        public bool QuantityVisibleBoolean
        {
            get
            {
                return (TableTypeEnum != ModbusTableTypeEnum.Coils &&
                TableTypeEnum != ModbusTableTypeEnum.DescretesInput);
            }
        }
        #endregion

    }
}
