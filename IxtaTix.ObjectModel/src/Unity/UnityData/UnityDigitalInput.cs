/*
 * Describes one digital input channel and inherits its channel number from UnityIOBase. It stores
 * three Int16 values, OpenValue, CloseValue and ErrorValue. Each is also exposed as a hex string
 * for editing, and a hex string that fails to parse sets its value to 0.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Unity.UnityHeaders;
using System.Globalization;

namespace IxtaTix.ObjectModel.Unity.UnityData
{
    public class UnityDigitalInput : UnityIOBase, IUnityDataProvider
    {
        /// <summary>
        /// Static field initializers run before the static constructor body even though the field
        /// is declared below, so UnityDigitalInputClass is already built when passed here.
        /// </summary>
        static UnityDigitalInput()
        {
            UnityEntityBase.RemoveEntityProperties(UnityDigitalInputClass);
        }
        #region Property Fields
        public static readonly EntityClass UnityDigitalInputClass = new EntityClass(typeof(UnityDigitalInput).Name, (int)UnityType.UnityDigitalInput) { Label = "Unity Digital Input" };

        public String Description
        {
            // Built on each read: IOValueID 2 gives "Digital Input 2".
            get { return "Digital Input " + IOValueID.ToString(); }
        }

        public static readonly EntityProperty OpenValueProperty = new EntityProperty(303, "OpenValue");
        public Int16 OpenValue
        {
            get { return GetValue<Int16>(OpenValueProperty); }
            set { SetValue(OpenValueProperty, value); }
        }

        public static readonly EntityProperty CloseValueProperty = new EntityProperty(304, "CloseValue");
        public Int16 CloseValue
        {
            get { return GetValue<Int16>(CloseValueProperty); }
            set { SetValue(CloseValueProperty, value); }
        }

        public static readonly EntityProperty ErrorValueProperty = new EntityProperty(305, "ErrorValue");
        public Int16 ErrorValue
        {
            get { return GetValue<Int16>(ErrorValueProperty); }
            set { SetValue(ErrorValueProperty, value); }
        }

        public String OpenValueHex
        {
            // Negative values print as four hex digits in two's complement: -1 reads as "FFFF".
            get { return OpenValue.ToString("X"); }
            set
            {
                try
                {
                    // Four hex digits fill the Int16, so "FFFF" parses back to -1 and "8000" to
                    // -32768. Five or more significant digits overflow and end in the catch.
                    OpenValue = Int16.Parse(value, NumberStyles.HexNumber);
                }
                catch
                {
                    // Null, empty or non-hex input also stores 0.
                    OpenValue = 0;
                }
            }
        }

        public String CloseValueHex
        {
            get { return CloseValue.ToString("X"); }
            set
            {
                try
                {
                    // Same parsing and overflow rules as OpenValueHex.
                    CloseValue = Int16.Parse(value, NumberStyles.HexNumber);
                }
                catch
                {
                    CloseValue = 0;
                }
            }
        }

        public String ErrorValueHex
        {
            get { return ErrorValue.ToString("X"); }
            set
            {
                try
                {
                    // Same parsing and overflow rules as OpenValueHex.
                    ErrorValue = Int16.Parse(value, NumberStyles.HexNumber);
                }
                catch
                {
                    ErrorValue = 0;
                }
            }
        }
        #endregion
    }
}
