/*
 * Describes one analog input channel as an entity whose settings live in numbered entity
 * properties read and written through GetValue and SetValue. It inherits its channel number,
 * IOValueID, from UnityIOBase. The display Description and the enum name are computed from stored
 * values rather than stored themselves.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Unity.UnityHeaders;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    public class UnityAnalogInput : UnityIOBase, IUnityDataProvider
    {
        #region Property Fields
        public static readonly EntityClass UnityAnalogInputClass = new EntityClass(typeof(UnityAnalogInput).Name, (int)UnityType.UnityAnalogInput) { Label = "Unity Analog Input" };
        /// <summary>
        /// Keeps the Guid out of ConfigToolFormat (XML) and large device output for this class.
        /// </summary>
        static UnityAnalogInput()
        {
            // UnityAnalogInputClass is declared above, so it is already built when this static
            // constructor passes it on.
            UnityEntityBase.RemoveEntityProperties(UnityAnalogInputClass);
        }

        public String Description
        {
            // Built on every read: IOValueID 4 gives "Analog Input 4".
            get { return "Analog Input " + IOValueID.ToString(); }
        }


        public static readonly EntityProperty ModeProperty = new EntityProperty(302, "Mode");
        /// <summary>
        /// Byte-typed, so only 0 to 255 can be stored.
        /// </summary>
        public Byte Mode
        {
            get { return GetValue<Byte>(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }
        
        public static readonly EntityProperty AverageCountProperty = new EntityProperty(303, "AverageCount");
        public Byte AverageCount
        {
            get { return GetValue<Byte>(AverageCountProperty); }
            set { SetValue(AverageCountProperty, value); }
        }

        public static readonly EntityProperty UnityDataTypeEnumProperty = new EntityProperty(300, "UnityDataTypeEnum");
        public UnityDataTypeEnum UnityDataTypeEnum
        {
            get { return GetValue<UnityDataTypeEnum>(UnityDataTypeEnumProperty); }
            set { SetValue(UnityDataTypeEnumProperty, value); }
        }
        public String UnityDataTypeEnumDescription
        {
            // Enum name of the stored value; a value with no named member comes back as its
            // digits.
            get { return UnityDataTypeEnum.ToString(); }
        }

        public static readonly EntityProperty SampleRateProperty = new EntityProperty(301, "SampleRate");
        public Int16 SampleRate
        {
            get { return GetValue<Int16>(SampleRateProperty); }
            set { SetValue(SampleRateProperty, value); }
        }
        #endregion
    }
}
