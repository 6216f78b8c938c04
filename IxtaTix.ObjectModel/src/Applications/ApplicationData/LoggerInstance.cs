#region namespaces

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#endregion

namespace IxtaTix.ObjectModel.Applications.ApplicationData {
    /// <summary>
    /// Container for data logger instance definition data.
    /// </summary>
    public class LoggerInstance : EntityBase, IHasName {
        /// <summary>
        /// Name of the logger group and range in the task variable data.
        /// </summary>
        public const string LoggerGroupName = "Data Logging";

        #region Public Properties

        /// <summary>
        /// Whether to store the logger to a USB.
        /// </summary>
        public bool StoreOnUSB { get { return this.GetValue<bool>(StoreOnUSBProperty); } set { this.SetValue(StoreOnUSBProperty, value); } }

        /// <summary>
        /// Whether to include a time stamp in the header.
        /// </summary>
        public bool IncludeTimeStamp { get { return this.GetValue<bool>(IncludeTimeStampProperty); } set { this.SetValue(IncludeTimeStampProperty, value); } }

        /// <summary>
        /// Wheter to wrap the log.
        /// </summary>
        public bool WrapLog { get { return this.GetValue<bool>(WrapLogProperty); } set { this.SetValue(WrapLogProperty, value); } }

        /// <summary>
        /// The name of the logger instance.
        /// </summary>
        public string Name { get { return this.LoggerName; } set { this.LoggerName = value; } }

        /// <summary>
        /// The name of the logger instance.
        /// </summary>
        public string LoggerName {
            // Stored through the entity property store rather than a field, so the value takes
            // part in serialization and change tracking like every other property.
            get { return this.GetValue<string>(LoggerNameProperty); }
            // Setting the name also renames every virtual variable and event to
            // "<LoggerName>.<Member>" under the "Data Logging" group. For example, the name "Pump"
            // gives "Pump.NumberSamplesLogged" and "Pump.LoggerReady". The mapping objects must
            // already exist when this runs, which the constructor ensures.
            set {
                // The value must be stored before the default names are built, because the lines
                // below read LoggerName back through the getter.
                this.SetValue(LoggerNameProperty, value);
                NumberSamplesLogged.DefaultVariableName = LoggerName + ".NumberSamplesLogged";
                NumberSamplesLogged.DefaultGroupName = LoggerGroupName;
                ViewRecordNumber.DefaultVariableName = LoggerName + ".ViewRecordNumber";
                ViewRecordNumber.DefaultGroupName = LoggerGroupName;
                NumberEntries.DefaultVariableName = LoggerName + ".NumberEntries";
                NumberEntries.DefaultGroupName = LoggerGroupName;
                NumberRecords.DefaultVariableName = LoggerName + ".NumberRecords";
                NumberRecords.DefaultGroupName = LoggerGroupName;
                ExportPercentComplete.DefaultVariableName = LoggerName + ".ExportPercentComplete";
                ExportPercentComplete.DefaultGroupName = LoggerGroupName;

                // Events follow the same "<LoggerName>.<Member>" pattern as the variables, so a
                // rename keeps both sets matched to the logger.
                ViewEntryReady.DefaultEventName = LoggerName + ".ViewEntryReady";
                ViewEntryReady.DefaultGroupName = LoggerGroupName;
                ViewRecordReady.DefaultEventName = LoggerName + ".ViewRecordReady";
                ViewRecordReady.DefaultGroupName = LoggerGroupName;
                ExportError.DefaultEventName = LoggerName + ".ExportError";
                ExportError.DefaultGroupName = LoggerGroupName;
                ExportComplete.DefaultEventName = LoggerName + ".ExportComplete";
                ExportComplete.DefaultGroupName = LoggerGroupName;
                ClearComplete.DefaultEventName = LoggerName + ".ClearComplete";
                ClearComplete.DefaultGroupName = LoggerGroupName;
                LoggerReady.DefaultEventName = LoggerName + ".LoggerReady";
                LoggerReady.DefaultGroupName = LoggerGroupName;
            }
        }

