/*
 * Reads totalDownloadSize bytes from the device with upload commands of at most five bytes each.
 * Each verified reply's payload is copied into the first receive stream, and then the session
 * disconnects.
 */
using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
{
    class CCPStateContinueDownload : CCPState
    {
        private Int32 totalDownloadSize;

        public CCPStateContinueDownload(Int32 downloadSize)
            : base()
        {
            totalDownloadSize = downloadSize;
        }

        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
        {
            return new CCPStateDisconnect();
        }

        public override List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
        {
            // If ReceiveIndex already reaches the total, or the total is zero, no upload frames
            // are built.
            while (canProcessContext.ReceiveIndex < totalDownloadSize)
            {
                CommandReceiveObject transfer_cro = new CommandReceiveObject();
                PrepareCommand(transfer_cro, (byte)CCPActionTypes.CCPCommandUpload);
                // Five is the payload size of one reply. For example, 12 bytes from index 0 gives
                // uploads of 5, 5 and 2.
                Int32 bytesToDownload = 5;
                if ((canProcessContext.ReceiveIndex + bytesToDownload) > totalDownloadSize)
                {
                    bytesToDownload = totalDownloadSize - canProcessContext.ReceiveIndex;
                }
                transfer_cro.CommandData[0] = (byte)(bytesToDownload);
                //Add these bytes to the receive index
                canProcessContext.ReceiveIndex += bytesToDownload;
                WorkItems.Add(PrepareCRO(transfer_cro));
            }
            return WorkItems;
        }
        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
        {
            // On failure, the message set by the base check is replaced with a single out-of-sync
            // error.
            if (!this.ReadResponseData(message, canProcessContext, canProcessContext.ReceiveMessages[0]))
            {
                canProcessContext.WorkComplete = true;
                canProcessContext.ErrorText = "Download Out of Sync";
                return false;
            }
            return true;
        }
    }
}
