// Stand-in CAN controller programmed over CCP (no controller or CAN adapter exists here). The
// controller itself is native (ccp_controller.c, libccpcontroller.so) and sits behind the ECOM
// (libecommlib.dll.so) and RP1210 (librp1210stub.so) stand-in drivers; this class sets and reads
// its state and puts it on the Kvaser stand-in's virtual bus (Canlib) as another node.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Canlib;

namespace StandIn.Can
{
    public static class CcpController
    {
        const string Library = "ccpcontroller";

        [DllImport(Library, EntryPoint = "ccp_reset")]
        public static extern void Reset();

        [DllImport(Library)]
        static extern void ccp_set_answering(int on);

        [DllImport(Library)]
        static extern void ccp_set_adapter(int present);

        /// <summary>The controller's name and configuration, application, OS and boot loader versions.</summary>
        [DllImport(Library, EntryPoint = "ccp_set_identity")]
        public static extern void Identity(string name, string configuration, string app, string os, string loader);

        [DllImport(Library)]
        static extern int ccp_received(int action, byte[] data, int capacity);

        [DllImport(Library)]
        static extern int ccp_memory(byte[] data, int capacity);

        [DllImport(Library)]
        static extern int ccp_frame(uint id, byte[] data, out uint replyId, byte[] reply);

        /// <summary>False makes the controller stop answering.</summary>
        public static bool Answering { set => ccp_set_answering(value ? 1 : 0); }

        /// <summary>False unplugs the ECOM and RP1210 adapters.</summary>
        public static bool AdapterConnected { set => ccp_set_adapter(value ? 1 : 0); }

        /// <summary>Path of the RP1210 stand-in driver, for the RP1210 conduit's driver setting.</summary>
        public static string RP1210Driver => Path.Combine(AppContext.BaseDirectory, "librp1210stub.so");


        /// <summary>What the last transfer with this action delivered.</summary>
        public static byte[] Received(int action) => Read(buffer => ccp_received(action, buffer, buffer?.Length ?? 0));

        /// <summary>The programmed memory from address 0.</summary>
        public static byte[] Memory() => Read(buffer => ccp_memory(buffer, buffer?.Length ?? 0));

        static byte[] Read(Func<byte[], int> read)
        {
            var data = new byte[read(null)];
            read(data);
            return data;
        }

        /// <summary>
        /// Opens a channel of the Kvaser stand-in bus and answers every frame on it until disposed.
        /// </summary>
        public static IDisposable JoinCanlibBus(int channel = 1) => new BusNode(channel);

        sealed class BusNode : IDisposable
        {
            readonly int handle;
            readonly Thread thread;
            volatile bool stop;

            public BusNode(int channel)
            {
                CanlibAPI.canInitializeLibrary();
                handle = CanlibAPI.canOpenChannel(channel, 0);
                CanlibAPI.canBusOn(handle);
                thread = new Thread(Run) { IsBackground = true };
                thread.Start();
            }

            void Run()
            {
                var data = new byte[8];
                var reply = new byte[8];
                while (!stop)
                {
                    if (CanlibAPI.canRead(handle, out int id, data, out _, out _, out _) != CanlibAPI.canStatus.canOK)
                    {
                        Thread.Sleep(1);
                    }
                    else if (ccp_frame((uint)id, data, out uint replyId, reply) == 1)
                    {
                        CanlibAPI.canWrite(handle, (int)replyId, reply, 8, Constants.canMSG_EXT);
                    }
                }
            }

            public void Dispose()
            {
                stop = true;
                thread.Join();
                CanlibAPI.canBusOff(handle);
                CanlibAPI.canClose(handle);
            }
        }
    }
}
