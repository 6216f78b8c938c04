// Stand-in display: a plain program that plays a display unit on 127.0.0.1 for the object
// model's conduits, answering from its own DisplayState:
//  - UDP discovery: "PVDiscovery Query" -> "PVDiscovery Address:<ip>|<id>" (port 1999 by default);
//  - the protobuf protocol over TCP, frames [int16 type][int32 length][protobuf body], with the
//    IxtaTix.Core.ProtoConduit message classes: device info, variables, strings, lists, events
//    (keys, touches, reboot), file list, files (whole or in blocks, with abort) and installs;
//  - HTTP POST /ProcessMessage.htm: records the body and answers with DisplayState.HttpReceipt;
//  - FTP and a telnet shell (ports 21 and 23 on the unit, off unless given): see DeviceShell.cs.
// It is not the device firmware: it keeps no configuration and runs no screens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IxtaTix.Core.ProtoConduit;
using ProtoBuf;

namespace IxtaTix.StandInDisplay
{
    public partial class StandInDisplay : IDisposable
    {
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        readonly List<Task> tasks = new List<Task>();
        UdpClient udp;
        TcpListener tcp;
        HttpListener http;

        public DisplayState State { get; }
        public IPAddress Address { get; }
        public int DiscoveryPort { get; private set; }
        public int TcpPort { get; private set; }
        public int HttpPort { get; private set; }

        /// <summary>
        /// A port of 0 picks a free one (read it back after Start); a negative port leaves that
        /// service off.
        /// </summary>
        public StandInDisplay(DisplayState state = null, int discoveryPort = 1999, int tcpPort = 1999, int httpPort = 0, int ftpPort = -1, int telnetPort = -1)
        {
            FtpPort = ftpPort;
            TelnetPort = telnetPort;
            State = state ?? new DisplayState();
            Address = IPAddress.Loopback;
            DiscoveryPort = discoveryPort;
            TcpPort = tcpPort;
            HttpPort = httpPort;
        }

        public StandInDisplay Start()
        {
            if (DiscoveryPort >= 0)
            {
                udp = new UdpClient(new IPEndPoint(Address, DiscoveryPort));
                DiscoveryPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
                tasks.Add(Task.Run(DiscoveryLoop));
            }
            if (TcpPort >= 0)
            {
                tcp = new TcpListener(Address, TcpPort);
                tcp.Start();
                TcpPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
                tasks.Add(Task.Run(TcpLoop));
            }
            if (HttpPort >= 0)
            {
                if (HttpPort == 0)
                {
                    var probe = new TcpListener(Address, 0);
                    probe.Start();
                    HttpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                http = new HttpListener();
                http.Prefixes.Add($"http://{Address}:{HttpPort}/");
                http.Start();
                tasks.Add(Task.Run(HttpLoop));
            }
            StartShell();
            return this;
        }

        public void Dispose()
        {
            stop.Cancel();
            udp?.Dispose();
            tcp?.Stop();
            http?.Close();
            StopShell();
            try { Task.WaitAll(tasks.ToArray(), 2000); } catch { }
        }

        async Task DiscoveryLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                UdpReceiveResult request;
                try { request = await udp.ReceiveAsync(stop.Token); }
                catch { return; }
                if (Encoding.ASCII.GetString(request.Buffer).StartsWith("PVDiscovery Query"))
                {
                    var reply = Encoding.ASCII.GetBytes($"PVDiscovery Address:{State.Address}|{State.Id}");
                    try { await udp.SendAsync(reply, reply.Length, request.RemoteEndPoint); } catch { }
                }
            }
        }

