/*
 * Base for the CCP states. It packs a command code, a rolling counter and six data bytes into an
 * eight-byte extended CAN frame, and unpacks a reply into a packet ID, a return code, a counter
 * and five payload bytes. Each reply is matched against the inherited WorkItems entry at
 * verifyCount, so replies must arrive in the order the work items were added. A reply passes only
 * if it is a command return with code 0 whose echoed counter equals the one sent.
 */
using System;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    internal abstract class CCPState : CANProcessState
    {
        /// <summary>
        /// Each state instance has its own counter, so every new state numbers its commands from 1;
        /// the byte wraps from 255 back to 0.
        /// </summary>
        Byte commandCounter;
        /// <summary>
        /// Index into WorkItems of the sent frame that the next reply is checked against; only a
        /// passing reply advances it.
        /// </summary>
        Int32 verifyCount;

        public override bool VerifyWorkItem(CANProcessContext context, EFFMessage message)
        {
            // The expected command is rebuilt from the sent frame so that its counter can be
            // compared with the reply's.
            EFFMessage expected = WorkItems[verifyCount];
            CommandReceiveObject expectedCro = this.CreateCROFromCAN(expected);
            DataTransmissionObject dto = this.CreateDTOFromCAN(message);
            return GetResponseInternal(context, ref expectedCro, ref  dto);
        }
        public void PrepareCommand(CommandReceiveObject cro, Byte actionCode)
        {
            cro.CommandCode = actionCode;
            // Pre-increment, so the first command of a state carries counter 1.
            cro.CommandCounter = ++commandCounter;
        }
        public EFFMessage PrepareCRO(CommandReceiveObject cro)
        {
            // Wire order is command code, counter, then CommandData[0] to [5], and
            // CreateCROFromCAN reads frames back in that same order; the bytes are copied, so
            // changing the CRO afterwards leaves this frame unchanged.
            return new EFFMessage()
            {
            ID = 0x0CFFF1F9,
            DataLength = 8,
            data1 = cro.CommandCode,
            data2 = cro.CommandCounter,
            data3 = cro.CommandData[0],
            data4 = cro.CommandData[1],
            data5 = cro.CommandData[2],
            data6 = cro.CommandData[3],
            data7 = cro.CommandData[4],
            data8 = cro.CommandData[5]
            };
        }
        public Boolean ReadResponseData(EFFMessage message, CANProcessContext context, System.IO.MemoryStream stream)
        {
            EFFMessage expected = WorkItems[verifyCount];
            CommandReceiveObject expectedCro = this.CreateCROFromCAN(expected);
            DataTransmissionObject dto = this.CreateDTOFromCAN(message);
            Boolean response = GetResponseInternal(context, ref expectedCro, ref  dto);  
            if (response)
            {
                // The byte count is the first data byte of the sent command, which upload commands
                // use for the requested length; for example, 2 copies DataPacket[0] and [1].
                stream.Write(dto.DataPacket, 0, expectedCro.CommandData[0]);
            }
            return response;
        }

        private bool GetResponseInternal(CANProcessContext context, ref CommandReceiveObject cro, ref DataTransmissionObject dto)
        {
            // Any failed check marks the work complete and leaves verifyCount unchanged, so the
            // same expected frame stays current.
            if (dto.DataPacketID != 255)
            {
                context.ErrorText = "Failed, did not receive a Command Return Message.";
                context.WorkComplete = true;
                return false;
            }
            if (dto.CommandReturn != 0)
            {
                context.WorkComplete = true;
                context.ErrorText =
                    string.Format("Failed, Command Return error code ({0}).", dto.CommandReturn);
                return false;
            }
            if (dto.CommandCounter != cro.CommandCounter)
            {
                context.WorkComplete = true;
                context.ErrorText = "Failed, Command Counter did not match.  Possibly using CAN with another IxtaTix application.";
                return false;
            }
            // Advances only after all three checks pass.
            verifyCount++;
            return true;
        }
        protected DataTransmissionObject CreateDTOFromCAN(EFFMessage message)
        {
            // The DTO has one data byte fewer than the CRO because the echoed counter occupies the
            // third byte.
            DataTransmissionObject dto = new DataTransmissionObject()
            {
                DataPacketID = message.data1,
                CommandReturn = message.data2,
                CommandCounter = message.data3
            };
            dto.DataPacket[0] = message.data4;
            dto.DataPacket[1] = message.data5;
            dto.DataPacket[2] = message.data6;
            dto.DataPacket[3] = message.data7;
            dto.DataPacket[4] = message.data8;
            return dto;
        }
        protected CommandReceiveObject CreateCROFromCAN(EFFMessage sentMessage)
        {
            CommandReceiveObject pcro = new CommandReceiveObject()
            {
                CommandCode = sentMessage.data1,
                CommandCounter = sentMessage.data2
            };
            pcro.CommandData[0] = sentMessage.data3;
            pcro.CommandData[1] = sentMessage.data4;
            pcro.CommandData[2] = sentMessage.data5;
            pcro.CommandData[3] = sentMessage.data6;
            pcro.CommandData[4] = sentMessage.data7;
            pcro.CommandData[5] = sentMessage.data8;
            return pcro;
        }


    }

}
