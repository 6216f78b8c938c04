namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// A Structure to describe a file.
    /// </summary>
    public struct FileDefinition
    {
        /// <summary>
        /// The File Name
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// The Path in which to install this file.
        /// </summary>
        public string TarPath { get; set; }

        /// <summary>
        /// The File itself.
        /// </summary>
        public byte[] File { get; set; }
    }
}
