/*
 * Protobuf-net contract for the DataBlockInfo message that ProtoApi reads during block transfers.
 * Its Token is matched against the request's token, NumberOfBlocks limits how many DataBlock
 * ordinals a download accepts, and DataBlockSize caps each uploaded block. Each of the three uint
 * fields keeps its presence in a nullable backing field and reads as 0 when absent.
 * ShouldSerialize lets protobuf-net skip unset fields, and Reset returns a field to unset.
 */
using global::System;
using global::System.Collections.Generic;
using global::ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{

    [ProtoContract(Name = @"DataBlockInfo")]
    public class DataBlockInfo : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension? __pbn__extensionData;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Null means the field is absent on the wire. An explicit 0 is still written, because
        /// ShouldSerializeToken checks presence rather than the value.
        /// </summary>
        private uint? __pbn__Token;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Token", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Token
        {
            get => __pbn__Token ?? default(uint);
            set => __pbn__Token = value;
        }

        public bool ShouldSerializeToken()
            => __pbn__Token != null;

        public void ResetToken() => __pbn__Token = null;

        private uint? __pbn__DataBlockSize;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"DataBlockSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint DataBlockSize
        {
            get => __pbn__DataBlockSize ?? default(uint);
            set => __pbn__DataBlockSize = value;
        }

        public bool ShouldSerializeDataBlockSize()
            => __pbn__DataBlockSize != null;

        public void ResetDataBlockSize() => __pbn__DataBlockSize = null;

        private uint? __pbn__NumberOfBlocks;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"NumberOfBlocks", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint NumberOfBlocks
        {
            get => __pbn__NumberOfBlocks ?? default(uint);
            set => __pbn__NumberOfBlocks = value;
        }

        public bool ShouldSerializeNumberOfBlocks()
            => __pbn__NumberOfBlocks != null;

        public void ResetNumberOfBlocks() => __pbn__NumberOfBlocks = null;
    }
}
