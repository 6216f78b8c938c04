/*
 * Stands up a one-connection TCP peer that speaks the framed protobuf protocol, so conduit tests
 * can script a display's replies. The constructor's task reads frames and passes each to the
 * handler, and Api points a ProtoApi at the port the listener got. Read and Write decode and
 * encode bodies with protobuf-net. Dispose stops the listener and closes the accepted client, so
 * the pending read fails and the task ends.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using IxtaTix.Core.ProtoConduit;
using ProtoBuf;

namespace IxtaTix.Core.Tests;

/// <summary>
/// A display on 127.0.0.1 (free port) that reads [int16 type][int32 length][body] frames and
/// hands each to the test's handler, which answers on the stream.
/// </summary>
sealed class FakeDisplay : IDeviceAddress, IDisposable
{
    /// <summary>
    /// Port 0 lets the OS pick a free port, which Api reads back from LocalEndpoint.
    /// </summary>
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly Task loop;
    TcpClient client;

    public FakeDisplay(Action<ushort, byte[], Stream> onFrame)
    {
        listener.Start();
        loop = Task.Run(() =>
        {
            // Only one connection is ever accepted, so every request a test makes travels over it.
            // The client is kept in a field so Dispose can close it.
            using var accepted = client = listener.AcceptTcpClient();
            var stream = accepted.GetStream();
            var header = new byte[6];
            while (true)
            {
                // A failed header read, as when Dispose closes the socket, ends the loop quietly.
                try { stream.ReadExactly(header, 0, 6); } catch (Exception) { return; }
                var body = new byte[BitConverter.ToInt32(header, 2)];
                stream.ReadExactly(body, 0, body.Length);
                // Frames are handled one at a time, and the handler's replies go out on the same
                // stream before the next frame is read.
                onFrame(BitConverter.ToUInt16(header, 0), body, stream);
            }
        });
    }

    public string DeviceAddress => "127.0.0.1";

    public ProtoApi Api(int bufferSize = 65536) =>
        new ProtoApi { DeviceAddressProvider = this, Port = ((IPEndPoint)listener.LocalEndpoint).Port, BufferSize = bufferSize };

    public static T Read<T>(byte[] body) => Serializer.Deserialize<T>(new MemoryStream(body));

    /// <summary>Writes one frame, its header in two parts, as a slow link delivers it.</summary>
    public static void Write(Stream stream, IxtaTixProtoBufferTypes type, object message)
    {
        var body = new MemoryStream();
        Serializer.NonGeneric.Serialize(body, message);
        var header = new byte[6];
        BitConverter.GetBytes((short)type).CopyTo(header, 0);
        BitConverter.GetBytes((int)body.Length).CopyTo(header, 2);
        stream.Write(header, 0, 3);
        stream.Flush();
        Thread.Sleep(30);
        stream.Write(header, 3, 3);
        stream.Write(body.ToArray());
    }

    public void Dispose()
    {
        listener.Stop();
        client?.Close();
        loop.Wait(2000);
    }
}
