/*
 * Defines the system-level application settings entity, plus a small entity that names one
 * component type. Each setting is declared as a static EntityProperty with a numeric id and a
 * name. The matching CLR property reads and writes through the base GetValue/SetValue store, keyed
 * by that descriptor. The constructor assigns every property, so a new SystemData starts with all
 * four ignition-off disable flags true, debug on, serial off and empty collections.
 */
using IxtaTix.Core.NextGenPackage;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class SystemData : ApplicationDataBase
    {
        #region Properties
        /// <summary>
        /// Static descriptor that identifies this entity class by the name "SystemData".
        /// </summary>
        public static readonly EntityClass SystemDataClass = new EntityClass("SystemData");

        /// <summary>
        /// Ids here start at 100 and no two descriptors in this class share one.
        /// </summary>
        public static readonly EntityProperty IgnitionOffPowerDownSecondsProperty = new EntityProperty(100, "IgnitionOffPowerDownSeconds");

        /// <summary>IgnitionOffPowerDownSeconds</summary>
        public int IgnitionOffPowerDownSeconds
        {
            get { return GetValue<int>(IgnitionOffPowerDownSecondsProperty); }
            set { SetValue(IgnitionOffPowerDownSecondsProperty, value); }
        }

        public static readonly EntityProperty IgnitionOffDisableBacklightProperty = new EntityProperty(101, "IgnitionOffDisableBacklight");

        /// <summary>IgnitionOffDisableBacklight</summary>
        public bool IgnitionOffDisableBacklight
        {
            get { return GetValue<bool>(IgnitionOffDisableBacklightProperty); }
            set { SetValue(IgnitionOffDisableBacklightProperty, value); }
        }

        public static readonly EntityProperty IgnitionOffDisableCANProperty = new EntityProperty(102, "IgnitionOffDisableCAN");

        /// <summary>IgnitionOffDisableCAN</summary>
        public bool IgnitionOffDisableCAN
        {
            get { return GetValue<bool>(IgnitionOffDisableCANProperty); }
            set { SetValue(IgnitionOffDisableCANProperty, value); }
        }

        public static readonly EntityProperty IgnitionOffDisableMODBusProperty = new EntityProperty(103, "IgnitionOffDisableMODBus");

        /// <summary>IgnitionOffDisableMODBus</summary>
        public bool IgnitionOffDisableMODBus
        {
            get { return GetValue<bool>(IgnitionOffDisableMODBusProperty); }
            set { SetValue(IgnitionOffDisableMODBusProperty, value); }
        }

        public static readonly EntityProperty IgnitionOffDisableKeysProperty = new EntityProperty(104, "IgnitionOffDisableKeys");

        /// <summary>IgnitionOffDisableKeys</summary>
        public bool IgnitionOffDisableKeys
        {
            get { return GetValue<bool>(IgnitionOffDisableKeysProperty); }
            set { SetValue(IgnitionOffDisableKeysProperty, value); }
        }

        public static readonly EntityProperty NetworkDataProperty = new EntityProperty(105, "NetworkData");

        /// <summary>NetworkData</summary>
        public EntityCollection<NetworkSetupData> NetworkData
        {
            // The collection object itself is the stored value, so entries are added to the
            // instance this getter returns.
            get { return GetValue<EntityCollection<NetworkSetupData>>(NetworkDataProperty); }
            set { SetValue(NetworkDataProperty, value); }
        }

        public static readonly EntityProperty EnableDebugProperty = new EntityProperty(106, "EnableDebug");

        /// <summary>EnableDebug</summary>
        public bool EnableDebug
        {
            get { return GetValue<bool>(EnableDebugProperty); }
            set { SetValue(EnableDebugProperty, value); }
        }

        public static readonly EntityProperty EnableSerialProperty = new EntityProperty(107, "EnableSerial");

        /// <summary>EnableSerial</summary>
        public bool EnableSerial
        {
            get { return GetValue<bool>(EnableSerialProperty); }
            set { SetValue(EnableSerialProperty, value); }
        }

        public static readonly EntityProperty DisabledProductionComponentsProperty = new EntityProperty(109, "DisabledProductionComponents");

        /// <summary>
        /// One DisabledInstallItem per component type; nothing in this class stops the same type
        /// being added twice.
        /// </summary>
        public EntityCollection<DisabledInstallItem> DisabledProductionComponents
        {
            get { return GetValue<EntityCollection<DisabledInstallItem>>(DisabledProductionComponentsProperty); }
            set { SetValue(DisabledProductionComponentsProperty, value); }
        }

        #endregion Properties

        public SystemData()
            : base()
        {
            // All four ignition-off disable flags default to true.
            IgnitionOffDisableBacklight = true;
            IgnitionOffDisableCAN = true;
            IgnitionOffDisableMODBus = true;
            IgnitionOffDisableKeys = true;
            // 3 * 60 * 60 = 10800 seconds, a three-hour default.
            IgnitionOffPowerDownSeconds = 3 * 60 * 60;

            // Both collections are created here, so NetworkData and DisabledProductionComponents
            // are non-null on a newly constructed instance.
            NetworkData = new EntityCollection<NetworkSetupData>();
            // Debug defaults on and serial defaults off.
            EnableDebug = true;
            EnableSerial = false;

            DisabledProductionComponents = new EntityCollection<DisabledInstallItem>();
        }
    }

    /// <summary>
    /// Entity holding a single ComponentType value; instances of it fill
    /// SystemData.DisabledProductionComponents.
    /// </summary>
    public class DisabledInstallItem : EntityBase
    {
        #region Properties
        public static readonly EntityClass DisabledInstallItemClass = new EntityClass("DisabledInstallItem");

        /// <summary>
        /// Id 100 is also used by SystemData.IgnitionOffPowerDownSecondsProperty; the two belong to
        /// separate entity classes with their own descriptors.
        /// </summary>
        public static readonly EntityProperty ComponentTypeProperty = new EntityProperty(100, "ComponentType");

        /// <summary>ComponentType</summary>
        public PVComponentType ComponentType
        {
            get { return GetValue<PVComponentType>(ComponentTypeProperty); }
            set { SetValue(ComponentTypeProperty, value); }
        }

        #endregion Properties

        /// <summary>
        /// No defaults are set, so ComponentType has no value until it is assigned.
        /// </summary>
        public DisabledInstallItem()
            : base()
        {
        }
    }
}
