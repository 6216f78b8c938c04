using Ahsoka.Services.Network;
using Ahsoka.Utility;

namespace Ahsoka.System.Hardware;

/// <summary>
///    Provides network device information for the target platform 
/// </summary>
public class NetworkHardwareInfo : ICanDeserializeBase
{
    /// <summary>
    /// Adds a new adapter to the list for each adapterInfoList element the deserializer meets.
    /// </summary>
    internal override ICanDeserializeBase CreatePropertyObject(string propertyName)
    {
        if (propertyName == "adapterInfoList")
        {
            var result = new AdapterInfo();
            AdapterInfoList.Add(result);
            return result;
        }
        return null;
    }

    /// <summary>
	///	  Gets the support network adapters available on the target platform  
	/// </summary>
    public List<AdapterInfo> AdapterInfoList { get; init; } = new List<AdapterInfo>();
}
