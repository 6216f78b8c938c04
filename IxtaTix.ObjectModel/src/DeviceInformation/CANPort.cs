/*
 * Models one CAN port as an entity. Most settings are stored under the static EntityProperty keys
 * through GetValue and SetValue. Baud rate is different: it lives as the InitialValue of a
 * programming variable in the current configuration, named after the port id. CanPlugId therefore
 * sets both NameFunctionInstance and the variable name that BaudRate reads, so it must be set
 * before baud rate is used. The constructor supplies the child collections, the DeviceInstances
 * getter keeps a transmit device at index 0, and OnValidate passes validation down into each child
 * collection.
 */
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    /// <summary>
    /// Can Port information
    /// </summary>
    public class CANPort : EntityBase, IHasName
    {
        /// <summary>
        /// Entity class descriptor for this type, registered under the class name "Plug" with a
        /// lowercase legacy name.
        /// </summary>
        public static readonly EntityClass PlugClass = new EntityClass("Plug") { LegacyName = "plug" };

        public static readonly EntityProperty PlugIdProperty = new EntityProperty(100 + 1, "PlugID");
        public static readonly EntityProperty PreferredProperty = new EntityProperty(100 + 3, "Preferred");
        public static readonly EntityProperty DeviceDriverProperty = new EntityProperty(100 + 4, "DeviceDriver");
        public static readonly EntityProperty NameFunctionInstanceProperty = new EntityProperty(100 + 5, "NameFunctionInstance");
        public static readonly EntityProperty PlugNameProperty = new EntityProperty(100 + 6, "PlugName");
        public static readonly EntityProperty NullPropertyProperty = new EntityProperty(100 + 7, "NullProperty");
        public static readonly EntityProperty RemarkProperty = new EntityProperty(100 + 8, "Remark");
        public static readonly EntityProperty EnabledProperty = new EntityProperty(100 + 9, "Enabled");
        public static readonly EntityProperty CanPlugIdProperty = new EntityProperty(100 + 10, "CanPlugId");
        public static readonly EntityProperty ElementsProperty = new EntityProperty(100 + 11, "Elements");
        public static readonly EntityProperty DeviceInstancesProperty = new EntityProperty(100 + 12, "DeviceInstances");
        public static readonly EntityProperty FreeFormMessagesProperty = new EntityProperty(100 + 13, "FreeFormMessages");
        /// <summary>
        /// This property is serialized only in the large device format and SerialCAN only in the
        /// ConfigToolFormat (XML) and large device formats, according to the format arguments
        /// passed here. Property ids are offset from 100 and act as keys, so they must stay unique
        /// and stable.
        /// </summary>
        public static readonly EntityProperty NullInfoProperty = new EntityProperty(100 + 14, "NullInfo", SerializerFormats.LargeDeviceFormat);
        /// <summary>
        /// The property name "FreeFormStringMessages" differs from the field name; the name string
        /// is what the serializer keys on, so renaming either side independently changes stored
        /// data.
        /// </summary>
        public static readonly EntityProperty FreeFormStringProperty = new EntityProperty(100 + 15, "FreeFormStringMessages");
        public static readonly EntityProperty SerialCANProperty = new EntityProperty(100 + 16, "SerialCAN", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);


        /// <summary>
        /// Assigns empty collections so the getters never return null for a new port;
        /// deserialization goes through the same private setters, which drop null values.
        /// </summary>
        public CANPort()
        {
            Elements = new EntityCollection<ElementAddress>();
            DeviceInstances = new EntityCollection<DeviceInstance>();
            FreeFormMessages = new EntityCollection<FreeFormCanMessage>();
            FreeFormStringMessages = new EntityCollection<FreeFormStringMessage>();
        }

        /// <summary>
        /// Index table for BaudRateVariable: the stored integer is a position here, not a speed, so
        /// the order must not change. It is not sorted by speed; "500KBPS" is index 3, while
        /// "10KBPS" is index 6.
        /// </summary>
        public string[] baudRateStrings = { "100KBPS", "125KBPS", "250KBPS", "500KBPS", "800KBPS", "1MBPS", "10KBPS", "20KBPS", "50KBPS" };

        public string PlugID
        {
            get { return GetValue<string>(PlugIdProperty); }
            set { SetValue(PlugIdProperty, value); }
        }
        /// <summary>
        /// IHasName view of the port: reading or writing Name goes straight to PlugID.
        /// </summary>
        public string Name { get => PlugID; set => PlugID = value; }

        public string BaudRate
        {
            // Any index outside 0..8, including the -1 that the setter stores for an unknown
            // string, reads back as baudRateStrings[2], "250KBPS".
            get => baudRateStrings.Length > BaudRateVariable && BaudRateVariable >= 0 ? baudRateStrings[BaudRateVariable] : baudRateStrings[2];
            set
            {
                // Array.IndexOf is exact and case-sensitive, so "500kbps" gives -1 rather than 3;
                // the getter then reports the fallback value.
                BaudRateVariable = Array.IndexOf(baudRateStrings, value);
            }
        }

        /// <summary>
        /// The baud index is kept outside this entity, in the configuration's programming
        /// variables, so it is shared with whatever reads that variable and is not stored under a
        /// property key.
        /// </summary>
        public int BaudRateVariable
        {
            get
            {
                // The lookup name is the port id's text plus ".BaudRate", so changing CanPlugId
                // switches which variable this port reads and writes.
                var variableName = CanPlugId.ToString() + ".BaudRate";
                // The variable's InitialValue is cast to int, so the stored value has to be an
                // integer for the cast to succeed.
                return (int)ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name.Equals(variableName)).InitialValue;
            }
            set
            {
                var variableName = CanPlugId.ToString() + ".BaudRate";
                ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name.Equals(variableName)).InitialValue = value;
            }
        }

        public int Preferred
        {
            get { return GetValue<int>(PreferredProperty); }
            set { SetValue(PreferredProperty, value); }
        }

        public string DeviceDriver
        {
            get { return GetValue<string>(DeviceDriverProperty); }
            set { SetValue(DeviceDriverProperty, value); }
        }

        public int NameFunctionInstance
        {
            get { return GetValue<int>(NameFunctionInstanceProperty); }
            set { SetValue(NameFunctionInstanceProperty, value); }
        }

        public StringInstanceSet PlugName
        {
            get { return GetValue<StringInstanceSet>(PlugNameProperty); }
            set { SetValue(PlugNameProperty, value); }
        }

        public bool NullProperty
        {
            get { return GetValue<bool>(NullPropertyProperty); }
            set { SetValue(NullPropertyProperty, value); }
        }

        public string Remark
        {
            get { return GetValue<string>(RemarkProperty); }
            set { SetValue(RemarkProperty, value); }
        }

        public bool Enabled
        {
            get { return GetValue<bool>(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        public CanPortId CanPlugId
        {
            get { return GetValue<CanPortId>(CanPlugIdProperty); }
            set
            {
                SetValue(CanPlugIdProperty, value);
                // Keeps NameFunctionInstance equal to the numeric value of the port id on every
                // assignment, so setting NameFunctionInstance directly is overwritten the next
                // time the id is set.
                NameFunctionInstance = (int)value;
            }
        }

        public EntityCollection<ElementAddress> Elements
        {
            get { return GetValue<EntityCollection<ElementAddress>>(ElementsProperty); }
            // Private setters ignore null, so only the constructor or the serializer can replace a
            // collection, and never with null.
            private set
            {
                if (value != null)
                {
                    SetValue(ElementsProperty, value);
                }
            }
        }

        /// <summary>
        /// Collection of FreeFormMessages
        /// </summary>
        public EntityCollection<FreeFormCanMessage> FreeFormMessages
        {
            get { return GetValue<EntityCollection<FreeFormCanMessage>>(FreeFormMessagesProperty); }
            private set
            {
                if (value != null)
                {
                    SetValue(FreeFormMessagesProperty, value);
                }
            }
        }

        public EntityCollection<FreeFormStringMessage> FreeFormStringMessages
        {
            get { return GetValue<EntityCollection<FreeFormStringMessage>>(FreeFormStringProperty); }
            private set
            {
                if (value != null)
                {
                    SetValue(FreeFormStringProperty, value);
                }
            }
        }


        /// <summary>
        /// Null property for Null indicator
        /// </summary>
        public int NullInfo
        {
            get { return GetValue<int>(NullInfoProperty); }
            set { SetValue(NullInfoProperty, value); }
        }


        /// <summary>
        /// Collection of message definitions
        /// </summary>
        public EntityCollection<DeviceInstance> DeviceInstances
        {
            get
            {
                // Reading this property can change the stored collection. If the list is empty, or
                // its first entry is not a transmit device, a J1939 "Transmit" device is inserted
                // at index 0. This happens even when a transmit device sits at a later index.
                var di = GetValue<EntityCollection<DeviceInstance>>(DeviceInstancesProperty);
                if (di.Count == 0 || !di[0].TransmitDevice)
                {
                    var transmitDevice = new DeviceInstance()
                    {
                        TransmitDevice = true,
                        DataID = "Transmit",
                        Protocol = "J1939",
                    };
                    // The display name is set only for the current culture language at the moment
                    // of insertion.
                    transmitDevice.DeviceName.SetDisplayValue(CultureConfiguration.CurrentLanguage, "Transmit Device");
                    di.Insert(0, transmitDevice);
                }
                return di;
            }
            private set
            {
                if (value != null)
                {
                    SetValue(DeviceInstancesProperty, value);
                }
            }
        }

        public bool SerialCAN
        {
            get { return GetValue<bool>(SerialCANProperty); }
            set { SetValue(SerialCANProperty, value); }
        }


        public string ObjectDescription
        {
            get
            {
                // The description is just the port id's text, which ToString also returns.
                return $"{this.CanPlugId.ToString()}";
            }
        }

        public override string ToString()
        {
            return this.ObjectDescription;
        }

        /// <summary>
        /// Validate against model rules.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null)
                return;

            // Runs the base rules first, without passing the cancellation source on, and then
            // validates each child collection in turn.
            base.OnValidate(validationItems);

            foreach (FreeFormCanMessage freeFormCanMessage in this.FreeFormMessages)
            {
                freeFormCanMessage.Validate(validationItems);
            }

            foreach (ElementAddress elementAddress in this.Elements)
            {
                elementAddress.Validate(validationItems);
            }

            // Going through the DeviceInstances getter means validating a port can first insert
            // the transmit device at index 0, which is then validated along with the rest.
            foreach (DeviceInstance deviceInstance in DeviceInstances)
                deviceInstance.Validate(validationItems);

            foreach (FreeFormStringMessage freeFormStringMessage in this.FreeFormStringMessages)
            {
                freeFormStringMessage.Validate(validationItems);
            }
        }
    }
}
