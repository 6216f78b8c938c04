/*
 * Holds one variable value entity: its ID, a data type code, a description and the value itself as
 * a Double. Unlike UnityAnalogInput, the data type is stored as a raw Int16 and cast to
 * UnityDataTypeEnum only to produce its name.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Unity.UnityHeaders;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    public class UnityValue : UnityEntityBase, IUnityDataProvider
    {
        #region Property Fields
        public static readonly EntityClass UnityValueClass = new EntityClass(typeof(UnityValue).Name, (int)UnityType.UnityValue) { Label = "Unity Variable Value" };
        static UnityValue()
        {
            UnityEntityBase.RemoveEntityProperties(UnityValueClass);
        }

        public static readonly EntityProperty ValueIDProperty = new EntityProperty(202, "ValueID");
        public Int16 ValueID
        {
            get { return GetValue<Int16>(ValueIDProperty); }
            set { SetValue(ValueIDProperty, value); }
        }

        public static readonly EntityProperty UnityDataTypeEnumProperty = new EntityProperty(203, "UnityDataTypeEnum");
        public Int16 UnityDataTypeEnum
        {
            get { return GetValue<Int16>(UnityDataTypeEnumProperty); }
            set { SetValue(UnityDataTypeEnumProperty, value); }
        }

        public String UnityDataTypeEnumDescription
        {
            // The cast accepts any Int16; a code with no named member reads back as its digits.
            get { return ((UnityDataTypeEnum)UnityDataTypeEnum).ToString(); }
        }

        public static readonly EntityProperty DescriptionProperty = new EntityProperty(204, "Description");
        public String Description
        {
            get { return GetValue<String>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public static readonly EntityProperty ValueDataProperty = new EntityProperty(205, "ValueData");
        /// <summary>
        /// Always stored as a Double whatever UnityDataTypeEnum holds; nothing here converts
        /// between the two.
        /// </summary>
        public Double ValueData
        {
            get { return GetValue<Double>(ValueDataProperty); }
            set { SetValue(ValueDataProperty, value); }
        }

        #endregion
    }
}
