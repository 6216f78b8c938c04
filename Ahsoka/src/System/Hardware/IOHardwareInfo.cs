using Ahsoka.Utility;

namespace Ahsoka.System.Hardware;

/// <summary>
///     Provides information about the i/o mapping on the target platform 
/// </summary>
internal class IOHardwareInfo : ICanDeserializeBase
{
	/// <summary>
	///    Gets the analog inputs mapping on the target platform
	/// </summary>
	public List<int> AnalogInputs { get; set; } = new List<int>();
	
	/// <summary>
	///   Gets the analog outputs mapping on the target platform
	/// </summary>
	public List<int> AnalogOutputs { get; set; } =new List<int>();

	/// <summary>
	///    Gets the digital inputs mapping on the target platform
	/// </summary>
    public List<int> DigitalInputs { get; set; } = new List<int>();
	
	/// <summary>
	///    Gets the digital outputs mapping on the target platform
	/// </summary>
    public List<int> DigitalOutputs { get; set; } =new List<int>();
}
