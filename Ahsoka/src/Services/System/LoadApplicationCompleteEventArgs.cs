/*
 * Event data the system service raises once an uploaded application finishes. It carries the
 * combined watch-folder path and whether automatic install was requested, and also serializes as a
 * protobuf contract.
 */
using ProtoBuf;
using System;
using System.ComponentModel;

namespace Ahsoka.Services.System
{
    [ProtoContract]
    public class LoadApplicationCompleteEventArgs : EventArgs, IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(2, Name = "file_name")]
        [DefaultValue("")]
        public string FileName { get; set; } = "";

        [ProtoMember(1, Name = "autoload")]
        public bool Autoload { get; set; }
    }
}
