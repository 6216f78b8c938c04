namespace IxtaTix.ObjectModel.Programming
{
    using ObjectModel.Framework;


    using HardwareDefinitions;


    /// <summary>
    /// Structure that contains the resolved device and key object
    /// for a trigger
    /// </summary>
    
    public class Trigger : EntityBase
    {
        #region __Class__

        public static readonly EntityClass TriggerClass = new EntityClass("Trigger")
        {
            LegacyName = "Trigger"
        }; 

        #endregion

        #region __Properties___

        public static readonly EntityProperty TriggerDescriptionProperty = new EntityProperty(100, "TriggerDescription", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty TriggerNameProperty = new EntityProperty(101, "TriggerName", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty TriggerKeyCodeProperty = new EntityProperty(102, "TriggerKeyCode");

        public static readonly EntityProperty DeviceDefinedProperty = new EntityProperty(103, "DeviceDefined", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty KeyPressTypeProperty = new EntityProperty(104, "KeyPressType");

        public static readonly EntityProperty KeyIdProperty = new EntityProperty(105, "KeyId", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>Gets or sets the name of the trigger.</summary>
        /// <value>
        /// The name of the trigger.
        /// </value>
        public string TriggerName
        {
            get
            {
                return GetValue<string>(TriggerNameProperty);
            }
            set
            {
                SetValue(TriggerNameProperty, value);
            }
        }

        /// <summary>Gets or sets the type of the key press.</summary>
        /// <value>
        /// The type of the key press.
        /// </value>
        public KeyPressTypes KeyPressType
        {
            get
            {
                return GetValue<KeyPressTypes>(KeyPressTypeProperty);
            }
            set
            {
                SetValue(KeyPressTypeProperty, value);
            }
        }

        /// <summary>Gets or sets a value indicating whether this instance is not CUSTOMDEVICE.</summary>
        /// <value>
        /// <c>true</c> if this instance is not CUSTOMDEVICE; otherwise, <c>false</c>.
        /// </value>
        public bool DeviceDefined
        {
            get
            {
                return GetValue<bool>(DeviceDefinedProperty);
            }
            set
            {
                SetValue(DeviceDefinedProperty, value);
            }
        }

        /// <summary>Gets or sets the trigger key code.</summary>
        /// <value>
        /// The trigger key code.
        /// </value>
        public int TriggerKeyCode
        {
            get
            {

                return GetValue<int>(TriggerKeyCodeProperty);
            }
            set
            {
                SetValue(TriggerKeyCodeProperty, value);
            }
        }

        /// <summary>
        /// (Legacy) Gets or sets the key id.
        /// </summary>
        public int KeyId
        {
            get
            {
                return GetValue<int>(KeyIdProperty);
            }
            set
            {
                SetValue(KeyIdProperty, value);
            }
        }

        /// <summary>Gets or sets the trigger description.</summary>
        /// <value>
        /// The trigger description.
        /// </value>
        public string TriggerDescription
        {
            get
            {
                return GetValue<string>(TriggerDescriptionProperty);
            }
            set
            {
                SetValue(TriggerDescriptionProperty, value);
            }
        }

        #endregion

        #region ___Constructors___
        public Trigger()
        {
            DeviceDefined = false;
        }

        #endregion

        /// <summary>
        /// Linear search of the current hardware definition's keys by TriggerKeyCode. Null when no
        /// key matches.
        /// </summary>
        public KeyDefinition KeyDefinition
        {
            get
            {
                foreach (KeyDefinition key in ConfigurationService.CurrentConfiguration.HardwareDefinition.Keys)
                {
                    if (key.KeyCode == TriggerKeyCode)
                    {
                        return key;
                    }
                }

                return null;
            }
        }
   
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // ConfigToolFormat output skips the legacy KeyId refresh below.
            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                return;
            }


            base.SerializationStarted(serializer);

            // This would be more handy if the key value was serialized
            string[] items = TriggerName.Split('.');
            KeyId = int.Parse(items[1]);
        }
    }
}
