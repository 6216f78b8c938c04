using System;
using System.Collections.Generic;
using ProtoBuf;

namespace LanbeTro.Core.DataTransferObjects
{
    /// <summary>
    /// One licensed module: its id and display name.
    /// </summary>
    [ProtoContract]
    public class ModuleLicense
    {
        [ProtoMember(1)]
        public string LicenseId { get; set; }

        [ProtoMember(2)]
        public string LicenseName { get; set; }
    }

    /// <summary>
    /// The licences granted to one device of one team; this list, serialized, is what Spark signs.
    /// </summary>
    [ProtoContract]
    public class ModuleLicenseList
    {
        [ProtoMember(1)]
        public Guid TeamId { get; set; }

        [ProtoMember(2)]
        public string DeviceId { get; set; }

        [ProtoMember(3)]
        public List<ModuleLicense> Licenses { get; set; } = new List<ModuleLicense>();
    }

    /// <summary>
    /// The licence file a device holds: the serialized ModuleLicenseList and Spark's signature of it.
    /// </summary>
    [ProtoContract]
    public class ModuleLicenseInfo
    {
        [ProtoMember(1)]
        public byte[] LicenseData { get; set; }

        [ProtoMember(2)]
        public byte[] Signature { get; set; }

        [ProtoMember(3)]
        public string DeviceId { get; set; }
    }
}
