/*
 * Holds a hardware baseline's name, file path, raw file bytes and per-variable float defaults.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.ObjectModel.HardwareDefinitions {
  public class HardwareBaseline
  {
    #region Properties
    public string DefinitionName { get; set; }
    /// <summary>
    /// Computed on each read, e.g. "Base.hwb" gives "Base"; a null DefinitionName gives null.
    /// </summary>
    public string DefinitionNameWithoutExtension { get { return System.IO.Path.GetFileNameWithoutExtension(DefinitionName); } }
    public string FilePath { get; set; }
    public byte[] FileData { get; set; }

    /// <summary>
    /// Created in the constructor and never replaced, so callers add entries to it directly.
    /// </summary>
    public Dictionary<string, float> VariableDefaults { get; private set; }
    #endregion

    #region Constructors
    public HardwareBaseline()
    {
      VariableDefaults = new Dictionary<string, float>();
    }
    #endregion
  }
}