        async Task TcpLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await tcp.AcceptTcpClientAsync(stop.Token); }
                catch { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            lock (connections) connections.Add(client);
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    while (!stop.IsCancellationRequested && ReadFrame(stream, out var type, out var body))
                    {
                        Handle(stream, type, body);
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                finally { lock (connections) connections.Remove(client); }
            }
        }

        static bool ReadFrame(Stream stream, out IxtaTixProtoBufferTypes type, out byte[] body)
        {
            var preamble = new byte[6];
            type = IxtaTixProtoBufferTypes.eNoMessage;
            body = null;
            int read = 0;
            while (read < 6)
            {
                int n = stream.Read(preamble, read, 6 - read);
                if (n == 0) return false;
                read += n;
            }
            type = (IxtaTixProtoBufferTypes)BitConverter.ToUInt16(preamble, 0);
            body = new byte[BitConverter.ToInt32(preamble, 2)];
            stream.ReadExactly(body, 0, body.Length);
            return true;
        }

        static void Write<T>(Stream stream, IxtaTixProtoBufferTypes type, T message)
        {
            using var ms = new MemoryStream();
            Serializer.Serialize(ms, message);
            var frame = new byte[6 + ms.Length];
            BitConverter.GetBytes((ushort)type).CopyTo(frame, 0);
            BitConverter.GetBytes((int)ms.Length).CopyTo(frame, 2);
            ms.ToArray().CopyTo(frame, 6);
            stream.Write(frame, 0, frame.Length);
        }

        static T Read<T>(byte[] body) => Serializer.Deserialize<T>(new MemoryStream(body));

        void Handle(Stream stream, IxtaTixProtoBufferTypes type, byte[] body)
        {
            switch (type)
            {
                case IxtaTixProtoBufferTypes.eGetDeviceInfoMessage:
                    State.DeviceInfo.Status = MessageStatus.Success;
                    Write(stream, IxtaTixProtoBufferTypes.eGetDeviceInfoMessageReceipt, State.DeviceInfo);
                    break;
                case IxtaTixProtoBufferTypes.eGetVariableMessage:
                    {
                        var request = Read<GetVariableMessage>(body);
                        var receipt = new GetVariableMessageReceipt() { Status = MessageStatus.Success };
                        foreach (int key in request.Keys)
                        {
                            if (State.Variables.TryGetValue(key, out var value))
                            {
                                receipt.Keys.Add(key);
                                receipt.Values.Add(value);
                            }
                            else
                            {
                                receipt.Status = MessageStatus.Failure;
                                receipt.FailureReason = $"Unknown variable {key}";
                            }
                        }
                        Write(stream, IxtaTixProtoBufferTypes.eGetVariableMessageReceipt, receipt);
                        break;
                    }
                case IxtaTixProtoBufferTypes.eSetVariableMessage:
                    {
                        var request = Read<SetVariableMessage>(body);
                        for (int i = 0; i < request.Keys.Count && i < request.Values.Count; i++)
                            State.Variables[request.Keys[i]] = request.Values[i];
                        Write(stream, IxtaTixProtoBufferTypes.eSetVariableMessageReceipt, new SetVariableMessageReceipt() { Status = MessageStatus.Success });
                        break;
                    }
                case IxtaTixProtoBufferTypes.eGetStringMessage:
                    {
                        var request = Read<GetStringMessage>(body);
                        var receipt = new GetStringMessageReceipt() { Status = MessageStatus.Success };
                        foreach (int key in request.Keys)
                        {
                            if (State.Strings.TryGetValue(key, out var value))
                            {
                                receipt.Keys.Add(key);
                                receipt.Values.Add(value);
                            }
                            else
                            {
                                receipt.Status = MessageStatus.Failure;
                                receipt.FailureReason = $"Unknown string {key}";
                            }
                        }
                        Write(stream, IxtaTixProtoBufferTypes.eGetStringMessageReceipt, receipt);
                        break;
                    }
                case IxtaTixProtoBufferTypes.eSetStringMessage:
                    {
                        var request = Read<SetStringMessage>(body);
                        for (int i = 0; i < request.Keys.Count && i < request.Values.Count; i++)
                            State.Strings[request.Keys[i]] = request.Values[i];
                        Write(stream, IxtaTixProtoBufferTypes.eSetStringMessageReceipt, new SetStringMessageReceipt() { Status = MessageStatus.Success });
                        break;
                    }
                case IxtaTixProtoBufferTypes.eGetListInfoMessage:
                    {
                        var request = Read<GetListInfoMessage>(body);
                        var receipt = new GetListInfoMessageReceipt() { ListType = request.ListType };
                        if (State.Lists.TryGetValue(request.ListType, out var list))
                        {
                            receipt.Status = MessageStatus.Success;
                            receipt.MaxRows = list.MaxRows;
                            receipt.RowSize = list.RowSize;
                            receipt.ColumnData.AddRange(list.Columns);
                        }
                        else
                        {
                            receipt.FailureReason = $"No list {request.ListType}";
                        }
                        Write(stream, IxtaTixProtoBufferTypes.eGetListInfoMessageReceipt, receipt);
                        break;
                    }
                case IxtaTixProtoBufferTypes.eGetListDataMessage:
                    {
                        var request = Read<GetListDataMessage>(body);
                        var receipt = new GetListDataMessageReceipt() { ListType = request.ListType };
                        if (State.Lists.TryGetValue(request.ListType, out var list))
                        {
                            lock (list)
                            {
                                var rows = list.Rows.Skip(request.StartRow).Take(request.Count > 0 ? request.Count : int.MaxValue).ToList();
                                receipt.Status = MessageStatus.Success;
                                receipt.RowCount = rows.Count;
                                receipt.ListVersion = list.Version;
                                receipt.ListData = rows.SelectMany(r => r).ToArray();
                            }
                        }
                        else
                        {
                            receipt.FailureReason = $"No list {request.ListType}";
                        }
                        Write(stream, IxtaTixProtoBufferTypes.eGetListDataMessageReceipt, receipt);
                        break;
                    }
                case IxtaTixProtoBufferTypes.eSetListDataMessage:
                    {
                        var request = Read<SetListDataMessage>(body);
                        var receipt = new SetListDataMessageReceipt();
                        if (State.Lists.TryGetValue(request.ListType, out var list) && !request.Compressed)
                        {
                            lock (list)
                            {
                                var data = request.ListData ?? new byte[0];
                                int rowSize = list.RowSize > 0 ? list.RowSize : Math.Max(1, data.Length / Math.Max(1, request.Count));
                                var rows = Enumerable.Range(0, data.Length / rowSize).Select(i => data.Skip(i * rowSize).Take(rowSize).ToArray()).ToList();
                                int start = Math.Min(Math.Max(0, request.StartRow), list.Rows.Count);
                                switch (request.UpdateType)
                                {
                                    case ListUpdateType.Insert:
                                        list.Rows.InsertRange(start, rows);
                                        break;
                                    case ListUpdateType.Update:
                                        for (int i = 0; i < rows.Count; i++)
                                        {
                                            if (start + i < list.Rows.Count) list.Rows[start + i] = rows[i];
                                            else list.Rows.Add(rows[i]);
                                        }
                                        break;
                                    case ListUpdateType.Delete:
                                        list.Rows.RemoveRange(start, Math.Min(Math.Max(request.Count, 0), list.Rows.Count - start));
                                        break;
                                }
                                list.Version++;
                            }
                            receipt.Status = MessageStatus.Success;
                        }
                        else
                        {
                            receipt.FailureReason = $"No list {request.ListType}";
                        }
                        Write(stream, IxtaTixProtoBufferTypes.eSetListDataMessageReceipt, receipt);
                        break;
                    }
                case IxtaTixProtoBufferTypes.eSendEventMessage:
                    {
                        var request = Read<SendEventMessage>(body);
                        State.Events.Enqueue(request);
                        if (request.MessageType == EventMessageTypes.MSG_ID_EVENT_REBOOT_VP)
                            State.RebootCount++;
                        Write(stream, IxtaTixProtoBufferTypes.eSendEventMessageReceipt, new SendEventMessageReceipt() { Status = MessageStatus.Success });
                        break;
                    }
                case IxtaTixProtoBufferTypes.eGetFileListMessage:
                    {
                        var request = Read<GetFileListMessage>(body);
                        var receipt = new GetFileListMessageReceipt() { Status = MessageStatus.Success };
                        receipt.FileNames.AddRange(State.Files.Keys.Where(k => k.Location == request.Location && Matches(k.Name, request.Filter)).Select(k => k.Name).OrderBy(n => n));
                        Write(stream, IxtaTixProtoBufferTypes.eGetFileListMessageReceipt, receipt);
                        break;
                    }
                case IxtaTixProtoBufferTypes.eGetFileMessage:
                    SendFile(stream, Read<GetFileMessage>(body));
                    break;
                case IxtaTixProtoBufferTypes.eSetFileMessage:
                    ReceiveFile(stream, Read<SetFileMessage>(body));
                    break;
                default:
                    throw new IOException($"Unknown message type {type}");
            }
        }

        static bool Matches(string name, string filter)
        {
            if (string.IsNullOrEmpty(filter) || filter == "*" || filter == "*.*") return true;
            if (filter.StartsWith("*")) return name.EndsWith(filter.Substring(1), StringComparison.OrdinalIgnoreCase);
            return string.Equals(name, filter, StringComparison.OrdinalIgnoreCase);
        }

        bool TakeAbort()
        {
            lock (State)
            {
                bool abort = State.AbortNextTransfer;
                State.AbortNextTransfer = false;
                return abort;
            }
        }

        void SendFile(Stream stream, GetFileMessage request)
        {
            var receipt = new GetFileMessageReceipt() { Token = request.Token };
            if (!State.Files.TryGetValue((request.Location, request.Name), out var data))
            {
                receipt.FailureReason = $"File {request.Name} not found";
                Write(stream, IxtaTixProtoBufferTypes.eGetFileMessageReceipt, receipt);
                return;
            }
            receipt.Status = MessageStatus.Success;
            receipt.FileSize = data.Length;
            if (request.RequestedDataBlockSize == 0)
            {
                Write(stream, IxtaTixProtoBufferTypes.eGetFileMessageReceipt, receipt);
                stream.Write(data, 0, data.Length);
                return;
            }

            uint blockSize = Math.Max(1, Math.Min(request.RequestedDataBlockSize, State.MaxDataBlockSize));
            uint blocks = (uint)((data.Length + blockSize - 1) / blockSize);
            Write(stream, IxtaTixProtoBufferTypes.eDataBlockInfo, new DataBlockInfo() { Token = request.Token, DataBlockSize = blockSize, NumberOfBlocks = blocks });
            bool abort = TakeAbort();
            for (uint ordinal = 0; ordinal < blocks; ordinal++)
            {
                int offset = (int)(ordinal * blockSize);
                Write(stream, IxtaTixProtoBufferTypes.eDataBlock, new DataBlock()
                {
                    Token = request.Token,
                    Ordinal = ordinal,
                    Data = data.Skip(offset).Take((int)blockSize).ToArray(),
                });
                if (abort)
                {
                    Write(stream, IxtaTixProtoBufferTypes.eAbortTransfer, new AbortTransfer() { Token = request.Token });
                    return;
                }
            }
            Write(stream, IxtaTixProtoBufferTypes.eGetFileMessageReceipt, receipt);
        }

        void ReceiveFile(Stream stream, SetFileMessage request)
        {
            var key = (request.Location, request.Name);
            var receipt = new SetFileMessageReceipt() { Token = request.Token, Status = MessageStatus.Success };
            if (request.MessageType == SetFileMessageType.DeleteFile)
            {
                if (!State.Files.TryRemove(key, out _))
                {
                    receipt.Status = MessageStatus.Failure;
                    receipt.FailureReason = $"File {request.Name} not found";
                }
                Write(stream, IxtaTixProtoBufferTypes.eSetFileMessageReceipt, receipt);
                return;
            }

            var data = new MemoryStream();
            if (request.RequestedDataBlockSize == 0)
            {
                var buffer = new byte[request.FileSize];
                stream.ReadExactly(buffer, 0, buffer.Length);
                data.Write(buffer, 0, buffer.Length);
            }
            else
            {
                uint blockSize = Math.Max(1, Math.Min(request.RequestedDataBlockSize, State.MaxDataBlockSize));
                uint blocks = (uint)((request.FileSize + blockSize - 1) / blockSize);
                Write(stream, IxtaTixProtoBufferTypes.eDataBlockInfo, new DataBlockInfo() { Token = request.Token, DataBlockSize = blockSize, NumberOfBlocks = blocks });
                bool abort = TakeAbort();
                uint expected = 0;
                while (data.Length < request.FileSize)
                {
                    if (!ReadFrame(stream, out var type, out var body)) return;
                    if (type == IxtaTixProtoBufferTypes.eAbortTransfer)
                    {
                        receipt.Status = MessageStatus.Failure;
                        receipt.FailureReason = "Transfer aborted by the tool";
                        break;
                    }
                    if (type != IxtaTixProtoBufferTypes.eDataBlock) continue;
                    var block = Read<DataBlock>(body);
                    if (block.Token != request.Token || block.Ordinal != expected)
                    {
                        Write(stream, IxtaTixProtoBufferTypes.eAbortTransfer, new AbortTransfer() { Token = request.Token });
                        receipt.Status = MessageStatus.Failure;
                        receipt.FailureReason = "Block out of order";
                        break;
                    }
                    data.Write(block.Data ?? new byte[0], 0, block.Data?.Length ?? 0);
                    expected++;
                    if (abort)
                    {
                        Write(stream, IxtaTixProtoBufferTypes.eAbortTransfer, new AbortTransfer() { Token = request.Token });
                        receipt.Status = MessageStatus.Failure;
                        receipt.FailureReason = "Transfer aborted by the display";
                        // The tool may still be sending blocks: take them before the receipt.
                        Thread.Sleep(200);
                        while (AsNetwork(stream)?.DataAvailable == true && ReadFrame(stream, out _, out _)) { }
                        break;
                    }
                }
            }
            if (receipt.Status == MessageStatus.Success)
            {
                State.Files[key] = data.ToArray();
            }
            Write(stream, IxtaTixProtoBufferTypes.eSetFileMessageReceipt, receipt);
        }

        static NetworkStream AsNetwork(Stream stream) => stream as NetworkStream;

        async Task HttpLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try { context = await http.GetContextAsync(); }
                catch { return; }
                try
                {
                    using var body = new MemoryStream();
                    await context.Request.InputStream.CopyToAsync(body);
                    if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/ProcessMessage.htm")
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        State.HttpRequests.Enqueue(body.ToArray());
                        var reply = State.HttpReceipt ?? new byte[0];
                        context.Response.ContentLength64 = reply.Length;
                        await context.Response.OutputStream.WriteAsync(reply, 0, reply.Length);
                    }
                }
                catch { }
                finally
                {
                    try { context.Response.Close(); } catch { }
                }
            }
        }
    }
}