        /// <summary>
        /// The data logger mode.
        /// </summary>
        public DataLoggerMode LoggerMode { get { return this.GetValue<DataLoggerMode>(LoggerModeProperty); } set { this.SetValue(LoggerModeProperty, value); } }

        /// <summary>
        /// The name of the data logger file.
        /// </summary>
        public string FileName { get { return this.GetValue<string>(FileNameProperty); } set { this.SetValue(FileNameProperty, value); } }

        /// <summary>
        /// The maximum size of each log file created.
        /// </summary>
        public uint MaxFileSize { get { return this.GetValue<uint>(MaxFileSizeProperty); } set { this.SetValue(MaxFileSizeProperty, value); } }

        /// <summary>
        /// Sample rate.
        /// </summary>
        public int Frequency { get { return this.GetValue<int>(FrequencyProperty); } set { this.SetValue(FrequencyProperty, value); } }

        /// <summary>
        /// Seconds between samples.
        /// </summary>
        public int SampleInterval { get { return this.GetValue<int>(SampleIntervalProperty); } set { this.SetValue(SampleIntervalProperty, value); } }

        /// <summary>
        /// Number of samples to keep in RAM before writing to FLASH, should be multiple of Logger Entries.
        /// </summary>
        public int SampleCount { get { return this.GetValue<int>(SampleCountProperty); } set { this.SetValue(SampleCountProperty, value); } }

        /// <summary>
        /// How many entries, (each entry has 'variable count' values), to store per file in FLASH.
        /// </summary>
        public int LogEntryCount { get { return this.GetValue<int>(LogEntryCountProperty); } set { this.SetValue(LogEntryCountProperty, value); } }

        /// <summary>
        /// Virtual variable which writes the number of samples taken in a given logger instance. Useful in the GUI when indicating to a user that they should press "Stop" on a logger.
        /// </summary>
        public VariableMappingEntityBaseSingle NumberSamplesLogged {
            // Holds the mapping object that receives the name derived in the LoggerName setter.
            // Replacing it drops that derived name until LoggerName is set again.
            get { return GetValue<VariableMappingEntityBaseSingle>(NumberSamplesLoggedProperty); }
            set { this.SetValue(NumberSamplesLoggedProperty, value); }
        }

        /// <summary>
        /// Virtual variable used to set a record number in a logger in order to display that record in the view* events. 
        /// Can be used to scroll through logs  viewing different records
        /// </summary>
        public VariableMappingEntityBaseSingle ViewRecordNumber {
            get { return GetValue<VariableMappingEntityBaseSingle>(ViewRecordNumberProperty); }
            set { this.SetValue(ViewRecordNumberProperty, value); }
        }

        /// <summary>
        /// Virtual variable that shows the number of entries taken in a record.  Can be used for a message to show operator how far along they are in logging
        /// </summary>
        public VariableMappingEntityBaseSingle NumberEntries {
            get { return GetValue<VariableMappingEntityBaseSingle>(NumberEntriesProperty); }
            set { this.SetValue(NumberEntriesProperty, value); }
        }

        /// <summary>
        /// Virtual variable that shows the number of records in the log.
        /// </summary>
        public VariableMappingEntityBaseSingle NumberRecords {
            get { return GetValue<VariableMappingEntityBaseSingle>(NumberRecordsProperty); }
            set { this.SetValue(NumberRecordsProperty, value); }
        }

        /// <summary>
        /// Virtual event that triggers when the DisplayEntry virtual variable is updated. Its a notice to the GUI to show the user the desired entry in the log.
        /// </summary>
        public EventMappingEntitySingle ViewEntryReady {
            // Holds the event mapping that receives the name derived in the LoggerName setter.
            // Replacing it drops that derived name until LoggerName is set again.
            get { return GetValue<EventMappingEntitySingle>(ViewEntryReadyProperty); }
            set { this.SetValue(ViewEntryReadyProperty, value); }
        }

        /// <summary>
        /// Virtual event that triggers when the DisplayRecord virtual variable is updated. Its a notice to the GUI to show the user the desired record in the log.
        /// </summary>
        public EventMappingEntitySingle ViewRecordReady {
            get { return GetValue<EventMappingEntitySingle>(ViewRecordReadyProperty); }
            set { this.SetValue(ViewRecordReadyProperty, value); }
        }

