using Ahsoka.Services.Device.Handlers;
using Ahsoka.Utility;

namespace Ahsoka.System.Hardware;

/// <summary>
/// Data describing CAN hardware within a given device. Currently only used by the 912-00022-00 OpenView 537
/// to differentiate between OEM and legacy units.
/// </summary>
internal class CANHardwareInfo : Utility.ICanDeserializeBase
{
    /// <summary>
    /// Ports available on this platform.
    /// </summary>
    [Newtonsoft.Json.JsonProperty]
    public List<CanPort> CANPorts
    {
        get;
        init;
    } = new();
}

/// <summary>
/// Data describing a single CAN port in a given device.
/// </summary> 
internal class CanPort : Utility.ICanDeserializeBase
{
    /// <summary>
    /// Port number (1 based)
    /// </summary>
    public uint Port
    {
        get;
        set;
    }
    
    public string SocketCanInterfacePath
    {
        get;
        set;
    }
        
    public string CoprocessorSerialPath
    {
        get;
        set;
    }
        
    public string CoprocessorFirmwarePath
    {
        get;
        set;
    }
}
