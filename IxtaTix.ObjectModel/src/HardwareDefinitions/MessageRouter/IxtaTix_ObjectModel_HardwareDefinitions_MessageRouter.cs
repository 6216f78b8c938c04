/*
 * Defines the enumerations used when routing messages to a device: conduit kinds, data message
 * identifiers, debug request types, receipt status and transfer direction. The receipt and
 * direction enums are data-contract serializable.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    #region Enums

    /// <summary>
    /// Values are sequential from 0 and unrelated to the bit values of SupportedConduits, so the
    /// two cannot be converted by casting.
    /// </summary>
    public enum ConduitTypes : int
    {
        WebProtoConduit = 0x00,
        WebHttpConduit = 0x01,
        SerialConduit = 0x02,
        USBHidConduit = 0x03,
        EComConduit = 0x04,
        OpenPVConduit = 0x05,
        KvaserConduit = 0x06,
        RP1210Conduit = 0x07
    }

    /// <summary>
    /// Static and configuration blocks use 0x00 to 0x06, and operations start at 0x100 (256),
    /// keeping the two groups apart.
    /// </summary>
    public enum DataMessageEnumeration : int
    {
        StaticBlock = 0x00,
        Configuration1 = 0x01,
        Configuration2 = 0x02,
        Configuration3 = 0x03,
        Configuration4 = 0x04,
        Configuration5 = 0x05,
        Configuration6 = 0x06,
        FetchVolatileVariableValues = 0x100,
        FetchAllVariableValues = 0x101,
        UpdateVariableValues = 0x102,
        UpdateAndSaveVariableValues = 0x103,
        RebootDisplay = 0x104,
        TelematicsSystemData = 0x105,
        CurrentClock = 0x106,
        Otp = 0x107,
        NorImage = 0x108,
        Bmp_Load = 0x109
    }

    public enum DebugRequestMessageTypes
    {
        None = 0x0,
        Start = 0x1,
        End = 0x2,
        GetMessages = 0x3,
        StartDebugTools = 0x4,
        StopDebugTools = 0x5
    }



    [DataContract(Name = "MessageReceiptStatus")]
    public enum MessageReceiptStatus
    {
        [EnumMember]
        Failure,
        [EnumMember]
        Success,
        [EnumMember]
        UnknownError,
    }
    
    /// <summary>
    /// Each EnumMember Value fixes the serialized text, so renaming a member does not change the
    /// data that is written.
    /// </summary>
    [DataContract(Name = "MessageType")]
    public enum MessageType
    {
        [EnumMember(Value = "Both")]
        Both,
        [EnumMember(Value = "Upload")]
        Upload,
        [EnumMember(Value = "Download")]
        Download,
        [EnumMember(Value = "Undefined")]
        Undefined,
    }
    #endregion Enums
}
