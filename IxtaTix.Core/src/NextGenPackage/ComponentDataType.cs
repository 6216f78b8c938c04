namespace IxtaTix.Core.NextGenPackage
{
  /// <summary>
  /// How an install component's data is supplied when a package is built.
  /// </summary>
  public enum ComponentDataType
  {
    File,
    FileBytes,
    FilePath,
    Stream
  }
}
