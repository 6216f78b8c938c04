/*
 * Defines protobuf-net message classes for a start-up logo set and a named-number table. A
 * LogoConfiguration holds a list of Logo entries, and each Logo carries an index, an image format,
 * playback flags and a list of LogoImage frames giving placement and a data offset and size.
 * DynamicData is a separate list of name/value pairs. Scalars use nullable backing fields with
 * ShouldSerialize/Reset pairs, so only fields that were set or read are written back.
 */
using System.Collections.Generic;
using global::System;
using global::ProtoBuf;

namespace IxtaTix.Core.StartupProto
{
    [global::ProtoBuf.ProtoContract()]
    
    public partial class LogoConfiguration : global::ProtoBuf.IExtensible
    {
#region Inherited Members
/// <summary>
/// Holds any unknown fields met while reading, so a read-then-write round trip keeps them.
/// </summary>
private global::ProtoBuf.IExtension __pbn__extensionData;
global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
#endregion
#region Nested Types
[global::ProtoBuf.ProtoContract()]
    public partial class Logo : global::ProtoBuf.IExtensible
    {
#region Inherited Members
private global::ProtoBuf.IExtension __pbn__extensionData;
global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
#endregion
#region Nested Types
/// <summary>
/// Enum values go on the wire as their integer numbers. Jpeg is 0, so an unset ImageType reads as
/// Jpeg.
/// </summary>
[global::ProtoBuf.ProtoContract()]
        public enum ImageTypeEnum
        {
            
            Jpeg = 0,
            Png = 1,
        }
    
[global::ProtoBuf.ProtoContract()]
        public partial class LogoImage : global::ProtoBuf.IExtensible
        {
#region Inherited Members
private global::ProtoBuf.IExtension __pbn__extensionData;
global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
#endregion
            /// <summary>
            /// Declared before its backing field, which sits below; member order has no effect on
            /// the wire. Example: an unset offset reads 0 and ShouldSerializeImageDataOffset
            /// returns false, so nothing is written, while setting it to 0 writes tag 1 with value
            /// 0.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1)]
            public uint ImageDataOffset
            {
                get => __pbn__ImageDataOffset ?? default(uint);
                set => __pbn__ImageDataOffset = value;
            }
            public bool ShouldSerializeImageDataOffset() => __pbn__ImageDataOffset != null;
            public void ResetImageDataOffset() => __pbn__ImageDataOffset = null;

            private uint? __pbn__ImageDataOffset;

            /// <summary>
            /// Unsigned size paired with ImageDataOffset. Nothing here checks that the two agree or
            /// fit within any buffer.
            /// </summary>
            [global::ProtoBuf.ProtoMember(2)]
            public uint ImageDataSize
            {
                get => __pbn__ImageDataSize ?? default(uint);
                set => __pbn__ImageDataSize = value;
            }
            public bool ShouldSerializeImageDataSize() => __pbn__ImageDataSize != null;
            public void ResetImageDataSize() => __pbn__ImageDataSize = null;

            private uint? __pbn__ImageDataSize;

            /// <summary>
            /// Unsigned value that reads as 0 when unset. Its unit is not defined in this class.
            /// </summary>
            [global::ProtoBuf.ProtoMember(3)]
            public uint Duration
            {
                get => __pbn__Duration ?? default(uint);
                set => __pbn__Duration = value;
            }
            public bool ShouldSerializeDuration() => __pbn__Duration != null;
            public void ResetDuration() => __pbn__Duration = null;

            private uint? __pbn__Duration;

            /// <summary>
            /// Signed, so frames can take negative positions. With protobuf's default int32
            /// encoding, a negative value such as -1 takes ten bytes on the wire.
            /// </summary>
            [global::ProtoBuf.ProtoMember(4)]
            public int XPosition
            {
                get => __pbn__XPosition ?? default(int);
                set => __pbn__XPosition = value;
            }
            public bool ShouldSerializeXPosition() => __pbn__XPosition != null;
            public void ResetXPosition() => __pbn__XPosition = null;

            private int? __pbn__XPosition;

            [global::ProtoBuf.ProtoMember(5)]
            public int YPosition
            {
                get => __pbn__YPosition ?? default(int);
                set => __pbn__YPosition = value;
            }
            public bool ShouldSerializeYPosition() => __pbn__YPosition != null;
            public void ResetYPosition() => __pbn__YPosition = null;

