// Stand-in for the Kvaser CANlib .NET wrapper (canlib32.dll), which is not served here. It has
// only the members the object model calls, and behaves as a virtual CAN bus inside the process:
// a frame written on one open, bus-on channel is received by every other bus-on channel.
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Canlib
{
    public static class Constants
    {
        public const int canBITRATE_1M = -1;
        public const int canBITRATE_500K = -2;
        public const int canBITRATE_250K = -3;
        public const int canBITRATE_125K = -4;
        public const int canMSG_STD = 2;
        public const int canMSG_EXT = 4;
    }

    public static class CanlibAPI
    {
        public enum canStatus
        {
            canOK = 0,
            canERR_PARAM = -1,
            canERR_NOMSG = -2,
            canERR_NOTFOUND = -3,
            canERR_NOTINITIALIZED = -8,
            canERR_INVHANDLE = -10,
        }

        /// <summary>Number of virtual channels on the bus.</summary>
        public const int ChannelCount = 2;

        class Channel
        {
            public int Number;
            public bool BusOn;
            public readonly ConcurrentQueue<(int id, byte[] data, uint dlc, uint flags, uint time)> Received = new();
        }

        static readonly object sync = new object();
        static readonly Dictionary<int, Channel> handles = new Dictionary<int, Channel>();
        static int nextHandle;
        static bool initialized;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static void canInitializeLibrary()
        {
            initialized = true;
        }

        public static canStatus canGetNumberOfChannels(ref int channelCount)
        {
            channelCount = ChannelCount;
            return canStatus.canOK;
        }

        /// <summary>Every channel data item reads as 0 (no flags set).</summary>
        public static canStatus canGetChannelData(int channel, int item, ref uint buffer)
        {
            if (channel < 0 || channel >= ChannelCount) return canStatus.canERR_NOTFOUND;
            buffer = 0;
            return canStatus.canOK;
        }

        /// <summary>Returns a handle (0 or more) or a negative canStatus.</summary>
        public static int canOpenChannel(int channel, int flags)
        {
            if (!initialized) return (int)canStatus.canERR_NOTINITIALIZED;
            if (channel < 0 || channel >= ChannelCount) return (int)canStatus.canERR_NOTFOUND;
            lock (sync)
            {
                handles[nextHandle] = new Channel() { Number = channel };
                return nextHandle++;
            }
        }

        static Channel Get(int handle)
        {
            lock (sync) return handles.TryGetValue(handle, out var c) ? c : null;
        }

        /// <summary>
        /// Only the handle is checked in this stub: the bit rate and timing arguments are ignored
        /// and have no effect on the virtual bus, whereas CANlib applies them to the channel.
        /// </summary>
        public static canStatus canSetBusParams(int handle, int freq, int tseg1, int tseg2, int sjw, int noSamp, int syncmode)
        {
            return Get(handle) == null ? canStatus.canERR_INVHANDLE : canStatus.canOK;
        }

        public static canStatus canBusOn(int handle)
        {
            var c = Get(handle);
            if (c == null) return canStatus.canERR_INVHANDLE;
            c.BusOn = true;
            return canStatus.canOK;
        }

        public static canStatus canBusOff(int handle)
        {
            var c = Get(handle);
            if (c == null) return canStatus.canERR_INVHANDLE;
            c.BusOn = false;
            return canStatus.canOK;
        }

        public static canStatus canClose(int handle)
        {
            lock (sync) return handles.Remove(handle) ? canStatus.canOK : canStatus.canERR_INVHANDLE;
        }

        public static canStatus canWrite(int handle, int id, byte[] msg, int dlc, int flag)
        {
            var c = Get(handle);
            if (c == null) return canStatus.canERR_INVHANDLE;
            if (dlc < 0 || dlc > 8) return canStatus.canERR_PARAM;
            var data = new byte[8];
            System.Array.Copy(msg, data, System.Math.Min(8, msg.Length));
            lock (sync)
            {
                foreach (var other in handles.Values)
                {
                    if (other != c && other.BusOn)
                        other.Received.Enqueue((id, data, (uint)dlc, (uint)flag, (uint)clock.ElapsedMilliseconds));
                }
            }
            return canStatus.canOK;
        }

        public static canStatus canRead(int handle, out int id, byte[] msg, out uint dlc, out uint flag, out uint time)
        {
            id = 0; dlc = 0; flag = 0; time = 0;
            var c = Get(handle);
            if (c == null) return canStatus.canERR_INVHANDLE;
            if (!c.Received.TryDequeue(out var frame)) return canStatus.canERR_NOMSG;
            id = frame.id; dlc = frame.dlc; flag = frame.flags; time = frame.time;
            System.Array.Copy(frame.data, msg, System.Math.Min(8, msg.Length));
            return canStatus.canOK;
        }

        /// <summary>
        /// The text is just the name of the canStatus member, such as canERR_NOMSG, unlike CANlib,
        /// which gives a descriptive message for the code.
        /// </summary>
        public static canStatus canGetErrorText(canStatus status, ref string text)
        {
            text = status.ToString();
            return canStatus.canOK;
        }
    }
}