        /// <summary>
        /// Virtual event that will trigger on an error event after executing a Logger.Export command.  Most likelyhood is the Logger.Export failed because there is no USB device present
        /// </summary>
        public EventMappingEntitySingle ExportError {
            get { return GetValue<EventMappingEntitySingle>(ExportErrorProperty); }
            set { this.SetValue(ExportErrorProperty, value); }
        }

        /// <summary>
        /// Virtual event that will trigger when the logger has successfully exported a log.
        /// </summary>
        public EventMappingEntitySingle ExportComplete {
            get { return GetValue<EventMappingEntitySingle>(ExportCompleteProperty); }
            set { this.SetValue(ExportCompleteProperty, value); }
        }

        /// <summary>
        /// Virtual event that triggers when the logger clears a Logger.  Can use this to notify operator the log was cleared
        /// </summary>
        public EventMappingEntitySingle ClearComplete {
            get { return GetValue<EventMappingEntitySingle>(ClearCompleteProperty); }
            set { this.SetValue(ClearCompleteProperty, value); }
        }

        /// <summary>
        /// Virtual event that triggers when the logger is ready to accept a Start event.  Use this to enable the 'Start' button in the GUI.
        /// </summary>
        public EventMappingEntitySingle LoggerReady {
            get { return GetValue<EventMappingEntitySingle>(LoggerReadyProperty); }
            set { this.SetValue(LoggerReadyProperty, value); }
        }

        /// <summary>
        /// List of variables to be logged.
        /// Valid date types = Int8, UInt8, Int16, UInt16, Int32, UInt32, Int64, UInt64, Single, Double, UTF8, Bytew, GUID, FULL
        /// Also accepts 'All' to imply all variables are to be logged.
        /// </summary>
        public EntityCollection<LoggerVariable> Variables { get { return this.GetValue<EntityCollection<LoggerVariable>>(VariablesProperty); } set { this.SetValue(VariablesProperty, value); } }

        /// <summary>
        /// True triggers the logger to write to memory when a falut occurrs in teh application. Works in conjunction with tasks settings as well.
        /// </summary>
        public bool StoreOnFault { get { return this.GetValue<bool>(StoreOnFaultProperty); } set { this.SetValue(StoreOnFaultProperty, value); } }

        /// <summary>
        /// Text header that is placed at the top of the log ot tell the user what is in the log.
        /// </summary>
        public string HeaderText { get { return this.GetValue<string>(HeaderTextProperty); } set { this.SetValue(HeaderTextProperty, value); } }

        /// <summary>
        /// String to denote what data and time forat should be used in an exported log.
        /// </summary>
        public string DateTimeFormat { get { return this.GetValue<string>(DateTimeFormatProperty); } set { this.SetValue(DateTimeFormatProperty, value); } }

        /// <summary>
        /// Which type of device to write out the destination log to, CSV or Binary on a USB.
        /// </summary>
        public DataLoggerOutputLocation OutputLocation { get { return this.GetValue<DataLoggerOutputLocation>(OutputLocationProperty); } set { this.SetValue(OutputLocationProperty, value); } }

        /// <summary>
        /// Virtual variable that is updated with the progress of the file export.
        /// </summary>
        public VariableMappingEntityBaseSingle ExportPercentComplete {
            get { return GetValue<VariableMappingEntityBaseSingle>(ExportPercentCompleteProperty); }
            set { this.SetValue(ExportPercentCompleteProperty, value); }
        }
        /// <summary>
        /// Estimated RAM usage of the logger instance.
        /// </summary>
        public long RamUsage {
            // Estimate in bytes: 16 bytes per sample plus 8 bytes per logged variable, times
            // SampleCount. For example, 10 variables and 1024 samples give (16 + 80) * 1024 =
            // 98,304. Returns -1 when Variables is null or an OverflowException is raised.
            get {
                try {
                    if (Variables != null) {
                        // The product is computed in int and then widened to long, so its range is
                        // that of int.
                        return (16 + 8 * Variables.Count) * SampleCount;
                    }
                } catch (OverflowException oX) {

                }
                return -1;
            }
        }