            private int? __pbn__YPosition;
        }
    
#endregion
/// <summary>
/// Unsigned index that reads as 0 when unset. Nothing here enforces that indexes are unique across
/// the Logos list.
/// </summary>
[global::ProtoBuf.ProtoMember(1)]
        public uint Index
        {
            get => __pbn__Index ?? default(uint);
            set => __pbn__Index = value;
        }
        public bool ShouldSerializeIndex() => __pbn__Index != null;
        public void ResetIndex() => __pbn__Index = null;

        private uint? __pbn__Index;

        /// <summary>
        /// Falls back to Jpeg, the enum's zero value, matching the DefaultValue attribute.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue(default(ImageTypeEnum))]
        public ImageTypeEnum ImageType
        {
            get => __pbn__ImageType ?? default(ImageTypeEnum);
            set => __pbn__ImageType = value;
        }
        public bool ShouldSerializeImageType() => __pbn__ImageType != null;
        public void ResetImageType() => __pbn__ImageType = null;

        private ImageTypeEnum? __pbn__ImageType;

        /// <summary>
        /// Tag 4. Images uses tag 3 but is declared further down, because tags, not member order,
        /// define the wire layout.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4)]
        public bool Repeated
        {
            get => __pbn__Repeated ?? default(bool);
            set => __pbn__Repeated = value;
        }
        public bool ShouldSerializeRepeated() => __pbn__Repeated != null;
        public void ResetRepeated() => __pbn__Repeated = null;

        private bool? __pbn__Repeated;

        /// <summary>
        /// Unsigned value that reads as 0 when unset. Its unit is not stated here.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5)]
        public uint StartDelay
        {
            get => __pbn__StartDelay ?? default(uint);
            set => __pbn__StartDelay = value;
        }
        public bool ShouldSerializeStartDelay() => __pbn__StartDelay != null;
        public void ResetStartDelay() => __pbn__StartDelay = null;

        private uint? __pbn__StartDelay;

        /// <summary>
        /// A readonly frame list, appended to on read. Deserializing into a Logo that already has
        /// images adds the new frames after the existing ones.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LogoConfiguration.Logo.LogoImage> _images = new global::System.Collections.Generic.List<LogoConfiguration.Logo.LogoImage>();
        [global::ProtoBuf.ProtoMember(3)]
        public global::System.Collections.Generic.List<LogoConfiguration.Logo.LogoImage> Images
        {
            get => _images;
        }
    
}

#endregion

        /// <summary>
        /// The top-level repeated field. An empty list writes no bytes, and a message with no logos
        /// reads back as an empty list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LogoConfiguration.Logo> _logos = new global::System.Collections.Generic.List<LogoConfiguration.Logo>();
        [global::ProtoBuf.ProtoMember(1)]
        public global::System.Collections.Generic.List<LogoConfiguration.Logo> Logos
        {
            get => _logos;
        }
    
}
[global::ProtoBuf.ProtoContract()]

public partial class DynamicData :  global::ProtoBuf.IExtensible
{
    #region Inherited Members
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    #endregion
    #region Nested Types
    [global::ProtoBuf.ProtoContract()]
    public partial class VariableItem :  global::ProtoBuf.IExtensible
    {
        #region Inherited Members
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        #endregion

        /// <summary>
        /// Getter returns "" when unset. Nothing stops two items from sharing a name, because the
        /// container is a plain list.
        /// </summary>
        private string __pbn__Name;
        [global::ProtoBuf.ProtoMember(1)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Name
        {
            get => __pbn__Name ?? "";
            set => __pbn__Name = value;
        }
        public bool ShouldSerializeName() => __pbn__Name != null;
        public void ResetName() => __pbn__Name = null;

        /// <summary>
        /// Double with presence tracking, so an explicit 0.0 is written and an unset value is not.
        /// </summary>
        private double? __pbn__Value;
        [global::ProtoBuf.ProtoMember(2)]
        public double Value
        {
            get => __pbn__Value ?? default(double);
            set => __pbn__Value = value;
        }
        public bool ShouldSerializeValue() => __pbn__Value != null;
        public void ResetValue() => __pbn__Value = null;
    }
    #endregion
    /// <summary>
    /// A readonly list kept in wire order. Lookups by Name must scan it, and duplicate names are
    /// all kept.
    /// </summary>
    private readonly global::System.Collections.Generic.List<DynamicData.VariableItem> _variables = new global::System.Collections.Generic.List<DynamicData.VariableItem>();
    [global::ProtoBuf.ProtoMember(1)]
    public global::System.Collections.Generic.List<DynamicData.VariableItem> Variables
    {
        get => _variables;
    }

}
}
