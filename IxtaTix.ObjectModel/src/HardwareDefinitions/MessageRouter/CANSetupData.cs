/*
 * An EntityBase entity of class CANSetupData that holds one string, the CCP station address. The
 * address is "0" on a new instance and is read and written through the base class's property
 * store.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class CANSetupData : EntityBase
    {
        public static readonly EntityClass CANSetupDataClass = new EntityClass("CANSetupData");

        public CANSetupData() : base()
        {
            CCPStationAddress = "0";
        }

        public string CCPStationAddress
        {
            get
            {
                return GetValue<string>(CCPStationAddressProperty);
            }
            set 
            { 
                SetValue(CCPStationAddressProperty, value, false);
            }
        }

        /// <summary>
        /// The address is stored under property id 100, serialized in both the config-tool and
        /// large-device formats, and flagged to be ignored in change notification.
        /// </summary>
        public static readonly EntityProperty CCPStationAddressProperty = new EntityProperty(100, "CCPStationAddress", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            IgnoreInChangeNotification = true
        };
    }
}
