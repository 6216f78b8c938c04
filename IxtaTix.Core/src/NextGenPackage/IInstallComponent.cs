/*
 * Describes one install-package component: its type and version, plus its data's kind, size,
 * offset and CRC.
 */
using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.Core.NextGenPackage;

public interface IInstallComponent
{
  ComponentType ComponentType { get; set; }
  string Version { get; set; }
  ComponentDataType DataType { get; set; }
  long DataSize { get; set; }
  long DataOffset { get; set; }
  uint DataCrc { get; set; }
  PackageType PackageType { get; }
  int Size { get; }
}
