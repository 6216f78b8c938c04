/*
 * Sends the data packets of a multipacket CAN transfer in bursts, one burst per run of the state.
 * Each burst reads queueSize 7-byte slices of TransmitMessage, starting at packet nextPacket, tags
 * each slice with its sequence number and returns the frames as work items. VerifyWorkItem then
 * watches the replies. While packets remain, it waits for a 0x11 control frame that sets up the
 * next burst and returns this same instance as the next state. Once the last packet is covered, it
 * waits for 0x13 and moves on to UnityStateReceiveMessageStart. Until a matching reply arrives,
 * nextState stays null.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Unity.UnityData;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.UnityCANStates
{
    internal class UnityCANStateMultipacketSendContinue : UnityCANState
    {

        private Int32 sizeOfMessageData;
        private byte packetCount;
        private byte queueSize;
        private byte nextPacket;
        private UnityCANState nextState;

        public UnityCANStateMultipacketSendContinue(Int32 sizeOfMessageData, byte packetCount, byte queueSize, byte nextPacket)
        {
            this.sizeOfMessageData = sizeOfMessageData;
            this.packetCount = packetCount;
            this.queueSize = queueSize;
            this.nextPacket = nextPacket;
        }


        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            return nextState;
        }

        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            // Packet numbers start at 1, so packet 4 begins at byte (4 - 1) * 7 = 21 of the padded
            // message.
            canProcessContext.TransmitMessage.Position = (nextPacket - 1) * 7;
            // A later burst runs this same state again, so the packets and the finished flag of
            // the earlier burst are cleared.
            this.WorkItems.Clear();
            this.StateWorkComplete = false;

            for (Int32 ndx = 0; ndx < this.queueSize; ndx++)
            {
                EFFMessage Message = new EFFMessage();
                Message.ID = 485163257; // transmit target messages to target controller
                Message.DataLength = 8;
                // data1 carries the packet's sequence number and data2 to data8 its seven payload
                // bytes. With nextPacket 4 and queueSize 2, the two frames are numbered 4 and 5.
                Message.data1 = (byte)(nextPacket + ndx);
                Message.data2 = (byte)canProcessContext.TransmitMessage.ReadByte();
                Message.data3 = (byte)canProcessContext.TransmitMessage.ReadByte();
                Message.data4 = (byte)canProcessContext.TransmitMessage.ReadByte();
                Message.data5 = (byte)canProcessContext.TransmitMessage.ReadByte();
                Message.data6 = (byte)canProcessContext.TransmitMessage.ReadByte();
                Message.data7 = (byte)canProcessContext.TransmitMessage.ReadByte();
                Message.data8 = (byte)canProcessContext.TransmitMessage.ReadByte();
                this.WorkItems.Add(Message);
            }

            return WorkItems;
        }

        public override bool VerifyWorkItem(CANProcessContext context, EFFMessage message)
        {

            // Keeps bits 8 to 23 of the ID. The later pgn >> 8 leaves bits 16 to 23, so an ID of
            // 0x18ECF900 gives 0xECF9 here and then 0xEC.
            Int32 pgn = ((Int32)message.ID & 0xFFFF00) >> 8;


            // Take packetCount 3 and nextPacket 1. A queueSize of 2 gives 3 <= 3, so packet 3 is
            // still owed and another 0x11 is awaited. A queueSize of 3 gives 4 > 3, so the whole
            // message has gone out and 0x13 is awaited.
            if (nextPacket + queueSize <= packetCount)
            {
                if ((pgn >> 8) == 0xEC && message.data1 == 0x11)
                {
                    // The reply's data2 and data3 become the burst size and the first packet
                    // number used by the next GetWorkItems call.
                    this.queueSize = message.data2;
                    this.nextPacket = message.data3;
                    StateWorkComplete = true;
                    nextState = this;
                }
            }
            else
            {
                if ((pgn >> 8) == 0xEC && message.data1 == 0x13)
                {
                    StateWorkComplete = true;
                    // A new receive state starts listening for the answer to the message just
                    // sent.
                    this.nextState = new UnityStateReceiveMessageStart();
                }
            }


            // Every reply is accepted; a frame other than the expected control frame simply leaves
            // the state unfinished.
            return true;
        }


    }
}
