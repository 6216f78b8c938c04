namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Direction of a Vector CAN signal, as held in the int MessageType of VectorCANRawItem and the
    /// mapped items: a Read signal is received from the bus, a Write signal is sent to it.
    /// </summary>
    public static class VectorMessageType
    {
        public const int Read = 0;
        public const int Write = 1;
    }
}
