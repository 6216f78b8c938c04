using System;
using System.Collections.Generic;
using System.IO;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.UnityCANStates
{
    /// <summary>
    /// Base of the Unity (J1939 transport protocol) states.
    /// </summary>
    internal abstract class UnityCANState : CANProcessState
    {
        /// <summary>
        /// PGN 0x00EF00 (proprietary A), low byte first, as carried in the transport frames.
        /// </summary>
        public static readonly byte[] UnityPGNBytes = new byte[] { 0x00, 0xEF };
    }

    /// <summary>
    /// Receives a multipacket answer announced by a 0x10 frame: asks for up to the announced burst
    /// size of packets (clear to send, 0x11), stores their 7 payload bytes in the buffer of the
    /// sending unit, and acknowledges the end of the message (0x13) once all packets are in.
    /// </summary>
    internal class UnityStateMultipacketReceiveContinue : UnityCANState
    {
        readonly UInt16 messageSize;
        readonly byte packetCount;
        readonly byte burstSize;
        readonly byte txSID;
        byte nextPacket = 1;
        int received;
        UnityCANState nextState;

        public UnityStateMultipacketReceiveContinue(UInt16 messageSize, byte packetCount, byte burstSize, byte txSID)
        {
            this.messageSize = messageSize;
            this.packetCount = packetCount;
            this.burstSize = burstSize == 0 ? packetCount : burstSize;
            this.txSID = txSID;
        }

        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            if (nextState == null)
            {
                canProcessContext.WorkComplete = true;
            }
            return nextState;
        }

        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            EFFMessage Message = new EFFMessage();
            Message.ID = 485228793;
            Message.DataLength = 8;
            if (nextPacket > packetCount)
            {
                // End of message acknowledge.
                StateWorkComplete = true;
                Message.data1 = 0x13;
                Message.data2 = (byte)(messageSize & 0xFF);
                Message.data3 = (byte)(messageSize >> 8);
                Message.data4 = packetCount;
                Message.data5 = 0xFF;
            }
            else
            {
                // Clear to send the next burst.
                Message.data1 = 0x11;
                Message.data2 = (byte)Math.Min(burstSize, packetCount - nextPacket + 1);
                Message.data3 = nextPacket;
                Message.data4 = 0xFF;
                Message.data5 = 0xFF;
            }
            Message.data6 = UnityPGNBytes[0];
            Message.data7 = UnityPGNBytes[1];
            Message.data8 = 0;
            WorkItems.Add(Message);
            return WorkItems;
        }

        public override bool VerifyWorkItem(CANProcessContext context, EFFMessage message)
        {
            Int32 pgn = ((Int32)message.ID & 0xFFFF00) >> 8;
            if ((pgn >> 8) != 0xEB || (byte)message.ID != txSID)
            {
                return true;
            }

            MemoryStream msgMem;
            if (!context.ReceiveMessages.TryGetValue(txSID, out msgMem))
            {
                msgMem = new MemoryStream();
                context.ReceiveMessages.Add(txSID, msgMem);
            }
            // Packet n carries bytes 7(n-1) .. 7n-1 of the message; the padding of the last
            // packet is cut off at the announced size.
            byte[] data = { message.data2, message.data3, message.data4, message.data5, message.data6, message.data7, message.data8 };
            int offset = (message.data1 - 1) * 7;
            int count = Math.Max(0, Math.Min(7, messageSize - offset));
            msgMem.Position = offset;
            msgMem.Write(data, 0, count);

            received++;
            nextPacket = (byte)(message.data1 + 1);
            if (received >= Math.Min(burstSize, packetCount) || nextPacket > packetCount)
            {
                // The burst is in: the next round sends the next clear to send, or the
                // acknowledge when the last packet has arrived.
                received = 0;
                StateWorkComplete = true;
                nextState = new UnityStateMultipacketReceiveContinue(messageSize, packetCount, burstSize, txSID) { nextPacket = nextPacket };
            }
            return true;
        }
    }
}