        /// <summary>
        /// Estimated flash memory usage of the logger instance.
        /// The amount of flash memory required is dependent on Frequency, SampleCount and 'variable count' attributes.
        /// Entry size = timestamp (2 bytes) + variable count * variable size + field separators. E.g. 2 + (8*x) + (1*x).
        /// Entry count = Sample count / variable count. E.g. 1024 / x.
        /// File size = entry size * entry count.
        /// Total = file size * entry count.
        /// </summary>
        public long FlashUsage {
            // Estimate in bytes: each entry adds 8 bytes to RamUsage, times LogEntryCount.
            // Continuing the RamUsage example, (98,304 + 8) * 180 = 17,696,160. Returns -1 when an
            // OverflowException is raised.
            get {
                try {
                    return (RamUsage + 8) * LogEntryCount;
                } catch (OverflowException oX) {

                }
                return -1;
            }
        }

        /// <summary>
        /// Estimated text log size (worst case).
        /// This estimate assumes that each byte uses 3 ASCII characters in a CSV file.
        /// </summary>
        public long TextLogSize {
            // Worst case of three text characters per stored byte. Continuing the example,
            // 17,696,160 * 3 = 53,088,480.
            get {
                try {
                    return FlashUsage * 3;
                } catch (OverflowException oX) {

                }
                return -1;
            }
        }

        #endregion Public Properties

        #region Fields

        /// <summary>
        /// The data logger instance class.
        /// </summary>
        public static readonly EntityClass LoggerInstanceClass = new EntityClass("DataLoggerInstance");

        /// <summary>
        /// Instance number based on listing of data logger instances.
        /// </summary>
        public static readonly InstanceNumberEntityProperty InstanceNumberProperty = new InstanceNumberEntityProperty(200, "InstanceNumber");

        /// <summary>
        /// The name of the logger
        /// </summary>

        public static readonly EntityProperty LoggerNameProperty = new EntityProperty(201, "LoggerName");

        /// <summary>
        /// The data logger mode.
        /// </summary>
        public static readonly EntityProperty LoggerModeProperty = new EntityProperty(202, "LoggerMode");

        /// <summary>
        /// The name of the data logger file.
        /// </summary>
        public static readonly EntityProperty FileNameProperty = new EntityProperty(203, "FileName");

        /// <summary>
        /// The maximum size of each log file created.
        /// </summary>
        public static readonly EntityProperty MaxFileSizeProperty = new EntityProperty(204, "MaxFileSize");

        /// <summary>
        /// Sampling rate.
        /// </summary>
        public static readonly EntityProperty FrequencyProperty = new EntityProperty(205, "Frequency");

        /// <summary>
        /// Seconds between samples.
        /// </summary>
        public static readonly EntityProperty SampleIntervalProperty = new EntityProperty(206, "SampleInterval");

        /// <summary>
        /// How many bytes of variable data to store in 1 sample entry for this instance.
        /// </summary>
        public static readonly EntityProperty SampleCountProperty = new EntityProperty(207, "SampleCount");

        /// <summary>
        /// How many entries to store per file in Flash for this instance.
        /// </summary>
        public static readonly EntityProperty LogEntryCountProperty = new EntityProperty(208, "LogEntryCount");

        /// <summary>
        /// Defines how many variables are set to be logged in this logger instance.
        /// </summary>
        public static readonly VariableCountEntityProperty VariableCountProperty = new VariableCountEntityProperty(209, "VariableCount");

        /// <summary>
        /// Virtual variable which writes the number of samples taken in a given logger instance. Useful in the GUI when indicating to a user that they should press "Stop" on a logger.
        /// </summary>
        public static readonly VariableMappingProperty NumberSamplesLoggedProperty = new VariableMappingProperty(210, "NumberSamplesLogged");

        /// <summary>
        /// Virtual variable used to set a record number in a logger in order to display that record in the view* events. 
        /// Can be used to scroll through logs  viewing different records
        /// </summary>
        public static readonly VariableMappingProperty ViewRecordNumberProperty = new VariableMappingProperty(211, "ViewRecordNumber");

