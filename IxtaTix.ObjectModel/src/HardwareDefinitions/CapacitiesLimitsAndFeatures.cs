namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    /// <summary>
    /// Plain settable limits and flags with no range checks. Anything left unset keeps the language
    /// default of 0 or false, which reads as a zero limit or an unsupported feature.
    /// </summary>
    public class CapacitiesLimitsAndFeatures
    {
        #region Capacities & Limits
        /// <summary>
        /// Size of user memory, i.e. NVMemory + ETFS + ETFS Flash.
        /// </summary>
        public uint UserMemoryLimit { get; set; }
        /// <summary>
        /// Number of Data Logger instances supported.
        /// </summary>
        public int DataLoggerInstanceLimit { get; set; }
        #endregion Capacities & Limits

        #region Feature Support
        /// <summary>
        /// The Control Application, a.k.a. CCM, supports Activities.
        /// </summary>
        public bool SupportsActivities { get; set; }
        /// <summary>
        /// The Control Application, a.k.a CCM, supports scripting
        /// </summary>
        public bool SupportsScripting { get; set; }
        /// <summary>
        /// The message router supports the standard Logger features such as:
        /// timestamps in nanosecond resolution, logger file modification tracking, archiving, custom file extensions.
        /// </summary>
        public bool SupportsStandardLogger { get; set; }
        /// <summary>
        /// The message router/flash variable server supports String variables.  
        /// Most latch script platforms support string variables.
        /// </summary>
        public bool SupportsStringVariables { get; set; }
        /// <summary>
        /// The message router/logger supports advanced logger file properties, such as archive script, archive save, data type, etc.
        /// </summary>
        public bool SupportsLoggerFileProperties { get; set; }
        public bool SupportsSurvivesUpgradeVariables { get; set; }
        #endregion Feature Support

    }
}
