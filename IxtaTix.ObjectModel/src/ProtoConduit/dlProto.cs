/*
 * Defines the enums used in protobuf messages through protobuf-net, where each ProtoContract and
 * ProtoEnum attribute fixes the schema name and wire number of a type or member.
 * IxtaTixProtoBufferTypes names each message kind and its receipt, and MessageStatus reports the
 * outcome. ListUpdateType, ListManagerType and ListDataType describe list operations and contents,
 * and FileLocation selects where a file lives. The wire numbers equal the C# values, so renaming a
 * member changes only its schema name, while changing a number changes what goes on the wire.
 */
using System;
using ProtoBuf;

namespace IxtaTix.ObjectModel.ProtoConduit
{
    [ProtoContract(Name = @"IxtaTixProtoBufferTypes")]
    public enum IxtaTixProtoBufferTypes
    {

        /// <summary>
        /// Each receipt is its request plus one, from 1 and 2 for device info up to 17 and 18 for
        /// events.
        /// </summary>
        [ProtoEnum(Name = @"eNoMessage", Value = 0)]
        eNoMessage = 0,
        [ProtoEnum(Name = @"eGetDeviceInfoMessage", Value = 1)]
        eGetDeviceInfoMessage = 1,
        [ProtoEnum(Name = @"eGetDeviceInfoMessageReceipt", Value = 2)]
        eGetDeviceInfoMessageReceipt = 2,
        [ProtoEnum(Name = @"eGetListInfoMessage", Value = 3)]
        eGetListInfoMessage = 3,
        [ProtoEnum(Name = @"eGetListInfoMessageReceipt", Value = 4)]
        eGetListInfoMessageReceipt = 4,
        [ProtoEnum(Name = @"eGetVariableMessage", Value = 5)]
        eGetVariableMessage = 5,
        [ProtoEnum(Name = @"eGetVariableMessageReceipt", Value = 6)]
        eGetVariableMessageReceipt = 6,
        [ProtoEnum(Name = @"eSetVariableMessage", Value = 7)]
        eSetVariableMessage = 7,
        [ProtoEnum(Name = @"eSetVariableMessageReceipt", Value = 8)]
        eSetVariableMessageReceipt = 8,
        [ProtoEnum(Name = @"eGetListDataMessage", Value = 9)]
        eGetListDataMessage = 9,
        [ProtoEnum(Name = @"eGetListDataMessageReceipt", Value = 10)]
        eGetListDataMessageReceipt = 10,
        [ProtoEnum(Name = @"eSetListDataMessage", Value = 11)]
        eSetListDataMessage = 11,
        [ProtoEnum(Name = @"eSetListDataMessageReceipt", Value = 12)]
        eSetListDataMessageReceipt = 12,
        [ProtoEnum(Name = @"eGetStringMessage", Value = 13)]
        eGetStringMessage = 13,
        [ProtoEnum(Name = @"eGetStringMessageReceipt", Value = 14)]
        eGetStringMessageReceipt = 14,
        [ProtoEnum(Name = @"eSetStringMessage", Value = 15)]
        eSetStringMessage = 15,
        [ProtoEnum(Name = @"eSetStringMessageReceipt", Value = 16)]
        eSetStringMessageReceipt = 16,
        [ProtoEnum(Name = @"eSendEventMessage", Value = 17)]
        eSendEventMessage = 17,
        [ProtoEnum(Name = @"eSendEventMessageReceipt", Value = 18)]
        eSendEventMessageReceipt = 18,
        /// <summary>
        /// The file messages sit at 65530 to 65535, the top six values of the 16-bit unsigned
        /// range, and keep the same request-plus-one pairing.
        /// </summary>
        [ProtoEnum(Name = @"eGetFileListMessage", Value = 65530)]
        eGetFileListMessage = 65530,
        [ProtoEnum(Name = @"eGetFileListMessageReceipt", Value = 65531)]
        eGetFileListMessageReceipt = 65531,
        [ProtoEnum(Name = @"eGetFileMessage", Value = 65532)]
        eGetFileMessage = 65532,
        [ProtoEnum(Name = @"eGetFileMessageReceipt", Value = 65533)]
        eGetFileMessageReceipt = 65533,
        [ProtoEnum(Name = @"eSetFileMessage", Value = 65534)]
        eSetFileMessage = 65534,
        [ProtoEnum(Name = @"eSetFileMessageReceipt", Value = 65535)]
        eSetFileMessageReceipt = 65535,


    }

    [ProtoContract(Name = @"MessageStatus")]
    public enum MessageStatus
    {

        /// <summary>
        /// Failure is 0, so default(MessageStatus) and an unset field both read as Failure.
        /// </summary>
        [ProtoEnum(Name = @"Failure", Value = 0)]
        Failure = 0,
        [ProtoEnum(Name = @"Success", Value = 1)]
        Success = 1
    }

    [ProtoContract(Name = @"ListUpdateType")]
    public enum ListUpdateType
    {

        /// <summary>
        /// The three values name the kind of change made to a list.
        /// </summary>
        [ProtoEnum(Name = @"Insert", Value = 0)]
        Insert = 0,
        [ProtoEnum(Name = @"Update", Value = 1)]
        Update = 1,
        [ProtoEnum(Name = @"Delete", Value = 2)]
        Delete = 2
    }


