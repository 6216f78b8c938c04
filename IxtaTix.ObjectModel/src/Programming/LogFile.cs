using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming
{
    /// <summary>
    /// Object that defines the Log File entries can be logged into
    /// </summary>
    public class LogFile : EntityBase
    {
        /// <summary>
        /// Entity class name for LogFile
        /// </summary>
        public static readonly EntityClass LogFileClass = new EntityClass("LogFile") { LegacyName = "LogFile" };
        /// <summary>
        /// Path and filename for the logged file
        /// </summary>
        public static readonly EntityProperty FileNameProperty = new EntityProperty(100, "FileName");
        /// <summary>
        /// Max file size for the log before it rotates
        /// </summary>
        public static readonly EntityProperty MaxFileSizeProperty = new EntityProperty(101, "MaxFileSize") { MinValue = 0, MaxValue = 32767};
        /// <summary>
        /// How often to log data
        /// </summary>
        public static readonly EntityProperty FrequencyProperty = new EntityProperty(102, "Frequency");
        /// <summary>
        /// A list of variables to log in the file
        /// </summary>
        public static readonly EntityProperty VariablesProperty = new EntityProperty(103, "Variables");

        /// <summary>
        /// Constructs a new <see cref="LogFile"/>.
        /// </summary>
        public LogFile()
        {
            // The constructor seeds the collection and file name so a new LogFile reads back an
            // empty list and an empty path rather than whatever GetValue returns for an unset
            // property.
            Variables = new EntityCollection<LogVariable>();
            FileName = string.Empty;
        }

        /// <summary>
        /// Path and filename for the logged file
        /// </summary>
        public string FileName
        {
            get { return GetValue<string>(FileNameProperty); }
            // Every setter passes false as the third argument to SetValue; its meaning is defined
            // in EntityBase, so keep it consistent across these properties.
            set { SetValue(FileNameProperty, value, false); }
        }

        /// <summary>
        /// How often to log data
        /// </summary>
        public int Frequency
        {
            // Frequency is not given in the constructor, so a new LogFile reads back whatever
            // GetValue yields for an int property that was never set.
            get { return GetValue<int>(FrequencyProperty); }
            set { SetValue(FrequencyProperty, value, false); }
        }

        /// <summary>
        /// Max file size for the log before it rotates
        /// </summary>
        public int MaxFileSize
        {
            // The property definition declares MinValue 0 and MaxValue 32767; this getter and
            // setter apply no range check of their own.
            get { return GetValue<int>(MaxFileSizeProperty); }
            set { SetValue(MaxFileSizeProperty, value, false); }
        }

        /// <summary>
        /// A list of variables to log in the file
        /// </summary>
        public EntityCollection<LogVariable> Variables
        {
            // Assigning a new collection replaces the stored list as a whole.
            get { return GetValue<EntityCollection<LogVariable>>(VariablesProperty); }
            set { SetValue(VariablesProperty, value, false); }
        }
    }
}
