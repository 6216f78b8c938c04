/*
 * Protobuf-net contract for one KeyInfo entry, carried in DisplayInfo.Keys: a key's position on
 * the bezel and its KeyCode, as uint fields 1 to 3. Each field keeps its presence in a nullable
 * backing field and reads as 0 when absent. It is written only when ShouldSerialize reports it
 * set, and its Reset method returns it to absent.
 */
using global::System;
using global::System.Collections.Generic;
using global::ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{

    [ProtoContract(Name = @"KeyInfo")]
    public class KeyInfo : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension? __pbn__extensionData;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        private uint? __pbn__KeyOnBezelX;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"KeyOnBezelX", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint KeyOnBezelX
        {
            get => __pbn__KeyOnBezelX ?? default(uint);
            set => __pbn__KeyOnBezelX = value;
        }

        public bool ShouldSerializeKeyOnBezelX()
            => __pbn__KeyOnBezelX != null;

        public void ResetKeyOnBezelX() => __pbn__KeyOnBezelX = null;

        private uint? __pbn__KeyOnBezelY;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"KeyOnBezelY", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint KeyOnBezelY
        {
            get => __pbn__KeyOnBezelY ?? default(uint);
            set => __pbn__KeyOnBezelY = value;
        }

        public bool ShouldSerializeKeyOnBezelY()
            => __pbn__KeyOnBezelY != null;

        public void ResetKeyOnBezelY() => __pbn__KeyOnBezelY = null;

        /// <summary>
        /// A KeyCode of 0 from the getter may mean an explicit 0 or no value at all.
        /// ShouldSerializeKeyCode tells the two apart, and only the explicit 0 is sent.
        /// </summary>
        private uint? __pbn__KeyCode;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"KeyCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint KeyCode
        {
            get => __pbn__KeyCode ?? default(uint);
            set => __pbn__KeyCode = value;
        }

        public bool ShouldSerializeKeyCode()
            => __pbn__KeyCode != null;

        public void ResetKeyCode() => __pbn__KeyCode = null;
    }
}
