using ProtoBuf;
using System.ComponentModel;

namespace Ahsoka.Services.System
{
    /// <summary>
    /// Starts an application upload to the target's watch folder; Autoload asks the target to
    /// install the package once it has arrived.
    /// </summary>
    [ProtoContract]
    public class LoadApplication : Ahsoka.Utility.IFileTransmit, IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "file_name")]
        [DefaultValue("")]
        public string FileName { get; set; } = "";

        [ProtoMember(2, Name = "file_size")]
        public int FileSize { get; set; }

        [ProtoMember(3, Name = "timeout_in_ms")]
        public int TimeoutInMs { get; set; }

        [ProtoMember(4, Name = "autoload")]
        public bool Autoload { get; set; }
    }
}
