namespace IxtaTix.ObjectModel.Applications
{
    #region Using Directives
    using Ahsoka.Utility;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming;
    using System.Linq;
    #endregion

    /// <summary>
    /// Defines the <see cref="ProjectionVehicleDataItem"/> class.
    /// Implements the <see cref="ApplicationDataBase" />.
    /// </summary>
    /// <seealso cref="ApplicationDataBase" />
    public class ProjectionVehicleDataItem : ApplicationDataBase
    {
        #region Properties

        /// <summary>
        /// Gets or sets the value indicating the type of data key.
        /// </summary>
        public ProjectionVehicleDataType Type
        {
            get
            {
                return GetValue<ProjectionVehicleDataType>(TypeProperty);
            }
            set
            {
                SetValue(TypeProperty, value);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value indicating the vehicle data key.
        /// </summary>
        public uint Key
        {
            get
            {
                return GetValue<uint>(KeyProperty);
            }
            set
            {
                SetValue(KeyProperty, value);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value indicating the ixtatix variable reference
        /// used to retrieve strings at runtime.
        /// </summary>
        public string IxtaTixVariableGuid
        {
            get
            {
                return this.GetValue<string>(IxtaTixVariableGuidProperty);
            }
            set
            {
                this.SetValue(IxtaTixVariableGuidProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the value indicating the compiled objects ixtatix variable
        /// reference used to retrieve strings at runtime.
        /// </summary>
        public int IxtaTixVariableId
        {
            get
            {
                return this.GetValue<int>(IxtaTixVariableIdProperty);
            }
            set
            {
                this.SetValue(IxtaTixVariableIdProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Overrides <see cref="EntityBase.OnAddEditableProperty(PropertyEditInfo)" />
        /// event to set up custom information about each entity property when added.
        /// </summary>
        /// <param name="info"><see cref="PropertyEditInfo"/> instance that contains on the available information about the entity property.</param>
        /// <returns>Returns <see cref="bool"/> value indicating true if the implementation added the entity property to the collection.</returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // The list is rebuilt from every ProjectionVehicleDataType value, so a new enum member
            // appears in the drop-down automatically, labelled by its description text.
            if (info.PropertyName == TypeProperty.PropertyName)
            {
                var values = new ConfigListItemCollection();

                foreach (var entry in System.Enum.GetValues(typeof(ProjectionVehicleDataType)).Cast<ProjectionVehicleDataType>())
                {
                    values.Add(entry.GetDescription(), entry);
                }

                info.UpdateDropDownValues(values);
                // Changing Type has to refresh the grid because the Variable drop-down below
                // builds its choices from the current Type.
                info.RefreshGridOnChange = true;
            }
            else if (info.PropertyName == IxtaTixVariableGuidProperty.PropertyName)
            {
                info.Hyperlink = true;

                // String maps to reserved strings and Boolean or Numeric map to variables. Either
                // way the stored choice is the item's GUID string, not its name.
                var variables = this.Type == ProjectionVehicleDataType.String ?
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                        .ReservedStrings.AsEnumerable<IProgrammingItem>() :
                    ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                        .Variables.AsEnumerable<IProgrammingItem>();

                var variableValues = new ConfigListItemCollection();

                foreach (var variable in variables)
                {
                    variableValues.Add(variable.Name, variable.GuidAsString);
                }

                info.UpdateDropDownValues(variableValues);
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Overrides <see cref="EntityBase.NotifyPropertyChanged(EntityProperty, object, object, object)" />
        /// event to let the implementation know the a property has changed and for what reason and
        /// when.
        /// </summary>
        /// <param name="entityProperty">The current property that has updated.</param>
        /// <param name="value">The current value for the property.</param>
        /// <param name="previousValue">The previous value for the property.</param>
        /// <param name="reference">The updated reference for a hyperlinked property.</param>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            if (entityProperty == TypeProperty)
            {
                // A null value or previous value counts as not String, so setting Type for the
                // first time to String also clears the variable.
                var valueIsString = value != null && (ProjectionVehicleDataType)value == ProjectionVehicleDataType.String;
                var previousIsString = previousValue != null && (ProjectionVehicleDataType)previousValue == ProjectionVehicleDataType.String;

                // If the variable type has been switched then whatever value was selected before should not carry forward.
                if (valueIsString != previousIsString)
                {
                    this.IxtaTixVariableGuid = string.Empty;
                }
            }
        }

        /// <summary>
        /// Before a ConfigToolFormat (XML) write, the GUID is turned into the numeric id that compiled
        /// objects use, so IxtaTixVariableId is always recomputed and never edited directly.
        /// </summary>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            // Only the ConfigToolFormat carries the id. The GUID property is written in the
            // ConfigToolFormat and the large device format.
            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                if (this.Type == ProjectionVehicleDataType.String)
                {
                    var reservedString = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                        .ReservedStrings.FirstOrDefault(x => x.GuidAsString == this.IxtaTixVariableGuid);

                    // A GUID that matches no reserved string gives id 0. So does an empty GUID,
                    // for example right after a Type change has cleared it.
                    this.IxtaTixVariableId = reservedString != null ?
                        serializer.GetStringsCache().GetStringID(reservedString.StringInstance) : 0;
                }
                else
                {
                    this.IxtaTixVariableId = serializer.GetObjectIdFromGuid(this.IxtaTixVariableGuid);
                }
            }
        }

        public override string ToString()
        {
            // A GUID with no match in the current configuration is shown as "<Not Mapped>". For
            // example, Numeric with key 5 and no match gives "(Numeric, <Not Mapped>, 5)".
            var variableValue = "<Not Mapped>";

            if (Type == ProjectionVehicleDataType.String)
            {
                var reservedString = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                    .ReservedStrings.FirstOrDefault(x => x.GuidAsString == this.IxtaTixVariableGuid);

                if (reservedString != null)
                {
                    variableValue = reservedString.Name;
                }
            }
            else
            {
                var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                        .Variables.FirstOrDefault(x => x.GuidAsString == this.IxtaTixVariableGuid);

                if (variable != null)
                {
                    variableValue = variable.Name;
                }
            }

            return $"({this.Type}, {variableValue}, {this.Key})";
        }

        public static readonly EntityClass ProjectionVehicleDataItemClass = new EntityClass(nameof(ProjectionVehicleDataItem));
        /// <summary>
        /// Property ids 100 to 103 must stay unique within this class. DisplayOrdinal sets the
        /// order Type, Key, Variable in the editor.
        /// </summary>
        public static readonly EntityProperty TypeProperty = new EntityProperty(100,
            nameof(Type))
        {
            DisplayOrdinal = 1,
            Group = "Vehicle Data Item",
            Label = "Data Type",
            HelpText = "Vehicle data type"
        };
        public static readonly EntityProperty KeyProperty = new EntityProperty(101,
            nameof(Key))
        {
            DisplayOrdinal = 2,
            Group = "Vehicle Data Item",
            Label = "Data Key",
            HelpText = "Vehicle data key"
        };
        /// <summary>
        /// The GUID is what the user edits, through a hyperlink and a drop-down. The id below is
        /// derived from it in SerializationStarted.
        /// </summary>
        public static readonly EntityProperty IxtaTixVariableGuidProperty = new EntityProperty(102,
            nameof(IxtaTixVariableGuid), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            DisplayOrdinal = 3,
            Group = "Vehicle Data Item",
            Label = "Variable",
            HelpText = "IxtaTix variable"
        };
        /// <summary>
        /// This property has no label or group, so it carries only the resolved id for the Default
        /// format.
        /// </summary>
        public static readonly EntityProperty IxtaTixVariableIdProperty = new EntityProperty(103,
            nameof(IxtaTixVariableId), SerializerFormats.ConfigToolFormat);
    }
}
