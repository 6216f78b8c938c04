/*
 * Flattens a HardwareDefinitionBase into a plain record of its identity, screen, media and
 * application data, and writes that record as indented JSON. GetHardwareDefinitionFile builds the
 * record because the constructor is private. It copies values out of the item into the nested
 * capability objects, which the property initializers have already created. WriteFile then
 * serializes the whole object graph, including the capability classes declared below, and writes
 * enums as camel-case strings.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.ObjectModel.HardwareDefinitions {
  public class HardwareDefinitionFile {

    #region Properties
    /// <summary>
    /// The version bounds start as null, and GetHardwareDefinitionFile does not set them.
    /// </summary>
    public string AvailableFromVersion { get; set; } = null;
    public string AvailableToVersion { get; set; } = null;
    public bool OnlyInAllRelease { get; set; } = false;

    /// <summary>
    /// Defaults to P5Platform; GetHardwareDefinitionFile overwrites it based on the source item's
    /// type.
    /// </summary>
    public DefinitionTypes DefinitionType { get; set; } = DefinitionTypes.P5Platform;
    public string DefinitionName { get; set; } = null;
    public string DeviceFamily { get; set; } = null;
    public string Group { get; set; } = null;
    public string InspectorName { get; set; } = null;
    public virtual string SupportedModelNumbers { get; set; } = null;

    public HardwareDefinitionFileScreenCaps ScreenCapabilities { get; set; } = new HardwareDefinitionFileScreenCaps();
    public HardwareDefinitionFileSystemCaps SystemCapabilities { get; set; } = new HardwareDefinitionFileSystemCaps();
    public HardwareDefinitionFileMediaCaps MediaCapabilities { get; set; } = new HardwareDefinitionFileMediaCaps();
    /// <summary>
    /// Get-only, so entries are added to this list and the list itself is never replaced.
    /// </summary>
    public List<ApplicationTypes> Applications { get; } = new List<ApplicationTypes>();
    #endregion

    #region Constructors
    /// <summary>
    /// Private, so outside code gets instances through GetHardwareDefinitionFile.
    /// </summary>
    private HardwareDefinitionFile() { }
    #endregion

    #region Public Methods

    /// <summary>
    /// Writes Hardware Definition to json
    /// </summary>
    /// <param name="path"></param>
    public void WriteFile(string path) {
      // Assigns the process-wide JsonConvert.DefaultSettings, so the camel-case string enum
      // converter also applies to any later JsonConvert call that relies on the defaults.
      JsonConvert.DefaultSettings = () => new JsonSerializerSettings {
        Converters = new List<JsonConverter> { 
          new StringEnumConverter {
            NamingStrategy = new CamelCaseNamingStrategy()
          }
        }
      };

      // File.WriteAllText creates the file at path or overwrites it.
      File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));

    }

    static public HardwareDefinitionFile GetHardwareDefinitionFile(HardwareDefinitionBase item) {

    // Items that are, or derive from, M2HardwareDefinitionBase become InstrumentCluster; every
    // other item becomes P5Platform.
    HardwareDefinitionFile hardwareDefinitionFile = new HardwareDefinitionFile {
        DefinitionType = (typeof(M2HardwareDefinitionBase).IsAssignableFrom(item.GetType()) ? DefinitionTypes.InstrumentCluster : DefinitionTypes.P5Platform),
        DefinitionName = item.DefinitionName,
        DeviceFamily = item.DeviceFamily.ToString(),
        Group = item.Group,
        InspectorName = item.InspectorName,
        OnlyInAllRelease = item.OnlyInAllRelease,
        SupportedModelNumbers = item.SupportedModelNumbers
      };

      // Screen values are copied field by field into the ScreenCapabilities object that already
      // exists.
      hardwareDefinitionFile.ScreenCapabilities.FlatTireHeight = item.ScreenCapabilities.FlatTireHeight;
      hardwareDefinitionFile.ScreenCapabilities.BezelSize = item.ScreenCapabilities.BezelSize;
      hardwareDefinitionFile.ScreenCapabilities.ColorDisplay = item.ScreenCapabilities.ColorDisplay;
      hardwareDefinitionFile.ScreenCapabilities.IsRoundDisplay = item.ScreenCapabilities.IsRoundDisplay;
      hardwareDefinitionFile.ScreenCapabilities.NumberOfCameraDecoders = item.ScreenCapabilities.NumberOfCameraDecoders;
      hardwareDefinitionFile.ScreenCapabilities.NumberOfCameras = item.ScreenCapabilities.NumberOfCameras;
      hardwareDefinitionFile.ScreenCapabilities.ScreenLocationOnBezel = item.ScreenCapabilities.ScreenLocationOnBezel;
      hardwareDefinitionFile.ScreenCapabilities.ScreenRadius = item.ScreenCapabilities.ScreenRadius;
      hardwareDefinitionFile.ScreenCapabilities.ScreenSize = item.ScreenCapabilities.ScreenSize;
      hardwareDefinitionFile.ScreenCapabilities.SupportsTouch = item.ScreenCapabilities.SupportsTouch;
      
      // Each touch tune is cast to M2TouchTuneType, so every source value must convert to that
      // type.
      foreach (var customTouchFirmwareType in item.ScreenCapabilities.TouchTunes) {
        hardwareDefinitionFile.ScreenCapabilities.TouchTunes.Add((M2TouchTuneType)customTouchFirmwareType);
      }

      // Gauges are stored by their name string, not as type objects.
      foreach (var type in item.ScreenCapabilities.SupportedGauges) {
        hardwareDefinitionFile.ScreenCapabilities.SupportedGauges.Add(type.Name.ToString());
      }

      // Only the zone count and Bluetooth support are copied; the output device and tuner stay
      // null, and SystemCapabilities stays empty.
      hardwareDefinitionFile.MediaCapabilities.InternalAudioZoneCount = item.MediaCapabilities.InternalAudioZoneCount;
      hardwareDefinitionFile.MediaCapabilities.SupportsBluetoothMedia = item.MediaCapabilities.SupportsBluetoothMedia;

      // Each application contributes only its ApplicationType.
      foreach (HardwareApplication application in item.Applications) {
        hardwareDefinitionFile.Applications.Add(application.ApplicationType);
      }

      return hardwareDefinitionFile;
    }

    static public HardwareDefinitionFile CreateHardwareDefinition(HardwareDefinitionFile definitionFile) {
      return null;
    }


    #endregion


  }
	/// <summary>
	/// Size and Point come from System.Drawing; int fields without an initializer default to 0.
	/// </summary>
	public class HardwareDefinitionFileScreenCaps {
		public Size ScreenSize { get; set; }
		public Size BezelSize { get; set; }
		public Point ScreenLocationOnBezel { get; set; }
		public bool ColorDisplay { get; set; } = false;
		public bool SupportsTouch { get; set; } = false;
		public int NumberOfCameras { get; set; } = 0;
		public int NumberOfCameraDecoders { get; set; }
		public bool IsRoundDisplay { get; set; } = false;
		public int FlatTireHeight { get; set; }
		public int ScreenRadius { get; set; }
		/// <summary>
		/// Get-only lists that GetHardwareDefinitionFile fills.
		/// </summary>
		public List<M2TouchTuneType> TouchTunes { get; } = new List<M2TouchTuneType>();
		public List<string> SupportedGauges { get; } = new List<string>();
	}
	public class HardwareDefinitionFileSystemCaps {
	}
	public class HardwareDefinitionFileMediaCaps {

		#region Properties
		public int InternalAudioZoneCount { get; set; } = 0;
		/// <summary>
		/// Nullable, so the value stays null when no device is set.
		/// </summary>
		public IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.AudioOutputDevice? InternalOutputDevice { get; set; } = null;
		public bool SupportsBluetoothMedia { get; set; } = false;
		public IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp.TunerAudioDevice? InternalTuner { get; set; } = null;
		#endregion
	}


}
