using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using System.Threading;


namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
	/// <summary>
	/// Contains a collection of data loggers.
	/// </summary>
	public class LoggerData : ApplicationDataBase
	{
        #region LoggerDataClass

        /// <summary>
        /// <see cref="EntityClass"/> for Loggers on whole applications.  This EntityClass
        /// is used throughout this class to identify <see cref="EntityBase"/> objects as members
        /// of this class.
        /// </summary>
        public static readonly EntityClass LoggerDataClass = new EntityClass("DataLoggerData");

        #endregion // LoggerDataClass

        #region Properties

        /// <summary>
        /// Holds a collection of data loggers.  Specified by <see cref="InstancesProperty"/>.
        /// </summary>
        public EntityCollection<LoggerInstance> Instances
        {
            get { return GetValue<EntityCollection<LoggerInstance>>(InstancesProperty); }
            set { this.SetValue(InstancesProperty, value, false); }
        }
        /// <summary>
        /// <see cref="EntityProperty"/> specification for LoggerDataClass.<see cref="Instances"/> property.
        /// </summary>
        public static readonly EntityProperty InstancesProperty = new EntityProperty(100, "Instances");

        #endregion // Properties

        #region Constructor

        /// <summary>
        /// Public constructor.
        /// </summary>
        public LoggerData()
        {
            // Starts with an empty collection so that validation can iterate Instances right after
            // construction.
            Instances = new EntityCollection<LoggerInstance>();
        }

        #endregion // Constructor

        #region OnValidate

        /// <summary>
        /// Performs recursive validation, and also checks to ensure that there are not more loggers than 
        /// are allowed in this hardware configuration.  Also ensures that there are not duplicate log file names.
        /// </summary>
        /// <param name="validationItems">The <see cref="ValidationItemCollection"/> to add validation errors to.</param>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            Arg.ValidateNotNull("ValidationItemCollection", validationItems);
            // The base checks run first, then each logger reports its own errors into the same
            // collection.
            base.OnValidate(validationItems);

            foreach (LoggerInstance instance in Instances)
            {
                instance.Validate(validationItems);
            }

            for (int i = 0; i < Instances.Count; i++)
            {
                // The inner loop starts at i and the i != j test skips self-comparison, so each
                // unordered pair is compared once. A name shared by three loggers gives errors for
                // the second and third, and the first is never flagged. Comparison uses ordinal
                // string equality, so names that differ only in case are not treated as
                // duplicates.
                for (int j = i; j < Instances.Count; j++)
                {
                    if (i != j && Instances[i].FileName == Instances[j].FileName)
                    {
                        validationItems.Add(new ValidationError(
                            string.Format("Error duplicate file names.  Data Logger '{0}' has a duplicated log file name {1}.  Log file names must be unique.",
                            Instances[j].LoggerName, Instances[j].FileName), "Data Logger", ErrorLevel.High, /*srcObject=*/ Instances[j]));
                    }
                }
            }

            // The limit comes from the current hardware configuration, so the same set of loggers
            // can pass on one target and fail on another. With a limit of 4, five loggers produce
            // a single error, while four pass.
            int dataLoggerInstanceLimit = ConfigurationService.CurrentConfiguration.HardwareDefinition.SystemCapabilities.DataLoggerInstanceLimit;
		    if (Instances.Count > dataLoggerInstanceLimit){
			    validationItems.Add(new ValidationError(
				    String.Format("Only {0} data loggers are supported on this hardware.",
				    dataLoggerInstanceLimit), "Data Logger", ErrorLevel.High));
            }
        }

        #endregion // OnValidate
    }	
}