        /// <summary>
        /// Virtual variable that shows the number of entries taken in a record.  Can be used for a message to show operator how far along they are in logging
        /// </summary>
        public static readonly VariableMappingProperty NumberEntriesProperty = new VariableMappingProperty(212, "NumberEntries");

        /// <summary>
        /// Virtual variable that shows the number of records in the log.
        /// </summary>
        public static readonly VariableMappingProperty NumberRecordsProperty = new VariableMappingProperty(213, "NumberRecords");

        /// <summary>
        /// Virtual event that triggers when the DisplayEntry virtual variable is updated. Its a notice to the GUI to show the user the desired entry in the log.
        /// </summary>
        public static readonly EventMappingProperty ViewEntryReadyProperty = new EventMappingProperty(214, "ViewEntryReady");

        /// <summary>
        /// Virtual event that triggers when the DisplayRecord virtual variable is updated. Its a notice to the GUI to show the user the desired record in the log.
        /// </summary>
        public static readonly EventMappingProperty ViewRecordReadyProperty = new EventMappingProperty(215, "ViewRecordReady");

        /// <summary>
        /// Virtual event that will trigger on an error event after executing a Logger.Export command.  Most likelyhood is the Logger.Export failed because there is no USB device present
        /// </summary>
        public static readonly EventMappingProperty ExportErrorProperty = new EventMappingProperty(216, "ExportError");

        /// <summary>
        /// Virtual event that will trigger when the logger has successfully exported a log.
        /// </summary>
        public static readonly EventMappingProperty ExportCompleteProperty = new EventMappingProperty(217, "ExportComplete");

        /// <summary>
        /// Virtual event that triggers when the logger clears a Logger.  Can use this to notify operator the log was cleared
        /// </summary>
        public static readonly EventMappingProperty ClearCompleteProperty = new EventMappingProperty(218, "ClearComplete");

        /// <summary>
        /// Virtual event that triggers when the logger is ready to accept a Start event.  Use this to enable the 'Start' button in the GUI.
        /// </summary>
        public static readonly EventMappingProperty LoggerReadyProperty = new EventMappingProperty(219, "LoggerReady");

        /// <summary>
        /// List of variables to be logged.
        /// Valid date types = Int8, UInt8, Int16, UInt16, Int32, UInt32, Int64, UInt64, Single, Double, UTF8, Bytew, GUID, FULL
        /// Also accepts 'All' to imply all variables are to be logged.
        /// </summary>
        public static readonly EntityProperty VariablesProperty = new EntityProperty(220, "Variables");

        /// <summary>
        /// True triggers the logger to write to memory when a falut occurrs in teh application. Works in conjunction with tasks settings as well.
        /// </summary>
        public static readonly EntityProperty StoreOnFaultProperty = new EntityProperty(221, "StoreOnFault");

        /// <summary>
        /// Text header that is placed at the top of the log ot tell the user what is in the log.
        /// </summary>
        public static readonly EntityProperty HeaderTextProperty = new EntityProperty(222, "HeaderText");

        /// <summary>
        /// String to denote what data and time forat should be used in an exported log.
        /// </summary>
        public static readonly EntityProperty DateTimeFormatProperty = new EntityProperty(223, "DateTimeFormat");

        /// <summary>
        /// Which type of device to write out the destination log to, CSV or Binary on a USB.
        /// </summary>
        public static readonly EntityProperty OutputLocationProperty = new EntityProperty(224, "OutputLocation");

        /// <summary>
        /// Virtual variable that is updated with the progress of the file export.
        /// </summary>
        public static readonly VariableMappingProperty ExportPercentCompleteProperty = new VariableMappingProperty(225, "ExportPercentComplete");

        /// <summary>
        /// Whether to wrap the log.
        /// </summary>
        public static readonly EntityProperty WrapLogProperty = new EntityProperty(226, "WrapLog");

        /// <summary>
        /// Whether to include a time stamp in the header.
        /// </summary>
        public static readonly EntityProperty IncludeTimeStampProperty = new EntityProperty(227, "IncludeTimeStamp");

