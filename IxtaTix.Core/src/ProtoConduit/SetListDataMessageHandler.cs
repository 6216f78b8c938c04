/*
 * Declares a protobuf manifest holding a list of package items, and a conduit handler that binds
 * the list-data request and receipt message types with fixed timeouts and stage descriptions.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
    [ProtoContract(Name = "PackageManifest")]
    public class PackageManifest : IExtensible
    {
        private IExtension extensionObject;
        /// <summary>
        /// Readonly with a getter only, so protobuf-net adds to this existing list when
        /// deserializing; callers add items instead of assigning a new list.
        /// </summary>
        private readonly List<PackageManifestItem> _FileList = new List<PackageManifestItem>();
        [ProtoMember(1, Name = @"FileList", DataFormat = DataFormat.Default)]
        public List<PackageManifestItem> FileList
        {
            get { return _FileList; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    public class SetListDataMessageHandler : ProtobufferConduitMessage<SetListDataMessage, SetListDataMessageReceipt>
    {
        public SetListDataMessageHandler() :
            base(IxtaTixProtoBufferTypes.eSetListDataMessage, IxtaTixProtoBufferTypes.eSetListDataMessageReceipt)
        {
            // Same 2500 value for connect, send and receipt waits.
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;

            SendDescription = "Requesting List Data";
            ReceiptDescription = "Waiting for List Data";
        }
    }
}
