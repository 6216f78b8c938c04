/*
 * Listens for the reply after a message has been sent and sends nothing itself. Each incoming
 * frame is filed under the low byte of its ID. A 0x10 control frame announces a multipacket reply
 * and selects UnityStateMultipacketReceiveContinue as the next state. Any other frame has its
 * eight data bytes appended to that sender's stream in context.ReceiveMessages. When no next state
 * was chosen, GetNextState marks the whole context work complete.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Unity.UnityData;
using System.IO;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.UnityCANStates
{
    internal class UnityStateReceiveMessageStart : UnityCANState
    {
        UnityCANState nextState = null;

        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            // A null next state means the reply came in single frames, so the context's work ends
            // here.
            canProcessContext.WorkComplete = (nextState == null);
            return nextState;
        }

        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            return new List<EFFMessage>();
        }

        public override bool VerifyWorkItem(CANProcessContext context, EFFMessage message)
        {
            // process receive message here!
            Int32 protocolModuleIdentifier = (Int32)message.ID & 0xFF;

            MemoryStream msgMem = null;
            // The stream is created before the frame is classified, so a sender that opens a
            // multipacket reply also gets an empty entry.
            if (context.ReceiveMessages.TryGetValue(protocolModuleIdentifier, out msgMem) == false)
            {
                msgMem = new MemoryStream();
                context.ReceiveMessages.Add(protocolModuleIdentifier, msgMem);
            }

            Int32 pgn = ((Int32)message.ID & 0xFFFF00) >> 8;

            if (pgn >> 8 == 0xEC && message.data1 == 0x10)
            {
                StateWorkComplete = true;
                // BitConverter uses host byte order, so on a little-endian host data2 is the low
                // byte, which matches how the transmit side packs the size.
                UInt16 messageSize = BitConverter.ToUInt16(new byte[2] { message.data2, message.data3 }, 0);
                byte packetCount = message.data4;
                byte nextPacket = message.data5;
                // The cast keeps the low byte of the ID, the same value used above as the stream
                // key.
                byte txSID = (byte)message.ID;

                nextState = new UnityStateMultipacketReceiveContinue(messageSize, packetCount, nextPacket, txSID);
            }
            else
            {


                // All eight data bytes are appended whatever the frame's DataLength, so short
                // frames add their unused bytes too.
                msgMem.WriteByte(message.data1);
                msgMem.WriteByte(message.data2);
                msgMem.WriteByte(message.data3);
                msgMem.WriteByte(message.data4);
                msgMem.WriteByte(message.data5);
                msgMem.WriteByte(message.data6);
                msgMem.WriteByte(message.data7);
                msgMem.WriteByte(message.data8);

                // When TimeoutIsError is false, the state stays open and keeps collecting frames
                // from any number of senders.
                if (context.TimeoutIsError)
                    StateWorkComplete = true;
            }
            return true;
        }
    }
}
