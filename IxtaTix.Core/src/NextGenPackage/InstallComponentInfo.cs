using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.Core.NextGenPackage
{
  /// <summary>
  /// One component a package build includes and how its data is supplied; Required marks the
  /// components a production build cannot leave out.
  /// </summary>
  public class InstallComponentInfo
  {
    public ComponentType ComponentType { get; set; }
    public ComponentDataType DataType { get; set; }
    public bool Required { get; set; }
  }
}
