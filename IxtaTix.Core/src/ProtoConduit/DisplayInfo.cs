/*
 * Protobuf-net contract describing a display: the bezel size, where the screen sits on the bezel,
 * the screen size, and a repeated list of KeyInfo entries. Each of the six uint fields keeps its
 * presence in a nullable backing field and reads as 0 when absent. A field is written only when
 * ShouldSerialize reports it set, and Reset clears it back to absent. Keys has no presence
 * tracking: the list always exists, and an empty list adds nothing to the encoded message.
 */
using global::System;
using global::System.Collections.Generic;
using global::ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{

    [ProtoContract(Name = @"DisplayInfo")]
    public class DisplayInfo : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Extensible.GetExtensionObject creates this when createIfMissing is true, and it stays
        /// null while there is no extension data; protobuf-net keeps fields it does not recognise
        /// here when reading.
        /// </summary>
        private global::ProtoBuf.IExtension? __pbn__extensionData;
        
        #pragma warning disable CS3002
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        #pragma warning restore CS3002
        
        /// <summary>
        /// TwosComplement makes these plain varints, so small values take fewer bytes on the wire,
        /// and the full uint range is accepted.
        /// </summary>
        private uint? __pbn__BezelWidth;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"BezelWidth", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint BezelWidth
        {
            get => __pbn__BezelWidth ?? default(uint);
            set => __pbn__BezelWidth = value;
        }
        public bool ShouldSerializeBezelWidth()
            => __pbn__BezelWidth != null;
        public void ResetBezelWidth()
            => __pbn__BezelWidth = null;

        private uint? __pbn__BezelHeight;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"BezelHeight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint BezelHeight
        {
            get => __pbn__BezelHeight ?? default(uint);
            set => __pbn__BezelHeight = value;
        }
        public bool ShouldSerializeBezelHeight()
            => __pbn__BezelHeight != null;
        public void ResetBezelHeight()
            => __pbn__BezelHeight = null;

        /// <summary>
        /// ScreenOnBezelX and ScreenOnBezelY are independent, so setting one does not mark the
        /// other present, and a reader cannot tell an unset coordinate from 0 without calling
        /// ShouldSerialize.
        /// </summary>
        private uint? __pbn__ScreenOnBezelX;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"ScreenOnBezelX", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ScreenOnBezelX
        {
            get => __pbn__ScreenOnBezelX ?? default(uint);
            set => __pbn__ScreenOnBezelX = value;
        }
        public bool ShouldSerializeScreenOnBezelX()
            => __pbn__ScreenOnBezelX != null;
        public void ResetScreenOnBezelX()
            => __pbn__ScreenOnBezelX = null;

        private uint? __pbn__ScreenOnBezelY;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"ScreenOnBezelY", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ScreenOnBezelY
        {
            get => __pbn__ScreenOnBezelY ?? default(uint);
            set => __pbn__ScreenOnBezelY = value;
        }
        public bool ShouldSerializeScreenOnBezelY()
            => __pbn__ScreenOnBezelY != null;
        public void ResetScreenOnBezelY()
            => __pbn__ScreenOnBezelY = null;

        private uint? __pbn__ScreenWidth;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"ScreenWidth", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ScreenWidth
        {
            get => __pbn__ScreenWidth ?? default(uint);
            set => __pbn__ScreenWidth = value;
        }
        public bool ShouldSerializeScreenWidth()
            => __pbn__ScreenWidth != null;
        public void ResetScreenWidth()
            => __pbn__ScreenWidth = null;

        private uint? __pbn__ScreenHeight;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"ScreenHeight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ScreenHeight
        {
            get => __pbn__ScreenHeight ?? default(uint);
            set => __pbn__ScreenHeight = value;
        }
        public bool ShouldSerializeScreenHeight()
            => __pbn__ScreenHeight != null;
        public void ResetScreenHeight()
            => __pbn__ScreenHeight = null;

        /// <summary>
        /// This list is readonly and created up front, so Keys is never null. Callers add to this
        /// list rather than replacing it, and protobuf-net fills the same instance when it reads
        /// field 7.
        /// </summary>
        private readonly global::System.Collections.Generic.List<KeyInfo> _Keys = new global::System.Collections.Generic.List<KeyInfo>();
        [global::ProtoBuf.ProtoMember(7, Name = @"Keys", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<KeyInfo> Keys => _Keys;
    }
}
