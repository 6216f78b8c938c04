/*
 * Describes the address details of one CAN node as an entity. Eleven descriptors with display
 * ordinals 1 to 11 key int properties that read and write through EntityBase's GetValue<T> and
 * SetValue. Every value is a plain int with no range check or packing in this class. Callers
 * therefore set and read each address field on its own.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

/// <summary>
/// Uses a file-scoped namespace, unlike the Bluetooth entities, but the same descriptor and wrapper
/// pattern.
/// </summary>
public class CANAddressInfo : EntityBase
{
        #region Core Class
        /// <summary>
        /// Built from a literal string, so renaming the class would leave the entity class name
        /// unchanged.
        /// </summary>
        public static readonly EntityClass CANAddressInfoClass = new EntityClass("CANAddressInfo");
        #endregion

        #region Entity Properies

        /// <summary>
        /// Ids start at 99 and run to 110 with 104 not used, so from FunctionInstance onward each
        /// id is no longer 98 plus its ordinal.
        /// </summary>
        public static readonly EntityProperty PortProperty =
            new EntityProperty(99, "Port"){DisplayOrdinal = 1};
        public static readonly EntityProperty SourceAddressProperty =
            new EntityProperty(100, "SourceAddress"){DisplayOrdinal = 2};
        public static readonly EntityProperty IdentityNumberProperty =
            new EntityProperty(101, "IdentityNumber"){DisplayOrdinal = 3};
        public static readonly EntityProperty ManufacturerCodeProperty =
            new EntityProperty(102, "ManufacturerCode"){DisplayOrdinal = 4};
        public static readonly EntityProperty ECUInstanceProperty =
            new EntityProperty(103, "ECUInstance"){DisplayOrdinal = 5};
        /// <summary>
        /// Ordinal 6 but id 105: display order and id are separate and are set independently for
        /// each descriptor.
        /// </summary>
        public static readonly EntityProperty FunctionInstanceProperty =
            new EntityProperty(105, "FunctionInstance"){DisplayOrdinal = 6};
        public static readonly EntityProperty FunctionProperty =
            new EntityProperty(106, "Function"){DisplayOrdinal = 7};
        public static readonly EntityProperty VehicleSystemProperty =
            new EntityProperty(107, "VehicleSystem"){DisplayOrdinal = 8};
        public static readonly EntityProperty VehicleSystemInstanceProperty =
            new EntityProperty(108, "VehicleSystemInstance"){DisplayOrdinal = 9};
        public static readonly EntityProperty IndustryGroupProperty =
            new EntityProperty(109, "IndustryGroup"){DisplayOrdinal = 10};
        /// <summary>
        /// Even this capability is an int, not a bool, so any int value is accepted.
        /// </summary>
        public static readonly EntityProperty ArbitraryAddressCapableProperty =
            new EntityProperty(110, "ArbitraryAddressCapable"){DisplayOrdinal = 11};

        #endregion

        #region Entity properties

        /// <summary>
        /// Each property below only forwards to GetValue&lt;int&gt; or SetValue with its own
        /// descriptor.
        /// </summary>
        public int Port
        {
            get { return GetValue<int>(PortProperty); }
            set { SetValue(PortProperty, value); }
        }

        public int SourceAddress
        {
            get { return GetValue<int>(SourceAddressProperty); }
            set { SetValue(SourceAddressProperty, value); }
        }

        public int IdentityNumber
        {
            get { return GetValue<int>(IdentityNumberProperty); }
            set { SetValue(IdentityNumberProperty, value); }
        }

        public int ManufacturerCode
        {
            get { return GetValue<int>(ManufacturerCodeProperty); }
            set { SetValue(ManufacturerCodeProperty, value); }
        }

        public int ECUInstance
        {
            get { return GetValue<int>(ECUInstanceProperty); }
            set { SetValue(ECUInstanceProperty, value); }
        }

        public int FunctionInstance
        {
            get { return GetValue<int>(FunctionInstanceProperty); }
            set { SetValue(FunctionInstanceProperty, value); }
        }

        public int Function
        {
            get { return GetValue<int>(FunctionProperty); }
            set { SetValue(FunctionProperty, value); }
        }

        public int VehicleSystem
        {
            get { return GetValue<int>(VehicleSystemProperty); }
            set { SetValue(VehicleSystemProperty, value); }
        }

        public int VehicleSystemInstance
        {
            get { return GetValue<int>(VehicleSystemInstanceProperty); }
            set { SetValue(VehicleSystemInstanceProperty, value); }
        }

        public int IndustryGroup
        {
            get { return GetValue<int>(IndustryGroupProperty); }
            set { SetValue(IndustryGroupProperty, value); }
        }

        public int ArbitraryAddressCapable
        {
            get { return GetValue<int>(ArbitraryAddressCapableProperty); }
            set { SetValue(ArbitraryAddressCapableProperty, value); }
        }

        #endregion
}
