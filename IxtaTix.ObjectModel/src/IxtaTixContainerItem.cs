namespace IxtaTix.ObjectModel
{
    /// <summary>
    /// IxtaTix container item
    /// </summary>
    public class IxtaTixContainerItem
    {
        /// <summary>
        /// Gets or sets the channel name.
        /// </summary>
        public string ChannelName { get; set; }
        /// <summary>
        /// Gets or sets the file filter.
        /// </summary>
        public string FileFilter { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is downloaded.
        /// </summary>
        public bool IsDownloaded { get; set; }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description => $"{ChannelName} ({Version})";
    }
}
