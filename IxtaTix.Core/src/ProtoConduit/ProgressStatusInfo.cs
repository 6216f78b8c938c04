namespace IxtaTix.Core.ProtoConduit
{
    /// <summary>
    /// A class that combines the current progress amount and a description of the 
    /// operation.
    /// </summary>
    public class ProgressStatusInfo
    {
        /// <summary>
        /// Gets/Sets the percent complete the operation is at.
        /// </summary>
        public int Percent { get; set; }

        /// <summary>
        /// Gets/Sets the description of the current operation.
        /// </summary>
        public string Description { get; set; }
    }
}