    /// <summary>
    /// Carries a subset of the Framework ListManagerType with the same numbers, except for None.
    /// Here None is 0, while in the Framework enum 0 is BluetoothDevice and None is -1, so a plain
    /// cast between the two turns this None into BluetoothDevice.
    /// </summary>
    [ProtoContract(Name = @"ListManagerType")]
    public enum ListManagerType
    {

        [ProtoEnum(Name = @"None", Value = 0)]
        None = 0,
        /// <summary>
        /// MapTrackMax at 17 has no member here, so the map tracks still run 6 to 16 but no end
        /// marker crosses the wire.
        /// </summary>
        [ProtoEnum(Name = @"MapsTrackInfo", Value = 5)]
        MapsTrackInfo = 5,
        [ProtoEnum(Name = @"MapTrack0", Value = 6)]
        MapTrack0 = 6,
        [ProtoEnum(Name = @"MapTrack1", Value = 7)]
        MapTrack1 = 7,
        [ProtoEnum(Name = @"MapTrack2", Value = 8)]
        MapTrack2 = 8,
        [ProtoEnum(Name = @"MapTrack3", Value = 9)]
        MapTrack3 = 9,
        [ProtoEnum(Name = @"MapTrack4", Value = 10)]
        MapTrack4 = 10,
        [ProtoEnum(Name = @"MapTrack5", Value = 11)]
        MapTrack5 = 11,
        [ProtoEnum(Name = @"MapTrack6", Value = 12)]
        MapTrack6 = 12,
        [ProtoEnum(Name = @"MapTrack7", Value = 13)]
        MapTrack7 = 13,
        [ProtoEnum(Name = @"MapTrack8", Value = 14)]
        MapTrack8 = 14,
        [ProtoEnum(Name = @"MapTrack9", Value = 15)]
        MapTrack9 = 15,
        [ProtoEnum(Name = @"MapTrack10", Value = 16)]
        MapTrack10 = 16,
        [ProtoEnum(Name = @"WayPoints", Value = 18)]
        WayPoints = 18,
        [ProtoEnum(Name = @"BuddyList", Value = 23)]
        BuddyList = 23,
        /// <summary>
        /// CustomList0 to CustomList9 keep the numbers 1000 to 1009, as in the Framework enum.
        /// </summary>
        [ProtoEnum(Name = @"CustomList0", Value = 1000)]
        CustomList0 = 1000,
        [ProtoEnum(Name = @"CustomList1", Value = 1001)]
        CustomList1 = 1001,
        [ProtoEnum(Name = @"CustomList2", Value = 1002)]
        CustomList2 = 1002,
        [ProtoEnum(Name = @"CustomList3", Value = 1003)]
        CustomList3 = 1003,
        [ProtoEnum(Name = @"CustomList4", Value = 1004)]
        CustomList4 = 1004,
        [ProtoEnum(Name = @"CustomList5", Value = 1005)]
        CustomList5 = 1005,
        [ProtoEnum(Name = @"CustomList6", Value = 1006)]
        CustomList6 = 1006,
        [ProtoEnum(Name = @"CustomList7", Value = 1007)]
        CustomList7 = 1007,
        [ProtoEnum(Name = @"CustomList8", Value = 1008)]
        CustomList8 = 1008,
        [ProtoEnum(Name = @"CustomList9", Value = 1009)]
        CustomList9 = 1009
    }
    [ProtoContract(Name = @"ListDataType")]
    public enum ListDataType
    {

        /// <summary>
        /// The numbers 0 to 6 match UnityDataTypeEnum member for member, though that enum is
        /// Int16-based and this one is int-based.
        /// </summary>
        [ProtoEnum(Name = @"Integer32", Value = 0)]
        Integer32 = 0,
        [ProtoEnum(Name = @"Float", Value = 1)]
        Float = 1,
        [ProtoEnum(Name = @"Double", Value = 2)]
        Double = 2,
        [ProtoEnum(Name = @"Bool", Value = 3)]
        Bool = 3,
        [ProtoEnum(Name = @"Integer16", Value = 4)]
        Integer16 = 4,
        [ProtoEnum(Name = @"Integer8", Value = 5)]
        Integer8 = 5,
        [ProtoEnum(Name = @"CharArray", Value = 6)]
        CharArray = 6
    }

    [ProtoContract(Name = @"FileLocation")]
    public enum FileLocation
    {

        /// <summary>
        /// Numbering starts at 1, so default(FileLocation) is 0, which has no named member;
        /// eFirmwareLoad stands apart at 255.
        /// </summary>
        [ProtoEnum(Name = @"eUsbStick", Value = 1)]
        eUsbStick = 1,
        [ProtoEnum(Name = @"eSDCard", Value = 2)]
        eSDCard = 2,
        [ProtoEnum(Name = @"eScriptFolder", Value = 3)]
        eScriptFolder = 3,
        [ProtoEnum(Name = @"eFirmwareLoad", Value = 255)]
        eFirmwareLoad = 255
    }
}
