namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
{
    /// <summary>
    /// Values are command codes, not ordinals; members are not in numeric order, so keep every
    /// explicit value.
    /// </summary>
    public enum CCPActions
    {
        /// <summary>
        /// 255 marks a command return message and lies apart from the other codes.
        /// </summary>
        CCPActionCommandReturnMessage = 255,
        CCPActionConnect			= 1,
        CCPActionGetSeed			= 0x12,	// 18
        CCPActionUnlock				= 0x13,	// 19
        CCPActionSetMTA				= 2,
        CCPActionDnLoad				= 3,
        CCPActionDnLoad6			= 0x23,
        CCPActionUpload				= 4,
        CCPActionDisconnect			= 7,
        CCPActionActionService		= 0x21,
        CCPActionClearMemory		= 0x10,
        CCPActionProgram6			= 0x22,
        CCPActionProgram			= 0x18,	//24
   }
}

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter.CANManager
{
    /// <summary>
    /// The CCP command codes of <see cref="CCPActions"/> under the names the CCP states use.
    /// </summary>
    public enum CCPActionTypes : byte
    {
        CCPCommandConnect = (byte)CCPActions.CCPActionConnect,
        CCPCommandSetMemoryPointer = (byte)CCPActions.CCPActionSetMTA,
        CCPCommandCompressed = (byte)CCPActions.CCPActionDnLoad,
        CCPCommandUpload = (byte)CCPActions.CCPActionUpload,
        CCPCommandDisconnect = (byte)CCPActions.CCPActionDisconnect,
        CCPCommandDownloadProgramming = (byte)CCPActions.CCPActionClearMemory,
        CCPCommandGetSeed = (byte)CCPActions.CCPActionGetSeed,
        CCPCommandUnlock = (byte)CCPActions.CCPActionUnlock,
        CCPCommandProgramCompressed = (byte)CCPActions.CCPActionProgram,
        CCPCommandPrepareTransfer = (byte)CCPActions.CCPActionActionService,
        CCPCommandProgramTransfer = (byte)CCPActions.CCPActionProgram6,
        CCPCommandTransfer = (byte)CCPActions.CCPActionDnLoad6,
        CCPCommandReturnMessage = (byte)CCPActions.CCPActionCommandReturnMessage,
    }

    /// <summary>
    /// Marks the data byte that follows the last payload byte of a transfer.
    /// </summary>
    public enum CCPSentDataIndications : byte
    {
        DataIndicationEndOfData = 0xFF,
    }

    /// <summary>
    /// Connect mode sent in the first data byte of a CCP Connect.
    /// </summary>
    public enum CCPConnectMode : byte
    {
        CCPConnectNormal = 0,
    }

    /// <summary>
    /// Identification type sent in the second data byte of a CCP Connect.
    /// </summary>
    public enum CCPIdentTypes : byte
    {
        IDENTODifference = 0,
    }
}