        /// <summary>
        /// Whether to store the logger to a USB.
        /// </summary>
        public static readonly EntityProperty StoreOnUSBProperty = new EntityProperty(228, "StoreOnUSB");
        #endregion Fields
        #region Members

        /// <summary>
        /// Constructor.
        /// </summary>
        public LoggerInstance() {
            // Each virtual variable and event mapping is created here, so the LoggerName setter
            // and OnDelete can use them without null checks.
            this.StoreOnFault = false;
            this.Variables = new EntityCollection<LoggerVariable>();
            // The default export format uses strftime-style specifiers: month/day/year, then the
            // time.
            DateTimeFormat = "%m/%d/%y %T";
            this.NumberSamplesLogged = new VariableMappingEntityBaseSingle();
            this.ViewRecordNumber = new VariableMappingEntityBaseSingle();
            this.NumberEntries = new VariableMappingEntityBaseSingle();
            this.NumberRecords = new VariableMappingEntityBaseSingle();
            this.ExportPercentComplete = new VariableMappingEntityBaseSingle();

            this.ViewEntryReady = new EventMappingEntitySingle();
            this.ViewRecordReady = new EventMappingEntitySingle();
            this.ExportError = new EventMappingEntitySingle();
            this.ExportComplete = new EventMappingEntitySingle();
            this.ClearComplete = new EventMappingEntitySingle();
            this.LoggerReady = new EventMappingEntitySingle();
        }

        /// <summary>
        /// Delete.
        /// </summary>
        protected override void OnDelete() {
            // Besides the base deletion, the logged variables are cleared and every owned mapping
            // is deleted, so the derived "<LoggerName>.*" variables and events go with the logger.
            base.OnDelete();
            this.Variables.Clear();
            ((IEntity)this.NumberSamplesLogged).Delete();
            ((IEntity)this.ViewRecordNumber).Delete();
            ((IEntity)this.NumberEntries).Delete();
            ((IEntity)this.NumberRecords).Delete();
            ((IEntity)this.ExportPercentComplete).Delete();

            ((IEntity)this.ViewEntryReady).Delete();
            ((IEntity)this.ViewRecordReady).Delete();
            ((IEntity)this.ExportError).Delete();
            ((IEntity)this.ExportComplete).Delete();
            ((IEntity)this.ClearComplete).Delete();
            ((IEntity)this.LoggerReady).Delete();
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="validationItems"></param>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null) {
            // validationItems must not be null. The check runs before the base validation, which
            // receives the same collection.
            Arg.ValidateNotNull(nameof(ValidationItemCollection), validationItems);
            base.OnValidate(validationItems);

            // Variables whose GUID no longer resolves in the current programming configuration are
            // removed. Validation therefore changes this logger, and does not just report on it.
            var variablesToRemove = new List<LoggerVariable>();
            // The variables to drop are collected first and removed after the loop, because
            // removing items from the collection while enumerating it would break the enumeration.
            foreach (var loggedVariable in this.Variables) {
                var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FindByKey(loggedVariable.VariableGuid);
                if (variable == null) {
                    variablesToRemove.Add(loggedVariable);
                }
            }
            foreach (var variable in variablesToRemove) {
                this.Variables.Remove(variable);
            }

            // The PV750 limits on variables, entries and samples apply only in Snapshot mode.
            if (this.LoggerMode == DataLoggerMode.Snapshot) {
                this.ValidatePV750LoggerInstance(validationItems);
            }

            // The comparison is in kilobytes and uses integer division, so it rounds down. For
            // example, 17,696,160 / 1024 = 17,281 KB, which is then compared with UserDiskLimit.
            // This check runs for every logger mode.
            if ((((FlashUsage / BytesToKilobytes) > ConfigurationService.CurrentConfiguration.HardwareDefinition.SystemCapabilities.UserDiskLimit))) {
                validationItems.Add(
                    new ValidationError(
                        string.Format("Data logger \"{0}\" flash usage exceeds the hardware flash memory limit. Reduce the entry count, logged variables, or sample count.", this.Name)
                        , "Data Logger"
                        , Framework.ErrorLevel.Error
                        , this
                    )
                );
            }
        }

