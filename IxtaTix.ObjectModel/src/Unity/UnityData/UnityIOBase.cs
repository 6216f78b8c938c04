/*
 * Base for input channels that adds IOValueID, the number UnityAnalogInput and UnityDigitalInput
 * put into their Description text.
 */
using System;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    public class UnityIOBase : UnityEntityBase
    {
        #region Property Fields

        public static readonly EntityProperty IOValueIDProperty = new EntityProperty(0xCA, "IOValueID");
        public Int16 IOValueID
        {
            get { return GetValue<Int16>(IOValueIDProperty); }
            set { SetValue(IOValueIDProperty, value); }
        }
        #endregion
    }    
}
