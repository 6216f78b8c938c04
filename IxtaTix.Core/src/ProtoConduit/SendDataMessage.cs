/*
 * Protobuf-net contract pairing a Name string (field 1) with a raw Data byte array (field 2). Each
 * field keeps its presence in a nullable backing field, with ShouldSerialize deciding whether it
 * is written and Reset clearing it.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
    [ProtoContract(Name = @"SendDataMessage")]
    public class SendDataMessage : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension? __pbn__extensionData;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        private string? __pbn__Name;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Name
        {
            get => __pbn__Name ?? "";
            set => __pbn__Name = value;
        }

        public bool ShouldSerializeName()
            => __pbn__Name != null;

        public void ResetName() => __pbn__Name = null;

        private byte[]? __pbn__Data;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public byte[] Data
        {
            // Unlike Name, which falls back to an empty string, this getter has no fallback. It
            // returns null while Data is unset or after ResetData.
            get => __pbn__Data;
            set => __pbn__Data = value;
        }

        public bool ShouldSerializeData()
            => __pbn__Data != null;

        public void ResetData() => __pbn__Data = null;
    }
}
