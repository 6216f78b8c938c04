/*
 * Runs each request handler through a ProtoApi against a FakeDisplay that answers the n-th frame
 * with the n-th scripted receipt. It checks the type and protobuf bytes that reach the device, and
 * the receipt the handler decodes. A second test shows that a reply of the wrong type leaves the
 * handler's receipt null without failing the call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxtaTix.Core.ProfilerProto;
using IxtaTix.Core.ProtoConduit;
using ProtoBuf;

namespace IxtaTix.Core.Tests;

public class ProtoConduitTests
{
    /// <summary>
    /// Serializes by runtime type, so messages held as object can be compared by their protobuf
    /// bytes.
    /// </summary>
    static byte[] Bytes(object message)
    {
        var stream = new MemoryStream();
        Serializer.NonGeneric.Serialize(stream, message);
        return stream.ToArray();
    }

    [Fact]
    public void EachRequestReachesTheDeviceAndItsReceiptComesBack()
    {
        var getDeviceInfo = new GetDeviceInfoMessageHandler { SendMessage = { IncludeAllDebugInfo = true } };
        var deviceInfo = new GetDeviceInfoMessageReceipt { Status = MessageStatus.Success, DeviceName = "Stand-in", BootCount = 7, ScreenInfoData = new byte[] { 1, 2 } };
        deviceInfo.VariableMaps.Add(new VariableInfo { Key = 3, Name = "Speed", GroupIndex = -1, CanSave = true });
        deviceInfo.EventMaps.Add(new EventInfo { Key = 9, Name = "Horn" });
        deviceInfo.ListManagerTypes.AddRange(new[] { ListManagerType.CustomList000, ListManagerType.NoList });

        var listInfo = new GetListInfoMessageReceipt { Status = MessageStatus.Success, ListType = ListManagerType.WayPoints, MaxRows = 10, RowSize = 20 };
        listInfo.ColumnData.Add(new ColumnInfo { ColumnName = "Name", ColumnWidth = 16, DataType = ListDataType.CharArray });

        var getVariable = new GetVariableMessageHandler();
        getVariable.SendMessage.Keys.Add(3);
        var variables = new GetVariableMessageReceipt { Status = MessageStatus.Success };
        variables.Keys.Add(3);
        variables.Values.Add(2.5);

        // Order matters: the fake pairs frame n with cases[n], and the checks below index received
        // by it, 0 for device info and 5 for SetListData. EventKey (100 << 16) + 50 is 6553650,
        // with 100 in the upper 16 bits and 50 in the lower. SetString's Failure receipt must
        // still come back without SendProtoMessage throwing.
        var cases = new List<(IProtobufferMessageHandler Handler, object Receipt)>
        {
            (getDeviceInfo, deviceInfo),
            (new GetListInfoMessageHandler { SendMessage = { ListType = ListManagerType.WayPoints } }, listInfo),
            (getVariable, variables),
            (new SetVariableMessageHandler(), new SetVariableMessageReceipt { Status = MessageStatus.Success }),
            (new GetListDataMessageHandler { SendMessage = { ListType = ListManagerType.WayPoints, Count = 10, Compressed = true } },
                new GetListDataMessageReceipt { Status = MessageStatus.Success, RowCount = 1, ListVersion = 4, ListData = new byte[20] }),
            (new SetListDataMessageHandler { SendMessage = { StartRow = -1, UpdateType = ListUpdateType.Delete, ListVersion = 4 } },
                new SetListDataMessageReceipt { Status = MessageStatus.Success }),
            (new GetStringMessageHandler(), new GetStringMessageReceipt { Status = MessageStatus.Success }),
            (new SetStringMessageHandler(), new SetStringMessageReceipt { Status = MessageStatus.Failure, FailureReason = "read only" }),
            (new SendEventMessageHandler { SendMessage = { MessageType = EventMessageTypes.TouchDown, EventKey = (100 << 16) + 50 } },
                new SendEventMessageReceipt { Status = MessageStatus.Success }),
            (new GetFileListMessageHandler { SendMessage = { Location = FileLocation.eScriptFolder } }, new GetFileListMessageReceipt { Status = MessageStatus.Success }),
        };

        var received = new List<(ushort Type, byte[] Body)>();
        int next = 0;
        using var display = new FakeDisplay((type, body, stream) =>
        {
            received.Add((type, body));
            var (handler, receipt) = cases[next++];
            // The receipt is written under the handler's own ReceiptMessageType, the type the call
            // waits for.
            FakeDisplay.Write(stream, handler.ReceiptMessageType, receipt);
        });
        var api = display.Api();

        foreach (var (handler, receipt) in cases)
        {
            api.SendProtoMessage(handler);

            // By the time SendProtoMessage has returned with the receipt, the fake has recorded
            // the request, so Last() is this call's frame.
            var (type, body) = received.Last();
            Assert.Equal((ushort)handler.SendMessageType, type);
            Assert.Equal(Bytes(handler.SendMessageObject), body);
            // Comparing serialized bytes checks every field of the decoded receipt without needing
            // equality per type.
            Assert.Equal(Bytes(receipt), Bytes(handler.ReceiptMessageObject));
        }

        Assert.True(FakeDisplay.Read<GetDeviceInfoMessage>(received[0].Body).IncludeAllDebugInfo);
        // A negative StartRow, -1, survives the encoding.
        Assert.Equal(-1, FakeDisplay.Read<SetListDataMessage>(received[5].Body).StartRow);
        Assert.Equal("Stand-in", getDeviceInfo.ReceiptMessage.DeviceName);
        Assert.Equal(new[] { ListManagerType.CustomList000, ListManagerType.NoList }, getDeviceInfo.ReceiptMessage.ListManagerTypes);
        // ReceiptMessageObject casts to the concrete receipt type with its nested column data
        // intact.
        Assert.Equal(ListDataType.CharArray, ((GetListInfoMessageReceipt)cases[1].Handler.ReceiptMessageObject).ColumnData[0].DataType);
        Assert.Equal(2.5, getVariable.ReceiptMessage.Values.Single());
    }

    [Fact]
    public void ReceiptOfAnotherTypeLeavesTheReceiptEmpty()
    {
        using var display = new FakeDisplay((type, body, stream) =>
            FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eGetStringMessageReceipt, new GetStringMessageReceipt { Status = MessageStatus.Success }));
        var handler = new GetVariableMessageHandler();

        display.Api().SendProtoMessage(handler);

        // A receipt whose type differs from the handler's ReceiptMessageType is not decoded into
        // it, and no exception is raised.
        Assert.Null(handler.ReceiptMessage);
    }
}
