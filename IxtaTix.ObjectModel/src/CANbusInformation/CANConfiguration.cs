/*
 * Loads the CAN bus configuration from a package as a tree of parameter groups, each holding
 * parameters, and validates that tree. ConstructCANConfiguration reads the XML file at
 * CANConfigFilePath and deserializes it into this entity, or creates an empty one when that yields
 * nothing, so callers get a non-null result. ParameterGroups is stored through the entity property
 * system. ParametersValues flattens every group's parameters into one list for validation and
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.CANbusInformation
{
    public class CANConfiguration : EntityBase
    {
        /// <summary>
        /// Path inside the package. It is static and writable, so changing it affects every later
        /// load.
        /// </summary>
        public static string CANConfigFilePath = "CANConfiguration/CANConfiguration.xml";

        public ConfigurationRoot ParentConfiguration { get; private set; }

        public static readonly EntityClass CANConfigurationClass = new EntityClass("CANConfiguration");

        #region Public Properties
        /// <summary>
        /// Builds a new list on each read by appending each group's ParameterList in group order,
        /// so adding to the returned list leaves the groups unchanged.
        /// </summary>
        public List<IxtaTix.ObjectModel.CANbusInformation.Parameter> ParametersValues
        {
            get
            {
                List<Parameter> parameters = new List<Parameter>();

                foreach (ParameterGroup paramGroup in this.ParameterGroups)
                {
                    parameters.AddRange(paramGroup.ParameterList);
                }
                return parameters;
            }
        }

        #endregion

        #region Entity Properties
        public static readonly EntityProperty ParameterGroupsProperty =
            new EntityProperty(100, "ParameterGroups");
        #endregion

        #region Constructor
        public CANConfiguration()
        {
            // Starts with an empty collection so ParametersValues and validation can enumerate it
            // without a null check.
            this.ParameterGroups = new EntityCollection<ParameterGroup>();
        }
        #endregion
        #region Entity Collections
        public EntityCollection<ParameterGroup> ParameterGroups
        {
            get
            {
                return GetValue<EntityCollection<ParameterGroup>>(ParameterGroupsProperty);
            }

            set
            {
                SetValue(ParameterGroupsProperty, value);
            }
        }
        #endregion

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null)
            {
                throw new ArgumentNullException("validationItems");
            }

            base.OnValidate(validationItems, null);


            // Parameters are validated one by one through the flattened list, and then the groups
            // are validated.
            ValidateList(validationItems, ParametersValues);
            ValidateList(validationItems, ParameterGroups);
                
        }

        #region Construction

        internal static CANConfiguration ConstructCANConfiguration(ConfigurationPackage package, ValidationItemCollection upgradeReportItems)
        {
            CANConfiguration configuration = null;

            System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
            timer.Start();
            // When no data comes back, deserialization is skipped and the empty fallback below
            // applies.
            byte[] rawdata = ConfigurationLoader.RetrieveFileData(CANConfigFilePath, package);
            if(rawdata != null)
            {
                using(System.IO.MemoryStream ms = new System.IO.MemoryStream(rawdata))
                {
                    ObjectModel.Framework.EntityDataSerializer entityDataSerializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat, upgradeReportItems);
                    configuration = entityDataSerializer.DeserializeEntity<CANConfiguration>(ms);
                }
            }

            // A package without the CAN file gets an empty configuration.
            if (configuration == null)
            {
                configuration = new CANConfiguration();
            }
            // The parent comes from the service's current configuration, not from the package
            // argument, so it is whatever is current when loading runs.
            configuration.ParentConfiguration = ConfigurationService.CurrentConfiguration;
            timer.Stop();
            // Load time in milliseconds goes to the console on every call, including when the
            // empty fallback was used.
            Console.WriteLine("Retrieve CAN Configuration " + timer.ElapsedMilliseconds);
            return configuration;
        }
        #endregion
    }
}
