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