        /// <summary>
        /// Adds one error for each limit exceeded, so one logger can report up to three errors.
        /// Each limit is inclusive: a value equal to the maximum passes.
        /// </summary>
        private void ValidatePV750LoggerInstance(ValidationItemCollection validationItems) {
            if (this.Variables.Count > MaxVariableCountPV750) {
                validationItems.Add(
                    new ValidationError(
                        string.Format("Data Logger '{0}' has too many variables selected.  {1} variables are selected and {2} is the maximum allowed.", this.LoggerName, this.Variables.Count, MaxVariableCountPV750)
                        , "Data Logger"
                        , Framework.ErrorLevel.Error
                        , this
                    )
                );
            }
            if (this.LogEntryCount > MaxEntryCountPV750) {
                validationItems.Add(
                    new ValidationError(
                        string.Format("Data Logger '{0}' has too many entries specified.  {1} entries are specified and {2} is the maximum allowed.", this.LoggerName, this.LogEntryCount, MaxEntryCountPV750)
                        , "Data Logger"
                        , Framework.ErrorLevel.Error
                        , this
                    )
                );
            }
            if (this.SampleCount > MaxSampleCountPV750) {
                validationItems.Add(
                    new ValidationError(
                        string.Format("Data Logger '{0}' has too many samples specified.  {1} samples are specified and {2} is the maximum allowed.", this.LoggerName, this.SampleCount, MaxSampleCountPV750)
                        , "Data Logger"
                        , Framework.ErrorLevel.Error
                        , this
                    )
                );
            }
        }
        #endregion Members

        #region Private

        /// <summary>
        /// Device limits checked only for Snapshot-mode loggers. BytesToKilobytes is the divisor
        /// that converts FlashUsage to kilobytes.
        /// </summary>
        private static readonly int MaxVariableCountPV750 = 85;
        private static readonly int MaxEntryCountPV750 = 180;
        private static readonly int MaxSampleCountPV750 = 1024;
        private static readonly int BytesToKilobytes = 1024;

        #endregion Private
    }

    /// <summary>
    /// Instance number based on listing of data logger instances.
    /// </summary>
    public class InstanceNumberEntityProperty : EntityProperty {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <param name="propertyName"></param>
        public InstanceNumberEntityProperty(int ordinal, string propertyName)
            : base(ordinal, propertyName, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) {
            // The value is computed from the entity's position and is not stored, so this property
            // only needs a type for serialization.
            this.PropertyType = typeof(int);
        }

        /// <summary>
        /// Get.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object GetValue(EntityBase entity, EntityDataSerializer serializer) {
            // The number is 1-based, taken from the instance's position in its parent
            // LoggerData.Instances. It is 0 when the instance is not in that list, and null for a
            // null entity.
            if (entity == null) {
                return null;
            }
            LoggerInstance instance = entity as LoggerInstance;
            LoggerData data = entity.Parent as LoggerData;
            int ndx = 0;

            // The instance is matched by reference, so a copy of an instance is not found and
            // yields 0.
            foreach (LoggerInstance inst in data.Instances) {
                ndx++;
                if (inst == instance) {
                    return ndx;
                }

            }
            return 0;
        }

        /// <summary>
        /// Set.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="value"></param>
        /// <param name="serializer"></param>
        public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer) {

        }
    }

    /// <summary>
    /// Defines how many variables are set to be logged in this logger instance.
    /// </summary>
    public class VariableCountEntityProperty : EntityProperty {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <param name="propertyName"></param>
        public VariableCountEntityProperty(int ordinal, string propertyName)
            : base(ordinal, propertyName, SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) {
            // The value is derived from Variables.Count at read time, so the count always matches
            // the current list.
            this.PropertyType = typeof(int);
        }

        /// <summary>
        /// Get.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object GetValue(EntityBase entity, EntityDataSerializer serializer) {
            LoggerInstance instance = entity as LoggerInstance;
            int count = 0;

            // Returns 0 for any entity that is not a LoggerInstance.
            if (instance != null) {
                count = instance.Variables.Count;
            }
            return count;
        }

        /// <summary>
        /// Set.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="value"></param>
        /// <param name="serializer"></param>
        public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer) {

        }
    }
}
