/*
 * Defines the Int16 UnityType codes and the byte UnityStatus results. Types 0 to 9 come in
 * request/response pairs, each response one above its request. The other types start at 255 and
 * leave gaps, such as 257 to 259. UnityStatus puts UpdateNotSupported at 255, the top byte value.
 */
using System;

namespace IxtaTix.ObjectModel.Unity.UnityHeaders
{
    public enum UnityType : Int16
    {
        UnityDiscoveryRequest = 0,
        UnityDiscoveryResponse = 1,
        UnityObjectRequest = 2,
        UnityObjectResponse = 3,
        UnityObjectUpdateRequest = 4,
        UnityObjectUpdateResponse = 5,
        UnityNetworkUpdateRequest = 6,
        UnityNetworkUpdateResponse = 7,
        UnitySegmentRequest = 8,
        UnitySegmentResponse = 9,

        UnityLoad = 255,
        UnityDeviceInfo = 256,
        UnityExpression = 260,
        UnityValue = 261,
        UnityCANTranmitter = 262,
        UnityModbusTranmitter = 263,
        UnityModbusDigitalTranmitter = 264,
        UnityAnalogInput = 1250,
        UnityDigitalInput = 1251,
    }

    public enum UnityStatus : byte
    {
        UpdateComplete = 0,
        UpdateFailed = 1,
        SegmentProcessed = 2,
        UpdateNotSupported = 255
    }
}
