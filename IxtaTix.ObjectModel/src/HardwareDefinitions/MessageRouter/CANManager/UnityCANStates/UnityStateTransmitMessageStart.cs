/*
 * Starts sending TransmitMessage on the CAN bus and picks a path by its length. A message of up to
 * 8 bytes goes out as one frame and leads straight to UnityStateReceiveMessageStart. A longer one
 * is padded to a multiple of 7 in the constructor and announced with a 0x10 control frame carrying
 * size, packet count and queue size. After a 0x11 reply sets the burst size and first packet, it
 * is handed on to UnityCANStateMultipacketSendContinue. GetWorkItems also sets TimeoutIsError,
 * which UnityStateReceiveMessageStart reads later.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.UnityCANStates
{
    internal class UnityStateTransmitMessageStart : UnityCANState
    {
        Int32 sizeOfMessageData;
        byte packetCount;
        byte queueSize;
        byte nextPacket;

        /// <summary>
        /// Padding here, before GetWorkItems runs, means the size and packet count computed there
        /// already include the fill bytes.
        /// </summary>
        public UnityStateTransmitMessageStart(CANProcessContext canProcessContext)
        {
            if (canProcessContext.TransmitMessage.Length > 8)
            {
                // A 20-byte message gives remainder 6, so one 0xFF is written, the length becomes
                // 21, and GetWorkItems counts 21 / 7 = 3 packets. A 21-byte message gets no
                // padding.
                Int32 remaindersOfPacket = (Int32)canProcessContext.TransmitMessage.Length % 7;
                if (remaindersOfPacket != 0)
                {
                    canProcessContext.TransmitMessage.Seek(0, System.IO.SeekOrigin.End);
                    for (int ctr = 0; ctr < 7 - remaindersOfPacket; ctr++)
                        canProcessContext.TransmitMessage.WriteByte(0xFF);
                }
                // The position goes back to 0 so later reads start at the first byte; the send
                // state also sets its own position for each burst.
                canProcessContext.TransmitMessage.Position = 0;
            }
        }


        /// <summary>
        /// Passes along the queueSize and nextPacket recorded by VerifyWorkItem; before a 0x11
        /// reply arrives, they are still 0.
        /// </summary>
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            if (canProcessContext.TransmitMessage.Length > 8)
            {
                return new UnityCANStateMultipacketSendContinue(sizeOfMessageData, packetCount, queueSize, nextPacket);
            }
            else return new UnityStateReceiveMessageStart();
        }

        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {


            // TimeoutIsError is false only when the first byte equals the discovery request's type
            // id. That keeps UnityStateReceiveMessageStart open to collect frames instead of
            // finishing on the first one.
            canProcessContext.TimeoutIsError = 
                canProcessContext.TransmitMessage.ToArray()[0] != 
                IxtaTix.ObjectModel.Unity.UnityHeaders.UnityDiscoveryRequest.UnityDiscoveryRequestClass.UnityTypeID;

            // A message of exactly 8 bytes still takes the single-frame branch.
            if(canProcessContext.TransmitMessage.Length > 8)
            {
                // send multipacket transmit request here.
                // and set Workcomplete to false
                this.sizeOfMessageData = (Int32)canProcessContext.TransmitMessage.Length;
                // The division is exact because the constructor padded the length to a multiple of
                // 7.
                this.packetCount = (byte)(sizeOfMessageData / 7);
                this.queueSize = 0xFF;

                EFFMessage Message = new EFFMessage();
                Message.ID = 485228793; // transmit target messages to target controller
                Message.DataLength = 8;
                Message.data1 = 0x10;
                // The size goes low byte first into data2 and data3, so a 21-byte message sends
                // 0x15 and then 0x00.
                Message.data2 = (byte)(sizeOfMessageData & 0xFF);
                Message.data3 = (byte)(sizeOfMessageData >> 8); ;
                Message.data4 = packetCount;
                Message.data5 = queueSize;
                Message.data6 = UnityCANState.UnityPGNBytes[0];
                Message.data7 = UnityCANState.UnityPGNBytes[1];
                Message.data8 = 0;
                this.WorkItems.Add(Message);
                // The state stays unfinished until VerifyWorkItem sees the 0x11 reply.
                StateWorkComplete = false;
            }
            else
            {
                this.StateWorkComplete = true;
                // send a normal 8 byte CAN message
                EFFMessage Message = new EFFMessage();
                Message.ID = 216989945;
                // DataLength keeps the real length, while Array.Resize zero-fills the buffer to 8
                // so data1 to data8 can always be read. A 5-byte message sends its bytes 6 to 8 as
                // zero.
                Message.DataLength = (byte)canProcessContext.TransmitMessage.Length;

                Byte[] buffer = canProcessContext.TransmitMessage.ToArray();
                Array.Resize(ref buffer, 8);

                Message.data1 = buffer[0];
                Message.data2 = buffer[1];
                Message.data3 = buffer[2];
                Message.data4 = buffer[3];
                Message.data5 = buffer[4];
                Message.data6 = buffer[5];
                Message.data7 = buffer[6];
                Message.data8 = buffer[7];
                this.WorkItems.Add(Message);
            }

            return WorkItems;
        }

        public override bool VerifyWorkItem(CANProcessContext context, EFFMessage message)
        {
            Int32 pgn = ((Int32)message.ID & 0xFFFF00) >> 8;

            // Only a 0x11 control frame finishes this state; its data2 and data3 are the burst
            // size and first packet that the receiver asks for.
            if ((pgn >> 8) == 0xEC && message.data1 == 0x11)
            {
                this.queueSize = message.data2;
                this.nextPacket = message.data3;
                StateWorkComplete = true;
            }

            return true;
        }
    }
}
