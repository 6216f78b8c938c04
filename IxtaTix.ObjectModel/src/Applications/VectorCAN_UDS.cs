/*
 * Declares six small entity types carrying UDS request and result data: read/write data, I/O
 * control, routine control, node, DTC and approved id. Each one registers its EntityClass under a
 * type name constant from VectorCANApplication rather than its own class name. Each class numbers
 * its properties from 100. Byte buffers and the part number carry a fixed size on their property
 * descriptors.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class UdsReadWriteData : EntityBase
    {
        /// <summary>
        /// The class name comes from VectorCANApplication.UdsReadWriteDataType, so it must match
        /// whatever that constant holds.
        /// </summary>
        public static readonly EntityClass UdsReadWriteDataClass = new EntityClass(VectorCANApplication.UdsReadWriteDataType);
        public static readonly EntityProperty IdentifierProperty = new EntityProperty(100, nameof(Identifier));
        /// <summary>
        /// The Buffer descriptor is given a fixed size of 4096.
        /// </summary>
        public static readonly EntityProperty BufferProperty = new EntityProperty(101, nameof(Buffer)) { FixedSizeProperty = 4096, };

        public int Identifier { get => GetValue<int>(IdentifierProperty); set => SetValue(IdentifierProperty, value); }
        public byte[] Buffer { get => GetValue<byte[]>(BufferProperty); set => SetValue(BufferProperty, value); }
    }

    /// <summary>
    /// UdsIoControl and UdsRoutineControl share the same layout: Identifier at 100, ControlType at
    /// 101 and a 4096-size Buffer at 102.
    /// </summary>
    public class UdsIoControl : EntityBase
    {
        public static readonly EntityClass UdsIoControlClass = new EntityClass(VectorCANApplication.UdsInputOutputControlType);
        public static readonly EntityProperty IdentifierProperty = new EntityProperty(100, nameof(Identifier));
        public static readonly EntityProperty ControlTypeProperty = new EntityProperty(101, nameof(ControlType));
        public static readonly EntityProperty BufferProperty = new EntityProperty(102, nameof(Buffer)) { FixedSizeProperty = 4096 };

        public int Identifier { get => GetValue<int>(IdentifierProperty); set => SetValue(IdentifierProperty, value); }
        public int ControlType { get => GetValue<int>(ControlTypeProperty); set => SetValue(ControlTypeProperty, value); }
        public byte[] Buffer { get => GetValue<byte[]>(BufferProperty); set => SetValue(BufferProperty, value); }
    }

    public class UdsRoutineControl : EntityBase
    {
        public static readonly EntityClass UdsRoutineControlClass = new EntityClass(VectorCANApplication.UdsRoutineControlType);
        public static readonly EntityProperty IdentifierProperty = new EntityProperty(100, nameof(Identifier));
        public static readonly EntityProperty ControlTypeProperty = new EntityProperty(101, nameof(ControlType));
        public static readonly EntityProperty BufferProperty = new EntityProperty(102, nameof(Buffer)) { FixedSizeProperty = 4096 };

        public int Identifier { get => GetValue<int>(IdentifierProperty); set => SetValue(IdentifierProperty, value); }
        public int ControlType { get => GetValue<int>(ControlTypeProperty); set => SetValue(ControlTypeProperty, value); }
        public byte[] Buffer { get => GetValue<byte[]>(BufferProperty); set => SetValue(BufferProperty, value); }
    }

    /// <summary>
    /// Pairs a node identifier with a DTC count, both stored as int entity properties.
    /// </summary>
    public class UdsNode : EntityBase
    {
        public static readonly EntityClass UdsNodeClass = new EntityClass(VectorCANApplication.UdsNodeType);
        public static readonly EntityProperty IdentifierProperty = new EntityProperty(100, nameof(Identifier));
        public static readonly EntityProperty DtcCountProperty = new EntityProperty(101, nameof(DtcCount));

        public int Identifier { get => GetValue<int>(IdentifierProperty); set => SetValue(IdentifierProperty, value); }
        public int DtcCount { get => GetValue<int>(DtcCountProperty); set => SetValue(DtcCountProperty, value); }
    }

    /// <summary>
    /// Holds a single DTC code as an int under property id 100.
    /// </summary>
    public class UdsDtc : EntityBase
    {
        public static readonly EntityClass UdsDtcClass = new EntityClass(VectorCANApplication.UdsDtcType);
        public static readonly EntityProperty CodeProperty = new EntityProperty(100, nameof(Code));

        public int Code { get => GetValue<int>(CodeProperty); set => SetValue(CodeProperty, value); }
    }

    /// <summary>
    /// Ties a device index to a part number whose descriptor has a fixed size of 12.
    /// </summary>
    public class UdsApprovedId : EntityBase
    {
        public static readonly EntityClass UdsApprovedIdClass = new EntityClass(VectorCANApplication.UdsApprovedIdType);
        public static readonly EntityProperty DeviceIndexProperty = new EntityProperty(100, nameof(DeviceIndex));
		public static readonly EntityProperty PartNumberProperty = new EntityProperty(101, nameof(PartNumber)) { FixedSizeProperty = 12 };

		public int DeviceIndex { get => GetValue<int>(DeviceIndexProperty); set => SetValue(DeviceIndexProperty, value); }
		public string PartNumber { get => GetValue<string>(PartNumberProperty); set => SetValue(PartNumberProperty, value); }
    }
}
