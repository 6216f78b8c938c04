/*
 * Protobuf-net contract holding a Name and a Version, both strings whose presence is kept in
 * nullable backing fields. Each getter returns an empty string when its value is absent, and
 * ShouldSerialize decides whether the field is written.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{

    [ProtoContract(Name = @"VersionInfo")]
    public class VersionInfo : global::ProtoBuf.IExtensible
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

        /// <summary>
        /// An empty string that was set explicitly still counts as present and is written, because
        /// ShouldSerializeVersion tests for null, not for emptiness.
        /// </summary>
        private string? __pbn__Version;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Version
        {
            get => __pbn__Version ?? "";
            set => __pbn__Version = value;
        }

        public bool ShouldSerializeVersion()
            => __pbn__Version != null;

        public void ResetVersion() => __pbn__Version = null;
    }
}
