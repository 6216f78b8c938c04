using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Represents WiFi setup data.
    /// </summary>
    public class WiFiSetupData : EntityBase
    {
        /// <summary>
        /// Entity class for WiFiSetupData.
        /// </summary>
        public static readonly EntityClass WiFiSetupDataClass = new EntityClass("WiFiSetupData");

        /// <summary>
        /// Gets the user's connection choice.
        /// </summary>
        public static readonly EntityProperty ConnectionChoiceProperty = new EntityProperty(200, "ConnectionChoice");

        /// <summary>
        /// Gets the SecurityType variable mapping.
        /// </summary>
        public static readonly VariableMappingProperty SecurityTypeProperty = new VariableMappingProperty(201, nameof(SecurityType));

        /// <summary>
        /// Gets the EncryptionType variable mapping.
        /// </summary>
        public static readonly VariableMappingProperty EncryptionTypeProperty = new VariableMappingProperty(202, nameof(EncryptionType));

        /// <summary>
        /// Gets the NetworkSecurityKey reserved string mapping.
        /// </summary>
        public static readonly ReservedStringMappingProperty NetworkSecurityKeyProperty = new ReservedStringMappingProperty(203, nameof(NetworkSecurityKey));

        /// <summary>
        /// Gets the SSID reserved string mapping.
        /// </summary>
        public static readonly ReservedStringMappingProperty SSIDProperty = new ReservedStringMappingProperty(204, nameof(SSID));

        /// <summary>
        /// Gets the user's connection choice.
        /// </summary>
        public ConnectionChoiceValue ConnectionChoice
        {
            // Connection choice is a flags value, and the bit for hidden SSIDs is read and written
            // through ConnectWithoutSSIDBroadcastingEnabled.
            get => GetValue<ConnectionChoiceValue>(ConnectionChoiceProperty);
            set => SetValue(ConnectionChoiceProperty, value);
        }

        /// <summary>
        /// Gets the SecurityType variable mapping.
        /// </summary>
        public VariableMappingEntityBaseSingle SecurityType
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(SecurityTypeProperty); }
            set { SetValue(SecurityTypeProperty, value); }
        }

        /// <summary>
        /// Gets the EncryptionType variable mapping.
        /// </summary>
        public VariableMappingEntityBaseSingle EncryptionType
        {
            get { return GetValue<VariableMappingEntityBaseSingle>(EncryptionTypeProperty); }
            set { SetValue(EncryptionTypeProperty, value); }
        }

        /// <summary>
        /// Gets the NetworkSecurityKey reserved string mapping.
        /// </summary>
        public ReservedStringMappingEntityBaseSingle NetworkSecurityKey
        {
            get { return GetValue<ReservedStringMappingEntityBaseSingle>(NetworkSecurityKeyProperty); }
            set { SetValue(NetworkSecurityKeyProperty, value); }
        }

        /// <summary>
        /// Gets the SSID reserved string mapping.
        /// </summary>
        public ReservedStringMappingEntityBaseSingle SSID
        {
            get { return GetValue<ReservedStringMappingEntityBaseSingle>(SSIDProperty); }
            set { SetValue(SSIDProperty, value); }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WiFiSetupData()
        {
            // All four mappings are created here, so the default setup in NotifyPropertyChanged
            // finds an object to write into for each one.
            SSID = new ReservedStringMappingEntityBaseSingle();
            EncryptionType = new VariableMappingEntityBaseSingle();
            SecurityType = new VariableMappingEntityBaseSingle();
            NetworkSecurityKey = new ReservedStringMappingEntityBaseSingle();
        }

        // ------------------------------------------------------------------------------------------------
        // Overrides
        // ------------------------------------------------------------------------------------------------

        /// <summary>
        /// Gets a flag that determines whether or not the user has chosen to connect to a WiFi network without SSID broadcasting.
        /// </summary>
        public bool ConnectWithoutSSIDBroadcastingEnabled
        {
            // This is true when the hidden-SSID bit is set, whatever other flags are also present.
            get => ConnectionChoice.HasFlag(ConnectionChoiceValue.ConnectWithoutSSIDBroadcasting);
            set
            {
                // Setting or clearing this one bit leaves the other flags in ConnectionChoice
                // unchanged.
                if (value)
                    ConnectionChoice |= ConnectionChoiceValue.ConnectWithoutSSIDBroadcasting;
                else
                    ConnectionChoice &= ~ConnectionChoiceValue.ConnectWithoutSSIDBroadcasting;
            }
        }

        /// <summary>
        /// Notifies that a property has changed on the object.
        /// </summary>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            // The base handler runs first, so the defaults below are applied after the change has
            // been processed.
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            // Set appropriate defaults
            if (entityProperty == SSIDProperty)
            {
                // Each time a new SSID mapping is assigned, it gets reserved string "SSIDString"
                // in group "System".
                SSID.DefaultReservedStringName = "SSIDString";
                SSID.DefaultGroupName = "System";
            }
            if (entityProperty == NetworkSecurityKeyProperty)
            {
                // A new network key mapping gets reserved string "NetworkKeyString" in group
                // "System".
                NetworkSecurityKey.DefaultReservedStringName = "NetworkKeyString";
                NetworkSecurityKey.DefaultGroupName = "System";
            }

            if (entityProperty == SecurityTypeProperty)
            {
                // Security type defaults to an initial value of 2, starts valid and is persisted.
                SecurityType.DefaultVariableName = "SecurityTypeVariable";
                SecurityType.DefaultGroupName = "System";
                SecurityType.DefaultInitialValue = 2;
                SecurityType.DefaultInitiallyInvalid = false;
                SecurityType.DefaultPersisted = true;
            }
            if (entityProperty == EncryptionTypeProperty)
            {
                // Encryption type uses the same default pattern as security type, with initial
                // value 2, starting valid and persisted.
                EncryptionType.DefaultVariableName = "EncryptionTypeVariable";
                EncryptionType.DefaultGroupName = "System";
                EncryptionType.DefaultInitialValue = 2;
                EncryptionType.DefaultInitiallyInvalid = false;
                EncryptionType.DefaultPersisted = true;
            }
        }
    }
}
