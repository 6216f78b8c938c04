/*
 * Starts a download. It resets ReceiveIndex to 0 and sends one command with code 0x04 and first
 * data byte 4. On a valid reply it appends the reply's first four data bytes to
 * ReceiveMessages[0], then moves on to CCPStateBeginDownloadSize.
 */
using System;
using System.Collections.Generic;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
    {
    class CCPStateBeginDownloadType : CCPState
        {
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
            {
            return new CCPStateBeginDownloadSize();
            }

        public override System.Collections.Generic.List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
            {
            //Revert to file location 0
            canProcessContext.ReceiveIndex = 0;

            CommandReceiveObject cro = new CommandReceiveObject();
            PrepareCommand(cro, 0x04);
            cro.CommandData[0] = 0x04;
            WorkItems.Add(PrepareCRO(cro));
            return WorkItems;
            }

        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
            {
            // The base check rejects a reply with the wrong packet id, a nonzero return code or a
            // mismatched counter, and sets ErrorText and WorkComplete.
            var success = base.VerifyWorkItem(canProcessContext, message);
            if (success)
                {
                var dataTransmission = CreateDTOFromCAN(message);

                // ReceiveIndex moves by the four bytes written, so the later download states count
                // them toward the total size.
                canProcessContext.ReceiveIndex += 4;
                canProcessContext.ReceiveMessages[0].Write(dataTransmission.DataPacket, 0, 4);

                uint type = BitConverter.ToUInt32(dataTransmission.DataPacket, 0);
                return true;
                }

            return false;
            }
        }
    }
