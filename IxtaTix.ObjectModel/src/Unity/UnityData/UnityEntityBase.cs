using System;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    /// <summary>
    /// Base for stored Unity entities; adds Size (id 199) to every subclass.
    /// </summary>
    public class UnityEntityBase : EntityBase
    {
        #region Property Fields
        public static readonly EntityProperty SizeProperty = new EntityProperty(199, "Size");
        public Int16 Size
        {
            get { return GetValue<Int16>(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Each subclass calls this from its static constructor with its own class, so
        /// EntityBase.GuidProperty is left out of ConfigToolFormat (XML) and large device output
        /// for that class.
        /// </summary>
        public static void RemoveEntityProperties(EntityClass entityClass)
        {
            entityClass.AddPropertyFilterProperty(EntityBase.GuidProperty,
                SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        }
        #endregion
    }
}
