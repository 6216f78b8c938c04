using IxtaTix.Core.NextGenPackage;

using System;
using System.Collections.Generic;
using System.IO;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
  // PtswComponentType is declared in IxtaTix.ObjectModel.HardwareDefinitions.cs.

 
  /// <summary>
  /// Container class for a single package component.
  /// </summary>
  public class PtswComponent
  {
    /// <summary>
    /// The PTSWInstallComponent
    /// </summary>
    public IInstallComponent InstallComponent { get; set; }

    /// <summary>
    /// Memory stream containing the component binary data.
    /// </summary>
    public Stream ComponentData { get; set; }

  }

  /// <summary>
  /// Container class for the entire package.
  /// </summary>
	public class PtswPackage
  {
	  /// <summary>
	  /// Product Code
	  /// </summary>
	  public int PartNumber { get; set; }

	  /// <summary>
	  /// Serial number
	  /// </summary>
	  public int SerialNumber { get; set; }

	  /// <summary>
	  /// Mac Address
	  /// </summary>
	  public ulong MacAddress { get; set; }

	  /// <summary>
	  /// Manufacture date YYYYMMDD)
	  /// </summary>
	  public UInt32 ManufactureDate { get; set; }

	  /// <summary>
	  /// Host section of package. This is used by the host to communicate host and target specific information.
	  /// </summary>
    public RevisionRecord RevisionRecord { get; set; }

    /// <summary>Virtual component filename to ComponentData </summary>
    public Dictionary<PtswComponentType, PtswComponent> Components { get; set; } = new Dictionary<PtswComponentType, PtswComponent>();


  }
}
