using System;
using System.Diagnostics;

namespace IxtaTix.Core.Diagnostics
{
    /// <summary>
    /// Writes one trace line per connection event of the device conduit (connect attempts and
    /// their outcome, disconnects, frames sent and receipts read).
    /// </summary>
    public static class ConnectionDiagnosticsLogger
    {
        public static void LogConnect(string address, int port, string result, long elapsedMilliseconds = -1)
        {
            Write($"CONNECT {address}:{port} {result}" + (elapsedMilliseconds >= 0 ? $" ({elapsedMilliseconds} ms)" : string.Empty));
        }

        public static void LogDisconnect(string address, bool wasConnected, string reason)
        {
            Write($"DISCONNECT {address} wasConnected={wasConnected} reason={reason}");
        }

        public static void LogSend(string messageType, int bytes)
        {
            Write($"SEND {messageType} {bytes} bytes");
        }

        public static void LogReceive(string messageType, int bytes, long elapsedMilliseconds)
        {
            Write($"RECEIVE {messageType} {bytes} bytes ({elapsedMilliseconds} ms)");
        }

        static void Write(string line)
        {
            Trace.WriteLine($"{DateTime.Now:HH:mm:ss.fff} [Connection] {line}");
        }
    }
}
