using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.Core.NextGenPackage
{
    /// <summary>
    /// A component of a PV1 package (header structure version 1). Its table entry is written in
    /// the same 64-byte form as a PV2 entry (NextGenPackageUtility.ToEntry), so Size matches.
    /// </summary>
    public class PV1InstallComponent : IInstallComponent
    {
        public ComponentType ComponentType { get; set; }
        public string Version { get; set; } = string.Empty;
        public ComponentDataType DataType { get; set; }
        public long DataSize { get; set; }
        public long DataOffset { get; set; }
        public uint DataCrc { get; set; }
        public PackageType PackageType => PackageType.PV1;
        public int Size => new PV2InstallComponent().Size;
    }
}
