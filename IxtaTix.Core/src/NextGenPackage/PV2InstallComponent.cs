/*
 * One table entry is written with BinaryWriter and read back with BinaryReader in the same field
 * order, little-endian, 64 bytes per entry. Read and Write must change together, or every entry
 * after the first is misread.
 */
using System;
using System.IO;
using System.Text;
using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.Core.NextGenPackage
{
    /// <summary>
    /// One entry of a package's component table, stored as 64 bytes: [int32 ComponentType]
    /// [int32 DataType][int64 DataSize][int64 DataOffset][uint32 DataCrc][36 bytes ASCII Version,
    /// zero padded]. DataCrc is the CRC-32 of the component's clear data.
    /// </summary>
    public class PV2InstallComponent : IInstallComponent
    {
        const int VersionLength = 36;

        public ComponentType ComponentType { get; set; }
        public string Version { get; set; } = string.Empty;
        public ComponentDataType DataType { get; set; }
        public long DataSize { get; set; }
        public long DataOffset { get; set; }
        public uint DataCrc { get; set; }
        public PackageType PackageType => PackageType.PV2;
        /// <summary>
        /// The numbers take 4 + 4 + 8 + 8 + 4 = 28 bytes, plus the 36-byte version, for 64.
        /// </summary>
        public int Size => 28 + VersionLength;

        internal void Write(BinaryWriter writer)
        {
            writer.Write((int)ComponentType);
            writer.Write((int)DataType);
            writer.Write(DataSize);
            writer.Write(DataOffset);
            writer.Write(DataCrc);
            var version = new byte[VersionLength];
            // Versions longer than 36 characters are cut to 36, non-ASCII characters become '?',
            // and the rest of the array stays zero.
            Encoding.ASCII.GetBytes(Version ?? string.Empty, 0, Math.Min((Version ?? string.Empty).Length, VersionLength), version, 0);
            writer.Write(version);
        }

        internal static PV2InstallComponent Read(BinaryReader reader)
        {
            // Enum casts keep unknown numbers as they are. Trailing zeros are trimmed, so a full
            // 36-character version round-trips with no terminator.
            return new PV2InstallComponent
            {
                ComponentType = (ComponentType)reader.ReadInt32(),
                DataType = (ComponentDataType)reader.ReadInt32(),
                DataSize = reader.ReadInt64(),
                DataOffset = reader.ReadInt64(),
                DataCrc = reader.ReadUInt32(),
                Version = Encoding.ASCII.GetString(reader.ReadBytes(VersionLength)).TrimEnd('\0')
            };
        }
    }
}
