/*
 * Splits the pending transmit buffer into CCP frames of six data bytes each, advancing the
 * TransmitIndex held in the shared context. It ends with a zero-count closing frame and then moves
 * on to CCPStateBeginDownloadType.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    internal class CCPStateContinueTransmit : CCPState
    {
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            return new CCPStateBeginDownloadType();
        }

        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            var message = canProcessContext.TransmitMessage.ToArray();
            // Starts wherever TransmitIndex already stands; an empty buffer skips the loop and
            // sends only the closing frame.
            while (canProcessContext.TransmitIndex < canProcessContext.TransmitMessage.Length)
            {
                var cro = new CommandReceiveObject();
                this.PrepareCommand(cro, 0x23);
                var bytes = 0;
                for (var i = 0; i < 6; ++i)
                {
                    byte b = 0xFF;
                    // Positions past the end are padded with 0xFF, but TransmitIndex still
                    // advances by six per frame, so after the loop it can sit up to five past
                    // Length.
                    if (canProcessContext.TransmitIndex < canProcessContext.TransmitMessage.Length)
                    {
                        bytes++;
                        b = message[canProcessContext.TransmitIndex];
                    }

                    cro.CommandData[i] = b;
                    canProcessContext.TransmitIndex++;
                }

                // A short final chunk becomes command 0x03, with its byte count in byte 0 and the
                // data shifted one place right. For example, 8 bytes b0..b7 give a full 0x23 frame
                // of b0..b5, then a 0x03 frame of 2, b6, b7, FF, FF, FF. The byte pushed out of
                // the last slot is always padding here.
                if (bytes < 6)
                {
                    cro.CommandCode = 0x03;
                    cro.CommandData[5] = cro.CommandData[4];
                    cro.CommandData[4] = cro.CommandData[3];
                    cro.CommandData[3] = cro.CommandData[2];
                    cro.CommandData[2] = cro.CommandData[1];
                    cro.CommandData[1] = cro.CommandData[0];
                    cro.CommandData[0] = (byte)bytes;
                }

                this.WorkItems.Add(this.PrepareCRO(cro));
            }

            // When Length is a multiple of six every frame is full, so this zero-count 0x03 frame
            // is what marks the end.
            var finishdown = new CommandReceiveObject();
            finishdown.CommandData[0] = 0x00;
            this.PrepareCommand(finishdown, 0x03);
            this.WorkItems.Add(this.PrepareCRO(finishdown));
            return this.WorkItems;
        }
    }
}
