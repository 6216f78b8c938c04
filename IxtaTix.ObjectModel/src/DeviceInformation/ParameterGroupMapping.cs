/*
 * Holds one CAN parameter group, referenced by GUID string, together with the ParameterMapping
 * children created for it. The PGN, rate, priority, length and instance fields are not stored on
 * this entity. Their ParameterGroupEntityProperty descriptors read them from the referenced group
 * in the current CAN configuration when a device format is serialized.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.CANbusInformation;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public class ParameterGroupMapping : EntityBase
    {
        public static readonly EntityClass ParameterGroupMappingClass =
            new EntityClass("ParameterGroupMapping");

        public static readonly EntityProperty ParameterMappingsProperty =
            new EntityProperty(101, "ParameterMappings");

        /// <summary>
        /// Stores the GUID string of a ParameterGroup. It is matched against GuidAsString by
        /// ParameterGroupEntityProperty and by ParameterMapping.ParameterGroupNumber.
        /// </summary>
        public static readonly EntityProperty ParameterGroupProperty =
            new EntityProperty(102, "ParameterGroup",
                SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// These read-only descriptors each copy the ParameterGroup property of the same name
        /// through reflection. Values written during deserialization are ignored.
        /// </summary>
        public static readonly ParameterGroupEntityProperty PGNProperty =
            new ParameterGroupEntityProperty(103, "PGN");

        public static readonly ParameterGroupEntityProperty RateProperty =
            new ParameterGroupEntityProperty(104, "Rate");

        public static readonly ParameterGroupEntityProperty PriorityProperty =
            new ParameterGroupEntityProperty(105, "Priority");

        public static readonly ParameterGroupEntityProperty RequestProperty =
            new ParameterGroupEntityProperty(106, "Request");

        public static readonly ParameterGroupEntityProperty FastPktProperty =
            new ParameterGroupEntityProperty(107, "FastPkt");

        public static readonly ParameterGroupEntityProperty LengthProperty =
            new ParameterGroupEntityProperty(108, "Length");

        public static readonly ParameterGroupEntityProperty InstanceIdProperty =
            new ParameterGroupEntityProperty(109, "InstanceId");

        public static readonly ParameterGroupEntityProperty InstanceStartByteProperty =
            new ParameterGroupEntityProperty(110, "InstanceStartByte");

        public static readonly ParameterGroupEntityProperty InstanceByteLengthProperty =
            new ParameterGroupEntityProperty(111, "InstanceByteLength");

        public static readonly ParameterGroupEntityProperty InstanceStartBitProperty =
            new ParameterGroupEntityProperty(112, "InstanceStartBit");

        public static readonly ParameterGroupEntityProperty InstanceBitLengthProperty =
            new ParameterGroupEntityProperty(113, "InstanceBitLength");

        public EntityCollection<ParameterMapping> ParameterMappings
        {
            get
            {
                return GetValue<EntityCollection<ParameterMapping>>(ParameterMappingsProperty);
            }
            // The collection is created once in the constructor, and the private setter prevents
            // callers from replacing it.
            private set
            {
                SetValue(ParameterMappingsProperty, value);
            }
        }

        public string ParameterGroup
        {
            get { return GetValue<string>(ParameterGroupProperty); }
            set
            {
                SetValue(ParameterGroupProperty, value);
            }
        }

        #region EntityBase Overrides

        /// <summary>
        /// The base delete runs first and the children are cleared afterwards. Clearing removes
        /// them only from this collection.
        /// </summary>
        protected override void OnDelete()
        {
            // Always call base class in a delete
            base.OnDelete();

            ParameterMappings.Clear();
        }

        #endregion EntityBase Overrides


        public ParameterGroupMapping()
        {
            // A new mapping starts with an empty child collection, so ParameterMappings is not
            // null after construction.
            ParameterMappings = new EntityCollection<ParameterMapping>();
        }
    }
}
