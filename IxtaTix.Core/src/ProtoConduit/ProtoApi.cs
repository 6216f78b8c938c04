/*
 * Runs request/receipt exchanges and file transfers with a device over one TCP connection. Every
 * framed message is a 2-byte type id and a 4-byte payload length, both in BitConverter's machine
 * byte order, followed by the protobuf payload. SendProtoMessage connects through Connect under
 * syncRoot, then sends file uploads to UploadFile, file requests to DownloadFile (or
 * DownloadFileV2 for block transfers), and everything else to HandleProtoMessage. The static
 * helpers build frames and read them back, never reading past an announced length. A failure
 * inside SendProtoMessage drops the connection, and cancellation is a shared flag that the
 * transfer loops poll.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using IxtaTix.Core.Diagnostics;
using ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
    public class ProtoApi
    {
        /// <summary>
        /// Connect creates this lazily and every Disconnect sets it back to null. Methods that use
        /// it with ! assume Connect has succeeded first.
        /// </summary>
        private TcpClient? client;
        /// <summary>
        /// Set from outside through CancelInProgress and polled by the transfer loops. The loop
        /// that acts on it clears it before throwing, and SendProtoMessage clears it at the start
        /// of each call so an old request cannot cancel the next one.
        /// </summary>
        private bool cancelInProgress = false;
        private string? connectedIp;
        /// <summary>
        /// syncRoot serializes whole SendProtoMessage exchanges. connectLock guards only Connect
        /// and Disconnect, so another thread can still call Disconnect while an exchange holds
        /// syncRoot.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly object connectLock = new object(); // for Connect/Disconnect
        /// <summary>
        /// True only inside the try blocks of DownloadFile, DownloadFileV2 and UploadFile; their
        /// finally blocks reset it even when a transfer throws.
        /// </summary>
        private bool isTransferInProgress = false;

        /// <summary>
        /// Chunk size for the unframed download and upload loops. In block downloads it is also
        /// sent to the device as RequestedDataBlockSize.
        /// </summary>
        public int BufferSize { get; set; } = 65536;

        /// <summary>
        /// The device's protobuf TCP port.
        /// </summary>
        public int Port { get; init; } = 1999;

        public IDeviceAddress DeviceAddressProvider { get; init; }

        public bool CancelInProgress { get => cancelInProgress; set { cancelInProgress = value; } }

        public string? ConnectedIp { get { return connectedIp; } }

        public IProvideDisplayStatus? StatusProvider { get; set; }

        public bool IsTransferInProgress { get => isTransferInProgress; }

        /// <summary>
        /// A SetFileMessageHandler of type DeleteFile carries no file body, so it falls through to
        /// the plain request/receipt path. So does any handler that is neither a set-file nor a
        /// get-file handler.
        /// </summary>
        public void SendProtoMessage(IProtobufferMessageHandler messageHandler)
        {
            cancelInProgress = false;
            lock (syncRoot)
            {
                try
                {
                    if (Connect(messageHandler))
                    {
                        if (messageHandler is SetFileMessageHandler setMessageHandler && setMessageHandler.SendMessage.MessageType != SetFileMessageType.DeleteFile)
                        {
                            UploadFile(setMessageHandler);
                        }
                        else if (messageHandler is GetFileMessageHandler getFileMessageHandler)
                        {
                            DownloadFile(getFileMessageHandler);
                        }
                        else
                        {
                            HandleProtoMessage(messageHandler);
                        }
                    }
                    else
                    {
                        // Connect returns false on a timeout or a SocketException. This line turns
                        // that into an exception, which the catch below also answers by
                        // disconnecting.
                        throw new Exception($"Unable to connect to device at address {DeviceAddressProvider.DeviceAddress}. Please check the connection.");
                    }
                }
                catch
                {
                    // Dropping the connection on any failure means no half-read frame is left on
                    // the socket; the next call reconnects with a new client.
                    Disconnect(reason: "unspecified");
                    throw;
                }
            }

        }

        /// <summary>
        /// Reuses the client while it is still connected. Otherwise it starts an asynchronous
        /// connect and waits at most ConnectionTimeout milliseconds for it.
        /// </summary>
        public bool Connect(IProtobufferMessageHandler messageHandler)
        {
            lock (connectLock)
            {
                var ip = DeviceAddressProvider.DeviceAddress;
                if (this.client == null)
                {
                    this.client = new TcpClient();
                }

                // Configure timeouts
                this.client.SendTimeout = messageHandler.SendTimeout;
                // Both timeouts are set on every call, even on a reused connection, so each
                // handler's own limits govern the synchronous reads and writes that follow.
                this.client.ReceiveTimeout = messageHandler.ReceiptTimeout;

                // Keep alive configuration
                this.client.NoDelay = true;  // Enable immediate sending of data
                // With linger on and a zero timeout, Close resets the connection instead of trying
                // to deliver data still queued.
                this.client.LingerState = new LingerOption(true, 0); // Discard data immediately

                // Set client keep-alive options
                this.client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                // Together these settings detect a silent peer about 5 + 3 × 1 = 8 seconds after
                // the last traffic.
                this.client.Client.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveTime, 5); // Send keep-alive probe after 5 sec of inactivity
                this.client.Client.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveInterval, 1); // Probe every 1 sec once probing starts
                this.client.Client.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveRetryCount, 3); // Give up after 3 unanswered probes

                if (!this.client.Connected)
                {
                    ConnectionDiagnosticsLogger.LogConnect(ip, Port, "ATTEMPTING");
                    Stopwatch timer = Stopwatch.StartNew();
                    
                    try
                    {
                        // BeginConnect with a bounded wait gives a connect timeout. A connect that
                        // is refused after the wait signals throws from EndConnect and is caught
                        // below as a SocketException.
                        var result = this.client.BeginConnect(ip, Port, null, null);
                        var success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(messageHandler.ConnectionTimeout));
                        if (this.client != null && success)
                        {
                            this.client.EndConnect(result);
                            connectedIp = ip;
                            timer.Stop();
                            ConnectionDiagnosticsLogger.LogConnect(ip, Port, "SUCCESS", timer.ElapsedMilliseconds);
                        }
                        // On a timeout, Disconnect abandons the pending attempt and sets client to
                        // null, so the final check returns false.
                        if (!success)
                        {
                            timer.Stop();
                            ConnectionDiagnosticsLogger.LogConnect(ip, Port, $"TIMEOUT after {messageHandler.ConnectionTimeout}ms", timer.ElapsedMilliseconds);
                            Disconnect(reason: "unspecified");
                        }
                    }
                    catch (SocketException ex)
                    {
                        timer.Stop();
                        ConnectionDiagnosticsLogger.LogConnect(ip, Port, $"FAILED: {ex.SocketErrorCode}", timer.ElapsedMilliseconds);
                        Disconnect(reason: "unspecified");
                        return false;
                    }
                }

                return (this.client?.Connected) ?? false;
            }
        }

        /// <summary>
        /// Logs the state first and closes the client only if it is connected. The finally block
        /// always forgets the client and the IP, so the next Connect builds a new TcpClient.
        /// </summary>
        public void Disconnect(string reason = "unspecified")
        {
            lock (connectLock)
            {
                try
                {
                    Console.WriteLine("Disconnect Proto Conduit");
                    bool wasConnected = this.client?.Connected ?? false;
                    ConnectionDiagnosticsLogger.LogDisconnect(connectedIp ?? "unknown", wasConnected, reason);
                    if (this.client != null && this.client.Connected)
                    {
                        this.client.Close();
                    }
                }
                finally
                {
                    this.client = null;
                    connectedIp = null;
                }
            }
        }

        /// <summary>
        /// One exchange: discard waiting bytes, send one frame, then read one framed receipt into
        /// the handler.
        /// </summary>
        void HandleProtoMessage(IProtobufferMessageHandler messageHandler)
        {
            // The drain below removes only bytes already received when it runs. A reply still in
            // flight from an earlier exchange would still be read as this receipt.
            var networkStream = client!.GetStream();

            // Flush any stale data from previous transfer
            var buf = new byte[32768];
            while (networkStream.DataAvailable) networkStream.Read(buf, 0, buf.Length);

            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            using (var sendStream = CreateSendStream(messageHandler))
            {
                var memoryStream = sendStream as MemoryStream;
                var bytesToWrite = (int)memoryStream!.Length;
                networkStream.Write(memoryStream.ToArray(), 0, bytesToWrite);
                ConnectionDiagnosticsLogger.LogSend(messageHandler.SendMessageType.ToString(), bytesToWrite);
            }

            HandleReceiptStream(messageHandler, networkStream);
            sw.Stop();
            // The receive entry logs a size of 0, and its time covers both the send and the
            // receipt read.
            ConnectionDiagnosticsLogger.LogReceive(messageHandler.ReceiptMessageType.ToString(), 0, sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// A positive RequestedDataBlockSize selects the block protocol. Otherwise the device
        /// answers with a receipt and, on Success, follows it with the raw file bytes, unframed.
        /// </summary>
        void DownloadFile(GetFileMessageHandler? getFileMessageHandler)
        {
            if (getFileMessageHandler!.SendMessage.RequestedDataBlockSize > 0u)
            {
                DownloadFileV2(getFileMessageHandler);
                return;
            }

            isTransferInProgress = true;
            try
            {
                HandleProtoMessage(getFileMessageHandler);

                if (getFileMessageHandler.ReceiptMessage.Status == MessageStatus.Success)
                {
                    var networkStream = this.client!.GetStream();
                    getFileMessageHandler.FileData ??= new MemoryStream();
                    float percentageComplete;
                    int lastPercentageComplete = 0;
                    var buffer = new byte[BufferSize];
                    // Progress is measured by FileData's position against the FileSize in the
                    // receipt, so a FileData supplied by the caller is filled starting at its
                    // current position.
                    while (getFileMessageHandler.FileData!.Position! < getFileMessageHandler.ReceiptMessage.FileSize)
                    {
                        var bytesRead = networkStream.Read(buffer, 0, BufferSize);
                        // A zero-byte read means the device closed the connection, so a short file
                        // becomes an error instead of an endless loop.
                        if (bytesRead == 0)
                        {
                            throw new EndOfStreamException("The connection was closed before the package download completed.");
                        }
                        getFileMessageHandler.FileData.Write(buffer, 0, bytesRead);

                        if (cancelInProgress)
                        {
                            cancelInProgress = false;
                            throw new ApplicationException("Process was canceled");
                        }

                        // Example: 32768 of 100000 bytes gives 32.768 %, rounded up to 33. The
                        // status display is called only when this rounded value changes.
                        percentageComplete = (float)getFileMessageHandler.FileData.Position / (float)getFileMessageHandler.ReceiptMessage.FileSize * 100f;
                        var percentageCompleteRoundedUp = (int)Math.Ceiling(percentageComplete);

                        if (percentageCompleteRoundedUp != lastPercentageComplete)
                        {
                            StatusProvider?.DisplayStatus(percentageCompleteRoundedUp, "Downloading Package");
                        }

                        lastPercentageComplete = percentageCompleteRoundedUp;
                    }

                    getFileMessageHandler.FileData.Seek(0, SeekOrigin.Begin);
                }
            }
            finally
            {
                isTransferInProgress = false;
            }
        }

        /// <summary>
        /// Block download: the request goes out without waiting for a receipt. Typed frames are
        /// then read until a GetFileMessageReceipt with the request's Token arrives.
        /// </summary>
        void DownloadFileV2(GetFileMessageHandler? getFileMessageHandler)
        {
            isTransferInProgress = true;
            try
            {
                var networkStream = this.client!.GetStream();

                // Whatever positive size the caller asked for, the request carries BufferSize as
                // the block size.
                getFileMessageHandler!.SendMessage.RequestedDataBlockSize = (uint)this.BufferSize;

                using (var sendStream = CreateSendStream(getFileMessageHandler))
                {
                    var memoryStream = sendStream as MemoryStream;
                    networkStream.Write(memoryStream!.ToArray(), 0, (int)memoryStream.Length);
                }

                getFileMessageHandler.FileData ??= new MemoryStream();

                var expectedToken = getFileMessageHandler.SendMessage.Token;
                uint numberOfBlocks = 0;
                UInt32 ordinalReceived = 0;
                int lastPercentageComplete = 0;
                bool transferInProgress = true;
                while (transferInProgress)
                {
                    byte[] preamble = new byte[6];
                    networkStream.ReadExactly(preamble, 0, 6);


                    short messageType = BitConverter.ToInt16(preamble, 0);
                    int messageLength = BitConverter.ToInt32(preamble, 2);

                    if (messageType == (short)IxtaTixProtoBufferTypes.eDataBlockInfo)
                    {
                        var dbi = ReadAndDeserialize<DataBlockInfo>(networkStream, messageLength, getFileMessageHandler);

                        // A DataBlockInfo for another token is read and skipped. The continue also
                        // skips this pass's cancel check and progress update.
                        if (expectedToken != dbi.Token)
                        {
                            continue;
                        }

                        numberOfBlocks = dbi.NumberOfBlocks;
                    }
                    else if (messageType == (short)IxtaTixProtoBufferTypes.eDataBlock)
                    {
                        var dataBlock = ReadAndDeserialize<DataBlock>(networkStream, messageLength, getFileMessageHandler);

                        // A block is accepted only in strict ordinal order from 0, with this
                        // token, and below the announced count. A block that arrives before any
                        // DataBlockInfo is rejected, because numberOfBlocks is still 0.
                        if (ordinalReceived < numberOfBlocks && dataBlock.Token == expectedToken && dataBlock.Ordinal == ordinalReceived)
                        {
                            getFileMessageHandler.FileData.Write(dataBlock.Data, 0, dataBlock.Data.Length);
                            ordinalReceived++;
                        }
                        else
                        {
                            // A rejected block is answered with an AbortTransfer carrying that
                            // block's token. The loop keeps reading until a matching receipt or
                            // abort ends it.
                            var abort = new AbortTransfer()
                            {
                                Token = dataBlock.Token,
                            };

                            SerializeAndWrite(IxtaTixProtoBufferTypes.eAbortTransfer, abort, networkStream);
                        }
                    }
                    else if ((ushort)messageType == (ushort)IxtaTixProtoBufferTypes.eGetFileMessageReceipt)
                    {
                        var receipt = ReadAndDeserialize<GetFileMessageReceipt>(networkStream, messageLength, getFileMessageHandler);

                        if (receipt.Token == expectedToken)
                        {
                            getFileMessageHandler.ReceiptMessage = receipt;
                            transferInProgress = false;
                        }
                    }
                    else if (messageType == (short)IxtaTixProtoBufferTypes.eAbortTransfer)
                    {
                        var abort = ReadAndDeserialize<AbortTransfer>(networkStream, messageLength, getFileMessageHandler);

                        // A matching abort from the device sets the cancel flag, so it leaves
                        // through the same exception as a local cancel.
                        if (abort.Token == expectedToken)
                        {
                            cancelInProgress = true;
                        }
                    }

                    if (cancelInProgress)
                    {
                        cancelInProgress = false;
                        throw new ApplicationException("Process was canceled");
                    }

                    // Example: 3 of 8 blocks received gives 37.5 %, shown as 38.
                    var percentageComplete = (float)ordinalReceived / (float)numberOfBlocks * 100f;
                    var percentageCompleteRoundedUp = (int)Math.Ceiling(percentageComplete);

                    if (percentageCompleteRoundedUp != lastPercentageComplete)
                    {
                        StatusProvider?.DisplayStatus(percentageCompleteRoundedUp, "Downloading Package");
                    }

                    lastPercentageComplete = percentageCompleteRoundedUp;
                }

                getFileMessageHandler.FileData.Seek(0, SeekOrigin.Begin);
            }
            finally
            {
                isTransferInProgress = false;
            }
        }

        /// <summary>
        /// Sends the SetFile request frame, then uploads FileData: as framed DataBlock messages
        /// when RequestedDataBlockSize is positive, or as raw unframed bytes otherwise. The
        /// device's receipt ends up in ReceiptMessage.
        /// </summary>
        public void UploadFile(SetFileMessageHandler? messageHandler)
        {
            StatusProvider?.DisplayStatus(1, messageHandler!.SendDescription!);
            var networkStream = client!.GetStream();

            using var memoryStream = (MemoryStream)CreateSendStream(messageHandler!);

            if (memoryStream!.Length > 0)
            {
                networkStream.Write(memoryStream!.ToArray(), 0, (int)memoryStream!.Length);
            }
            else
            {
                return;
            }

            // Set only after the request frame is written; the finally below clears it on every
            // exit.
            isTransferInProgress = true;
            try
            {
                if (messageHandler!.SendMessage.RequestedDataBlockSize > 0U)
                {
                    // The device answers the request with a DataBlockInfo whose DataBlockSize caps
                    // every block sent below.
                    var dataBlockInfo = HandleReceiptStream<DataBlockInfo>(messageHandler, networkStream, IxtaTixProtoBufferTypes.eDataBlockInfo);

                    if (dataBlockInfo.Token != messageHandler.SendMessage.Token)
                    {
                        cancelInProgress = false;
                        throw new ApplicationException("Process was cancelled");
                    }

                    // Buffer to read incoming control messages during upload
                    byte[] peekBuffer = new byte[6];
                    // This 6-byte read stays pending while blocks are written, so a control frame
                    // can be noticed between blocks without stopping the send. It is started only
                    // once, so only the first frame the device sends during the upload is
                    // examined.
                    Task peekTask = networkStream.ReadExactlyAsync(peekBuffer, 0, peekBuffer.Length).AsTask();

                    int lastPercentageComplete = 0;
                    uint orderNumber = 0;
                    
                    messageHandler.FileData!.Seek(0, SeekOrigin.Begin);
                    while (messageHandler.FileData!.Position < messageHandler.FileData!.Length)
                    {
                        if (cancelInProgress)
                        {
                            cancelInProgress = false;
                            throw new ApplicationException("Process was cancelled");
                        }

                        // Example: DataBlockSize 4096 and a 10000-byte file give blocks of 4096,
                        // 4096 and 1808 bytes, with ordinals 0, 1 and 2.
                        var dataBlock = new DataBlock()
                        {
                            Ordinal = orderNumber,
                            Token = messageHandler.SendMessage.Token,
                            Data = new byte[Math.Min(dataBlockInfo.DataBlockSize, (messageHandler.FileData!.Length - messageHandler.FileData!.Position))]
                        };

                        messageHandler.FileData.Read(dataBlock.Data!, 0, dataBlock!.Data!.Length);
                        SerializeAndWrite(IxtaTixProtoBufferTypes.eDataBlock, dataBlock, networkStream);

                        var percentageComplete = (float)messageHandler.FileData!.Position! / (float)messageHandler.FileData!.Length * 100f;
                        var percentageCompleteRoundedUp = (int)Math.Ceiling(percentageComplete);

                        if (percentageCompleteRoundedUp != lastPercentageComplete)
                        {
                            StatusProvider?.DisplayStatus(percentageCompleteRoundedUp, messageHandler.SendDescription!);
                        }

                        lastPercentageComplete = percentageCompleteRoundedUp;

                        orderNumber++;

                        // Only an AbortTransfer with the transfer's token ends the loop early. A
                        // completed header of any other type is not consumed here.
                        if (peekTask.IsCompleted)
                        {
                            // A control message arrived — process it (e.g. AbortTransfer from tool)
                            short messageType = BitConverter.ToInt16(peekBuffer, 0);
                            int msgLen = BitConverter.ToInt32(peekBuffer, 2);

                            if (messageType == (short)IxtaTixProtoBufferTypes.eAbortTransfer)
                            {
                                var abort = ReadAndDeserialize<AbortTransfer>(networkStream, msgLen, messageHandler);
                                if (abort.Token == dataBlockInfo.Token)
                                    break; // Exit upload loop — tools-side cancelled
                            }
                        }
                    }

                    StatusProvider?.DisplayStatus(100, messageHandler.ReceiptDescription!);

                    // Wait for the final receipt — but check for abort first
                    if (!peekTask.IsCompleted)
                    {
                        // With the peek still pending, the first frame after the last block
                        // decides the outcome. An abort is consumed and the receipt after it is
                        // read; a SetFileMessageReceipt is read directly.
                        peekTask.Wait();

                        ushort peekType = BitConverter.ToUInt16(peekBuffer, 0);
                        int peekLen = BitConverter.ToInt32(peekBuffer, 2);

                        if (peekType == (short)IxtaTixProtoBufferTypes.eAbortTransfer)
                        {
                            // Tools-side initiated abort — consume and absorb any pending receipt
                            ReadAndDeserialize<AbortTransfer>(networkStream, peekLen, messageHandler);
                            HandleReceiptStream(messageHandler, networkStream);
                        }
                        else if (peekType == (ushort)IxtaTixProtoBufferTypes.eSetFileMessageReceipt)
                        {
                            messageHandler.ReceiptMessage = ReadAndDeserialize<SetFileMessageReceipt>(networkStream, peekLen, messageHandler);
                        }
                    }
                    else
                    {
                        // The peek completed during the loop. A receipt header it already read is
                        // finished by reading its payload; for any other header, such as an abort
                        // consumed in the loop, the next whole frame is read as the receipt.
                        ushort peekType = BitConverter.ToUInt16(peekBuffer, 0);
                        if (peekType == (ushort)IxtaTixProtoBufferTypes.eSetFileMessageReceipt)
                        {
                            messageHandler.ReceiptMessage = ReadAndDeserialize<SetFileMessageReceipt>(networkStream, BitConverter.ToInt32(peekBuffer, 2), messageHandler);
                        }
                        else
                        {
                            HandleReceiptStream(messageHandler, networkStream);
                        }
                    }

                    if (messageHandler.ReceiptMessage.Status == MessageStatus.Failure)
                    {
                        throw new InvalidDataException("An error occured uploading the configuration resulting in a status of 'Failed' - Reason: " + messageHandler.ReceiptMessage.FailureReason);
                    }
                }
                else
                {
                    // Unframed path: the file bytes go straight onto the stream in BufferSize
                    // chunks, and the receipt read after the loop is the device's only framed
                    // reply.
                    int lastPercentageComplete = 0;
                    var buffer = new byte[BufferSize];

                    messageHandler.FileData!.Seek(0, SeekOrigin.Begin);
                    while (messageHandler.FileData!.Position < messageHandler.FileData!.Length)
                    {
                        var bytesRead = messageHandler.FileData!.Read(buffer, 0, BufferSize);
                        networkStream.Write(buffer, 0, bytesRead);

                        // The flag is checked after each chunk is written, so at most one chunk
                        // goes out after a cancel request.
                        if (cancelInProgress)
                        {
                            cancelInProgress = false;
                            throw new ApplicationException("Process was cancelled");
                        }

                        var percentageComplete = (float)messageHandler!.FileData!.Position / (float)messageHandler!.FileData!.Length * 100f;
                        var percentageCompleteRoundedUp = (int)Math.Ceiling(percentageComplete);

                        if (percentageCompleteRoundedUp != lastPercentageComplete)
                        {
                            StatusProvider?.DisplayStatus(percentageCompleteRoundedUp, messageHandler.SendDescription!);
                        }

                        lastPercentageComplete = percentageCompleteRoundedUp;
                    }

                    StatusProvider?.DisplayStatus(100, messageHandler.ReceiptDescription!);

                    HandleReceiptStream(messageHandler, networkStream);

                    if (messageHandler.ReceiptMessage.Status == MessageStatus.Failure)
                    {
                        throw new InvalidDataException("An error occured uploading the configuration resulting in a status of 'Failed' - Reason: " + messageHandler.ReceiptMessage.FailureReason);
                    }
                }
            }
            finally
            {
                isTransferInProgress = false;
            }
        }

        /// <summary>
        /// Builds a complete outgoing frame: the type id, a zero length placeholder, the handler's
        /// payload, then the real length written at offset 2. Example: a 42-byte payload gives a
        /// 48-byte stream whose length field is 42. The stream is left positioned just after the
        /// length field, so callers copy it with ToArray.
        /// </summary>
        static Stream CreateSendStream(IProtobufferMessageHandler handler)
        {
            var stream = new MemoryStream();
            stream.Write(BitConverter.GetBytes((short)handler.SendMessageType), 0, 2);
            stream.Write(BitConverter.GetBytes(0), 0, 4);
            handler.SerializeToStream(stream);
            stream.Seek(2, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)stream.Length - 6), 0, 4);

            return stream;
        }

        /// <summary>
        /// Reads one frame and deserializes it into the handler when its type matches
        /// ReceiptMessageType. Object is there only to satisfy the class constraint.
        /// </summary>
        static void HandleReceiptStream(IProtobufferMessageHandler handler, Stream input)
        {
            HandleReceiptStream<Object>(handler, input);
        }

        /// <summary>
        /// Reads one preamble, then the announced payload, even when the type is not the expected
        /// one. With protoObjectType left at eNoMessage, the payload goes into the handler and null
        /// is returned. Otherwise the payload comes back as ObjectT only if the type id matches,
        /// and null on any mismatch.
        /// </summary>
        static ObjectT? HandleReceiptStream<ObjectT>(IProtobufferMessageHandler handler, Stream input, IxtaTixProtoBufferTypes protoObjectType = IxtaTixProtoBufferTypes.eNoMessage) where ObjectT : class
        {
            byte[] preamble = new byte[6];
            input.ReadExactly(preamble, 0, 6);

            short receiptTypeId = BitConverter.ToInt16(preamble, 0);
            int receiptSize = BitConverter.ToInt32(preamble, 2);
            using var memoryStream = new MemoryStream();
            {
                var buffer = new byte[32768];

                // No read asks for more than what remains, so bytes of the next frame are never
                // taken. A receiptSize of 0 asks for 0 bytes and ends the loop, and a read
                // returning 0 early leaves a short payload.
                int bytesToRead = Math.Min(buffer.Length, receiptSize);
                while ((bytesToRead = input.Read(buffer, 0, bytesToRead)) > 0)
                {
                    memoryStream.Write(buffer, 0, bytesToRead);
                    if (memoryStream.Length >= receiptSize)
                    {
                        break;
                    }

                    bytesToRead = Math.Min(buffer.Length, (receiptSize - (int)memoryStream.Length));
                }

                if (protoObjectType == IxtaTixProtoBufferTypes.eNoMessage)
                {
                    if (receiptTypeId == (short)handler.ReceiptMessageType)
                    {
                        memoryStream.Seek(0, SeekOrigin.Begin);

                        handler.DeserializeToObject(memoryStream);
                    }
                }
                else
                {
                    if (receiptTypeId == (short)protoObjectType)
                    {
                        memoryStream.Seek(0, SeekOrigin.Begin);

                        return handler.DeserializeToObject<ObjectT>(memoryStream);
                    }
                }

                return default;
            }
        }

        /// <summary>
        /// Same bounded payload read as HandleReceiptStream, for callers that have already consumed
        /// the preamble. It deserializes without checking any type id.
        /// </summary>
        static ObjectT? ReadAndDeserialize<ObjectT>(Stream input, int size, IProtobufferMessageHandler handler) where ObjectT : class
        {
            using var memoryStream = new MemoryStream();
            {
                var buffer = new byte[32768];

                int bytesToRead = Math.Min(buffer.Length, size);
                while ((bytesToRead = input.Read(buffer, 0, bytesToRead)) > 0)
                {
                    memoryStream.Write(buffer, 0, bytesToRead);
                    if (memoryStream.Length >= size)
                    {
                        break;
                    }

                    bytesToRead = Math.Min(buffer.Length, (size - (int)memoryStream.Length));
                }

                memoryStream.Seek(0, SeekOrigin.Begin);

                return handler.DeserializeToObject<ObjectT>(memoryStream);
            }
        }

        /// <summary>
        /// Frames any protobuf object the same way CreateSendStream frames a handler's message, but
        /// serializes it directly with Serializer and writes the finished frame to output in one
        /// Write.
        /// </summary>
        static void SerializeAndWrite<ObjectT>(IxtaTixProtoBufferTypes messageType, ObjectT message, Stream output) where ObjectT : class
        {
            using var memoryStream = new MemoryStream();

            memoryStream.Write(BitConverter.GetBytes((short)messageType), 0, 2);
            memoryStream.Write(BitConverter.GetBytes(0), 0, 4);
            Serializer.Serialize(memoryStream, message);
            memoryStream.Seek(2, SeekOrigin.Begin);
            memoryStream.Write(BitConverter.GetBytes((int)memoryStream.Length - 6), 0, 4);

            output.Write(memoryStream.ToArray(), 0, (int)memoryStream.Length);
        }
    }
}
