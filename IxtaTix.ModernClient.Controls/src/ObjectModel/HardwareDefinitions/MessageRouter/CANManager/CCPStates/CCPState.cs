using System.IO;
using System.Diagnostics;

using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
    {
    /// <summary>
    /// Base class for states in CCP State Machine
    /// </summary>
    abstract class CCPState : CANProcessState
        {
        /// <summary>
        /// The counter is static, so it is shared by all states and processes and wraps from 255 to
        /// 0. Replies are matched against it.
        /// </summary>
        private static byte commandCounter = 0;
        /// <summary>
        /// Replies must arrive in the order sent. Each success advances to the next sent message.
        /// </summary>
        private int verifyCount = 0;

        /// <summary>
        /// Verifies the work items returned from CAN
        /// </summary>
        /// <param name="context">the CCP Process Context</param>
        /// <param name="message">The work item to verify</param>
        /// <returns>Whether or not the item succeded</returns>
        public override bool VerifyWorkItem(CANProcessContext context, EFFMessage message)
            {
            //Verify there was a response
            var sentMessage = WorkItems[verifyCount];

            // The counter and length are recovered from the sent frame rather than stored state.
            var reply = CreateCROFromCAN(sentMessage);
            var dataTransmission = CreateDTOFromCAN(message);
            return GetResponseInternal(context, ref reply, ref dataTransmission);
            }

        /// <summary>
        /// Prepares the command object for transmission
        /// </summary>
        /// <param name="cro">The command object</param>
        /// <param name="actionCode">The code for the type of command</param>
        public void PrepareCommand(CommandReceiveObject cro, byte actionCode)
            {
            cro.CommandCode = actionCode;
            cro.CommandCounter = ++commandCounter;
            }

        /// <summary>
        /// Prepares a command receive object for transmission to CAN
        /// </summary>
        /// <param name="cro">The command receive to prepare</param>
        /// <returns>The message converted to a standard CAN message</returns>
        public EFFMessage PrepareCRO(CommandReceiveObject cro)
            {
            // Every command goes out on the same extended identifier with all 8 data bytes.
            EFFMessage message = new EFFMessage()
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

            return message;
            }

        /// <summary>
        /// Reads a message containing up to 5 bytes of data, and writes the data to the memory stream
        /// </summary>
        /// <param name="message">The CAN message received</param>
        /// <param name="context">The current context</param>
        /// <param name="stream">the stream that will receive the data</param>
        /// <returns></returns>
        public bool ReadResponseData(EFFMessage message, CANProcessContext context, MemoryStream stream)
            {
            //Verify there was a response
            var sentMessage = WorkItems[verifyCount];

            var reply = CreateCROFromCAN(sentMessage);
            var dataTransmission = CreateDTOFromCAN(message);
            var result = GetResponseInternal(context, ref reply, ref dataTransmission);
            // The first command data byte gives the requested length, at most 5. Writing 6 or more
            // would overrun the 5-byte packet.
            if (result)
                stream.Write(dataTransmission.DataPacket, 0, reply.CommandData[0]);

            return result;
            }

        /// <summary>
        /// Checks a CAN reply to see if we got a valid command return
        /// </summary>
        /// <param name="context">the work context</param>
        /// <param name="cro">the command</param>
        /// <param name="dto">The response</param>
        /// <returns>Returns true if the response is valid</returns>
        private bool GetResponseInternal(CANProcessContext context, ref CommandReceiveObject cro, ref DataTransmissionObject dto)
            {
            // Three checks run in order: the packet must be a command return, it must carry no
            // error, and its counter must echo the command's.
            if (dto.DataPacketID != 0xFF)
                {
                context.ErrorText = "Failed, did not receive a Command Return Message.";
                context.WorkComplete = true;
                return false;
                }
            else if (dto.CommandReturn != 0)
                {
                context.WorkComplete = true;
                context.ErrorText = string.Format("Failed, Command Return error code ({0}).", dto.CommandReturn);
                return false;
                }
            else if (dto.CommandCounter != cro.CommandCounter)
                {
                context.WorkComplete = true;
                context.ErrorText = "Failed, Command Counter did not match.  Possibly using CAN with another IxtaTix application.";
                return false;
                }

            // The index advances only on success. A failure ends the process, so the index is
            // never retried.
            verifyCount++;

            return true;

            }

        /// <summary>
        /// Converts a CAN Message to a DataTransmissionObject class
        /// </summary>
        /// <param name="message">The CCP compatible CAN message</param>
        /// <returns>The office formatted data object</returns>
        protected DataTransmissionObject CreateDTOFromCAN(EFFMessage message)
            {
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

        /// <summary>
        /// Converts a CAN Messages to a CommandReceiveObject
        /// </summary>
        /// <param name="sentMessage">The CCP compatible CAN Message</param>
        /// <returns>The resulting class representing the data</returns>
        protected CommandReceiveObject CreateCROFromCAN(EFFMessage sentMessage)
            {
            CommandReceiveObject cro = new CommandReceiveObject()
            {
                CommandCode = sentMessage.data1,
                CommandCounter = sentMessage.data2
            };

            cro.CommandData[0] = sentMessage.data3;
            cro.CommandData[1] = sentMessage.data4;
            cro.CommandData[2] = sentMessage.data5;
            cro.CommandData[3] = sentMessage.data6;
            cro.CommandData[4] = sentMessage.data7;
            cro.CommandData[5] = sentMessage.data8;

            return cro;
            }
        }
    }
