/*
 * Drives the file transfer handlers against scripted FakeDisplay replies. It covers block-mode
 * downloads and uploads, where the device sets block size and count in DataBlockInfo, and an abort
 * and a refusal sent by the device mid-transfer. It also covers stream mode, where raw file bytes
 * follow the message frame directly. Each test moves Content and checks the receipt status and the
 * bytes that arrive.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using IxtaTix.Core.ProfilerProto;
using IxtaTix.Core.ProtoConduit;
using ProtoBuf;

namespace IxtaTix.Core.Tests;

public class FileTransferTests
{
    /// <summary>
    /// Ten bytes, 1 to 10: at block size 4 they split as 4, 4 and 2, so the last block is short.
    /// </summary>
    static readonly byte[] Content = Enumerable.Range(1, 10).Select(x => (byte)x).ToArray();

    /// <summary>Serves Content in blocks; with abort set it cancels after the block info.</summary>
    static FakeDisplay BlockServer(bool abort = false) => new FakeDisplay((type, body, stream) =>
    {
        var request = FakeDisplay.Read<GetFileMessage>(body);
        // The block count is the ceiling of 10 / size: size 1 gives 10 blocks, and size 4 gives
        // (10 + 3) / 4 = 3.
        uint size = request.RequestedDataBlockSize, blocks = (uint)((Content.Length + size - 1) / size);
        FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eDataBlockInfo, new DataBlockInfo { Token = request.Token, DataBlockSize = size, NumberOfBlocks = blocks });
        if (abort)
        {
            FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eAbortTransfer, new AbortTransfer { Token = request.Token });
            return;
        }
        for (uint i = 0; i < blocks; i++)
        {
            // Block i starts at offset i*size, and the last block takes only what is left.
            FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eDataBlock, new DataBlock { Token = request.Token, Ordinal = i, Data = Content.Skip((int)(i * size)).Take((int)size).ToArray() });
        }
        // The receipt follows the last block and carries the full size, 10.
        FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eGetFileMessageReceipt, new GetFileMessageReceipt { Status = MessageStatus.Success, FileSize = Content.Length, Token = request.Token });
    });

    [Fact]
    public void BlockModeDownloadReassemblesTheFile()
    {
        using var display = BlockServer();
        var handler = new GetFileMessageHandler { SendMessage = { Name = "update.pv1", Location = FileLocation.ExtendedTemporary, RequestedDataBlockSize = 1, Token = 42 } };

        // The 4-byte buffer is smaller than the 6-byte frame header, and RequestedDataBlockSize 1
        // turns the file into ten one-byte blocks.
        display.Api(bufferSize: 4).SendProtoMessage(handler);

        Assert.Equal(MessageStatus.Success, handler.ReceiptMessage.Status);
        // FileData is expected to be a MemoryStream holding the reassembled bytes.
        Assert.Equal(Content, ((MemoryStream)handler.FileData).ToArray());
    }

    [Fact]
    public void AbortFromTheDeviceCancelsTheDownload()
    {
        using var display = BlockServer(abort: true);
        var handler = new GetFileMessageHandler { SendMessage = { Name = "update.pv1", RequestedDataBlockSize = 1, Token = 42 } };

        // The device's AbortTransfer, sent right after the block info, surfaces as an
        // ApplicationException from SendProtoMessage.
        Assert.Throws<ApplicationException>(() => display.Api(bufferSize: 4).SendProtoMessage(handler));
    }

    [Fact]
    public void BlockModeUploadSendsEveryBlock()
    {
        var stored = new MemoryStream();
        SetFileMessage request = null;
        using var display = new FakeDisplay((type, body, stream) =>
        {
            if (type == (ushort)IxtaTixProtoBufferTypes.eSetFileMessage)
            {
                request = FakeDisplay.Read<SetFileMessage>(body);
                // The device, not the request, fixes the layout here: 3 blocks of 4 bytes.
                FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eDataBlockInfo, new DataBlockInfo { Token = request.Token, DataBlockSize = 4, NumberOfBlocks = 3 });
                return;
            }
            Assert.Equal((ushort)IxtaTixProtoBufferTypes.eDataBlock, type);
            stored.Write(FakeDisplay.Read<DataBlock>(body).Data);
            // Blocks of 4, 4 and 2 bytes reach FileSize 10 with the third, and only then does the
            // receipt go out.
            if (stored.Length == request.FileSize)
            {
                FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eSetFileMessageReceipt, new SetFileMessageReceipt { Status = MessageStatus.Success, Token = request.Token });
            }
        });
        var handler = new SetFileMessageHandler { FileData = new MemoryStream(Content), SendMessage = { Name = "OTPData.bin", Location = FileLocation.Virtual, FileSize = Content.Length, RequestedDataBlockSize = 4, Token = 7 } };

        display.Api().SendProtoMessage(handler);

        Assert.Equal(MessageStatus.Success, handler.ReceiptMessage.Status);
        Assert.Equal(Content, stored.ToArray());
    }

    sealed class SlowProgress : IProvideDisplayStatus
    {
        /// <summary>
        /// Sleeping on each progress report slows the sender between blocks.
        /// </summary>
        public void DisplayStatus(int percent, string message) => Thread.Sleep(200);
    }

    [Fact]
    public void AnUploadRefusedBeforeItsBlocksEndsWithTheDevicesReason()
    {
        using var display = new FakeDisplay((type, body, stream) =>
        {
            // Block frames are ignored, because this device refuses before taking any.
            if (type != (ushort)IxtaTixProtoBufferTypes.eSetFileMessage)
                return;
            var request = FakeDisplay.Read<SetFileMessage>(body);
            FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eDataBlockInfo, new DataBlockInfo { Token = request.Token, DataBlockSize = 4, NumberOfBlocks = 3 });
            // The Failure receipt follows straight after the block info.
            FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eSetFileMessageReceipt, new SetFileMessageReceipt { Status = MessageStatus.Failure, FailureReason = "no space", Token = request.Token });
        });
        var handler = new SetFileMessageHandler { FileData = new MemoryStream(Content), SendMessage = { Name = "OTPData.bin", Location = FileLocation.Virtual, FileSize = Content.Length, RequestedDataBlockSize = 4, Token = 7 } };
        var api = display.Api();
        // The receipt arrives while the blocks are still going out.
        api.StatusProvider = new SlowProgress();

        var error = Assert.Throws<InvalidDataException>(() => api.SendProtoMessage(handler));

        // The device's FailureReason ends the exception message.
        Assert.EndsWith("Reason: no space", error.Message);
    }

    [Fact]
    public void StreamModeMovesTheProfilerFileAndAnUpload()
    {
        var profiler = new SystemProfiler();
        profiler.Processes.Add(new ProfilerProcess { Id = 1, Name = "gauge", CpuPercent = 12.5f, MemoryUsage = 2048 });
        profiler.Events.Add(new ProfilerEvent { Id = 2, Name = "tick", Count = 3, CcmBlockDuration = 0.5f });
        var profilerBytes = new MemoryStream();
        Serializer.Serialize(profilerBytes, profiler);

        var uploaded = new MemoryStream();
        using var display = new FakeDisplay((type, body, stream) =>
        {
            // In stream mode the receipt frame gives FileSize, and the raw profiler bytes follow
            // it unframed.
            if (type == (ushort)IxtaTixProtoBufferTypes.eGetFileMessage)
            {
                Assert.Equal(FileLocation.FileSystem, FakeDisplay.Read<GetFileMessage>(body).Location);
                FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eGetFileMessageReceipt, new GetFileMessageReceipt { Status = MessageStatus.Success, FileSize = (int)profilerBytes.Length });
                stream.Write(profilerBytes.ToArray());
                return;
            }
            var request = FakeDisplay.Read<SetFileMessage>(body);
            var data = new byte[request.FileSize];
            // The upload's FileSize bytes come unframed after the SetFileMessage frame and are
            // read straight off the stream before the receipt is sent.
            stream.ReadExactly(data, 0, data.Length);
            uploaded.Write(data);
            FakeDisplay.Write(stream, IxtaTixProtoBufferTypes.eSetFileMessageReceipt, new SetFileMessageReceipt { Status = MessageStatus.Success, Results = "0 errors" });
        });
        var api = display.Api();

        // Neither request sets RequestedDataBlockSize, unlike the block-mode tests.
        var download = new GetFileMessageHandler { SendMessage = { Location = FileLocation.FileSystem, Name = "SystemProfiler.pbuff" } };
        // The download and then the upload go through one api over the fake's single connection.
        api.SendProtoMessage(download);
        var upload = new SetFileMessageHandler { FileData = new MemoryStream(Content), SendMessage = { Location = FileLocation.eScriptFolder, Name = "CompileScript.txt", FileSize = Content.Length } };
        api.SendProtoMessage(upload);

        // download.FileData goes to protobuf-net as it stands, so it must hold exactly the
        // profiler bytes.
        var read = Serializer.Deserialize<SystemProfiler>(download.FileData);
        Assert.Equal("gauge", read.Processes.Single().Name);
        Assert.Equal(3u, read.Events.Single().Count);
        Assert.Equal(Content, uploaded.ToArray());
        Assert.Equal("0 errors", upload.ReceiptMessage.Results);
    }
}
