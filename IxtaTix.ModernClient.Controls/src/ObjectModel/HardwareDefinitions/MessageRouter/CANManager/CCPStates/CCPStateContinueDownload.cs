/*
 * Reads the rest of a download whose total size came from the state before. It sends one 0x04
 * command per block of up to five bytes until ReceiveIndex reaches the total. Each verified reply
 * is appended to ReceiveMessages[0], and the next state is CCPStateDisconnect.
 */
using System.Collections.Generic;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
    {
    class CCPStateContinueDownload : CCPState
        {
        private int totalDownloadSize;
        public CCPStateContinueDownload(int downloadSize)
            {
            this.totalDownloadSize = downloadSize;
            }

        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
            {
            return new CCPStateDisconnect();
            }

        public override System.Collections.Generic.List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
            {
            // ReceiveIndex moves when commands are built, not when replies come in. Example: a
            // total of 16 with the index at 8 gives request sizes 5 and 3.
            while (canProcessContext.ReceiveIndex < totalDownloadSize)
                {
                CommandReceiveObject cro = new CommandReceiveObject();
                PrepareCommand(cro, 0x04);

                int size = 5;
                if ((canProcessContext.ReceiveIndex + size) > totalDownloadSize)
                    size = totalDownloadSize - canProcessContext.ReceiveIndex;
                cro.CommandData[0] = (byte)size;

                canProcessContext.ReceiveIndex += size;
                WorkItems.Add(PrepareCRO(cro));
                }


            return WorkItems;
            }

        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
            {
            // ReadResponseData writes as many bytes as the sent command asked for in
            // CommandData[0]. On failure this message replaces the base error text.
            if (!ReadResponseData(message, canProcessContext, canProcessContext.ReceiveMessages[0]))
                {
                canProcessContext.WorkComplete = true;
                canProcessContext.ErrorText = "Download Out of Sync";
                return false;
                }

            return true;
            }
        }
    }
