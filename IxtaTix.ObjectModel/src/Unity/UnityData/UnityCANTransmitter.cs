/*
 * Models a CAN transmitter entity and the list of fields it sends, each a CANProperty with a type,
 * an index, a starting bit and a bit length. The list is kept twice: packed as 6-byte records in
 * CANPropertiesData, and as the CANProperties collection, which is marked with
 * SerializerFormats.None. When CANPropertiesData is set while no collection exists,
 * NotifyPropertyChanged unpacks it into a new collection and subscribes to ListChanged. After
 * that, every list change repacks the whole collection into CANPropertiesData. Hex string
 * properties wrap CANID and DataMask for editing and turn unparsable input into 0.
 */
using System;
using System.Linq;
using System.Text;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Unity.UnityHeaders;
using System.Globalization;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    /// <summary>
    /// One 6-byte record of UnityCANTransmitter.CANPropertiesData, exposed as four editable
    /// properties.
    /// </summary>
    public class CANProperty : EntityBase
    {
        public static readonly EntityClass CANPropertyClass = new EntityClass(typeof(CANProperty).Name, 32767);

        public Int32 TypeIndex
        {
            // Packs TypeID into the high 16 bits and Index into the low 16: TypeID 3 and Index 5
            // give 0x00030005 (196613). Masking Index with 0xFFFF keeps a negative Index from
            // sign-extending over the TypeID bits.
            get { return (TypeID << 16) | (Index & 0xFFFF); }
            // Splits the value back: the arithmetic shift yields the high half as TypeID and the
            // low half becomes Index, so a value produced by the getter round-trips.
            set { TypeID = (Int16)(value >> 16); Index = (Int16)(value & 0xFFFF); }
        }

        public static readonly EntityProperty TypeIDProperty = new EntityProperty(401, "TypeID");
        public Int16 TypeID
        {
            get { return GetValue<Int16>(TypeIDProperty); }
            set { SetValue(TypeIDProperty, value); }
        }

        public static readonly EntityProperty IndexProperty = new EntityProperty(402, "Index");
        public Int16 Index
        {
            get { return GetValue<Int16>(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        public static readonly EntityProperty BitStartProperty = new EntityProperty(403, "BitStart");
        public Byte BitStart
        {
            get { return GetValue<byte>(BitStartProperty); }
            set { SetValue(BitStartProperty, value); }
        }

        public static readonly EntityProperty BitLengthProperty = new EntityProperty(404, "BitLength");
        public Byte BitLength
        {
            get { return GetValue<byte>(BitLengthProperty); }
            set { SetValue(BitLengthProperty, value); }
        }
    }

    public class UnityCANTransmitter : UnityEntityBase
    {
        #region Property Fields
        public static readonly EntityClass UnityCANTransmitterClass = new EntityClass(typeof(UnityCANTransmitter).Name, (int)UnityType.UnityCANTranmitter) { Label = "Unity CAN Transmitter" };

        public static readonly EntityProperty DescriptionProperty = new EntityProperty(302, "Description");
        public String Description
        {
            get { return GetValue<String>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public static readonly EntityProperty CANIDProperty = new EntityProperty(303, "CANID");
        public Int32 CANID
        {
            get { return GetValue<Int32>(CANIDProperty); }
            set { SetValue(CANIDProperty, value); }
        }

        public String CANIDHex
        {
            // Upper-case hex with no prefix or leading zeros: CANID 0x1A3 reads as "1A3".
            get { return CANID.ToString("X"); }
            set
            {
                try
                {
                    // HexNumber accepts only hex digits with optional surrounding whitespace, so
                    // "1F" gives 31 while "0x1F" or a null string throws. Eight digits with the
                    // top bit set, such as "FFFFFFFF", parse to a negative value (-1).
                    CANID = Int32.Parse(value, NumberStyles.HexNumber);
                }
                catch
                {
                    // Any parse failure, including overflow past eight digits, stores 0 rather
                    // than keeping the previous CANID.
                    CANID = 0;
                }
            }
        }

        public static readonly EntityProperty DataMaskProperty = new EntityProperty(304, "DataMask");
        public Int64 DataMask
        {
            get { return GetValue<Int64>(DataMaskProperty); }
            set { SetValue(DataMaskProperty, value); }
        }

        public String DataMaskHex
        {
            get { return DataMask.ToString("X"); }
            set
            {
                try
                {
                    // Same parsing rules as CANIDHex but over 64 bits, so up to sixteen hex digits
                    // are accepted.
                    DataMask = Int64.Parse(value, NumberStyles.HexNumber);
                }
                catch
                {
                    // Bad input clears the mask to 0 instead of leaving the old mask in place.
                    DataMask = 0;
                }
            }
        }

        public static readonly EntityProperty TransmitRateProperty = new EntityProperty(305, "TransmitRate");
        public Int16 TransmitRate
        {
            get { return GetValue<Int16>(TransmitRateProperty); }
            set { SetValue(TransmitRateProperty, value); }
        }

        public static readonly EntityProperty LengthProperty = new EntityProperty(306, "Length");
        public Int16 Length
        {
            get { return GetValue<Int16>(LengthProperty); }
            set
            {
                // The value is stored first and then clamped: setting 12 stores 12, the check
                // re-enters this setter with 8, and the inner call stops because 8 is not above 8.
                // Negative values are not clamped.
                SetValue(LengthProperty, value);
                if (Length > 8) Length = 8;
                // MaskStringLength is derived from Length, so bound views are told to re-read it;
                // when the clamp runs, this notification fires twice.
                RaiseNotifyPropertyChanged("MaskStringLength");
            }
        }

        public Int16 MaskStringLength
        {
            get
            {
                // Two hex characters per byte: Length 8 gives 16.
                return (Int16)(Length * 2);
            }
            // Writes are accepted and ignored; the value always follows Length.
            set { }
        }

        public static readonly EntityProperty CANPropertiesDataProperty = new EntityProperty(307, "CANPropertiesData");
        public Byte[] CANPropertiesData
        {
            get { return GetValue<Byte[]>(CANPropertiesDataProperty); }
            set { SetValue(CANPropertiesDataProperty, value); }
        }

        /// <summary>
        /// Given SerializerFormats.None as its serialization type, while CANPropertiesData carries
        /// the same records as bytes.
        /// </summary>
        public static readonly EntityProperty CANPropertiesProperty = new EntityProperty(308, "CANProperties") { SerializationType = SerializerFormats.None };
        public EntityCollection<CANProperty> CANProperties
        {
            get { return GetValue<EntityCollection<CANProperty>>(CANPropertiesProperty); }
            set { SetValue(CANPropertiesProperty, value); }
        }

        #endregion
        #region Constructors
        static UnityCANTransmitter()
        {
            UnityEntityBase.RemoveEntityProperties(UnityCANTransmitterClass);
        }
        #endregion
        #region Methods
        public override void NotifyPropertyChanged(EntityProperty entityProperty, Object value, Object previousValue, Object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
            if (entityProperty == CANPropertiesDataProperty)
            {
                // Only the first assignment builds the collection. Later assignments of
                // CANPropertiesData, including those made by
                // UnityCANTransmitter_CollectionChanged, leave the existing collection untouched,
                // so a repack does not trigger a rebuild.
                if (CANProperties == null)
                {
                    Byte[] canPropertyBytes = (Byte[])value;
                    CANProperties = new EntityCollection<CANProperty>();
                    // Each record is 6 bytes and leftover bytes are dropped, so 14 bytes yield two
                    // records.
                    for (int idx = 0; idx < canPropertyBytes.Length / 6; idx++)
                    {
                        int pos = idx * 6;
                        CANProperty newCANProperty = new CANProperty();
                        // Layout per record: TypeID at offset 0, Index at 2, BitStart at 4,
                        // BitLength at 5. BitConverter reads in the machine's byte order, the same
                        // order GetBytes writes when repacking.
                        newCANProperty.TypeID = BitConverter.ToInt16(canPropertyBytes, pos);
                        newCANProperty.Index = BitConverter.ToInt16(canPropertyBytes, pos + 2);
                        newCANProperty.BitStart = canPropertyBytes[pos + 4];
                        newCANProperty.BitLength = canPropertyBytes[pos + 5];
                        CANProperties.Add(newCANProperty);
                    }
                    // Subscribed only after the loop, so the Adds above do not repack a half-built
                    // list. A collection assigned directly through the CANProperties setter gets
                    // no such handler.
                    CANProperties.ListChanged += new System.ComponentModel.ListChangedEventHandler(UnityCANTransmitter_CollectionChanged);
                }
            }
        }

        void UnityCANTransmitter_CollectionChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // Rebuilds the entire byte array from the current list in the same 6-byte layout the
            // parser reads; an empty list yields an empty array.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                foreach (CANProperty canProperty in CANProperties)
                {
                    ms.Write(BitConverter.GetBytes(canProperty.TypeID), 0, 2);
                    ms.Write(BitConverter.GetBytes(canProperty.Index), 0, 2);
                    ms.WriteByte(canProperty.BitStart);
                    ms.WriteByte(canProperty.BitLength);
                }
                CANPropertiesData = ms.ToArray();
            }
        }

        #endregion
    }
}
