using System;
using System.Collections.Generic;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager.CCPStates
    {
    /// <summary>
    /// This state handles getting the size of the data so the method can finish the transfer
    /// </summary>
    class CCPStateBeginDownloadSize : CCPState
        {
        private int downloadSize;

        /// <summary>
        /// Gets the next state
        /// </summary>
        /// <param name="canProcessContext"></param>
        /// <returns></returns>
        public override CANProcessState GetNextState(CANProcessContext canProcessContext)
            {
            // The total size read here bounds the remaining download.
            return new CCPStateContinueDownload(downloadSize);
            }

        /// <summary>
        /// Gets the work items
        /// </summary>
        /// <param name="canProcessContext"></param>
        /// <returns></returns>
        public override System.Collections.Generic.List<EFFMessage> GetWorkItems(CANProcessContext canProcessContext)
            {
            CommandReceiveObject cro = new CommandReceiveObject();
            PrepareCommand(cro, 0x04);
            // The first command data byte requests a 4-byte upload.
            cro.CommandData[0] = 0x04;
            WorkItems.Add(PrepareCRO(cro));
            return WorkItems;
            }

        /// <summary>
        /// Performs verification of items returned from CAN
        /// </summary>
        /// <param name="canProcessContext"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public override bool VerifyWorkItem(CANProcessContext canProcessContext, EFFMessage message)
            {
            var success = base.VerifyWorkItem(canProcessContext, message);
            if (success)
                {
                var dataTransmission = CreateDTOFromCAN(message);
                // The size bytes are also written to the output, following the type bytes.
                canProcessContext.ReceiveIndex += 4;
                canProcessContext.ReceiveMessages[0].Write(dataTransmission.DataPacket, 0, 4);

                // The size is read in machine byte order (little-endian on Windows), unlike the
                // big-endian address fields.
                downloadSize = BitConverter.ToInt32(dataTransmission.DataPacket, 0);
                return true;
                }

            return false;
            }
        }
    }
