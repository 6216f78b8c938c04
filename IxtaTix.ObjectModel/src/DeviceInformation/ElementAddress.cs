/*
 * Describes a CAN port address range as a low and a high value and provides an ordering for such
 * ranges. The comparer sorts by AddressLow and breaks ties with AddressHigh. Validation checks the
 * range only when the element sits under a CANPort, and it reports problems against the port
 * itself.
 */
using System;
using System.Collections;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public class ElementAddressLowComparer : IComparer
    {

        #region IComparer Members

        /// <summary>
        /// Orders by AddressLow, then by AddressHigh. For example, (5,10) sorts before (5,20), and
        /// (3,40) sorts before (5,0). Equal pairs give 0, and 0 is also returned when either
        /// argument is null.
        /// </summary>
        public int Compare(object x, object y)
        {
            ElementAddress add_x = x as ElementAddress;
            ElementAddress add_y = y as ElementAddress;
            
            if (x == null || y == null) return 0;

            if (add_x.AddressLow == add_y.AddressLow)
            {
                if (add_x.AddressHigh == add_y.AddressHigh)
                {
                    return 0;
                }
                else if (add_x.AddressHigh < add_y.AddressHigh)
                {
                    return -1;
                }
                else 
                {
                    return 1;
                }       

            }
            
            if (add_x.AddressLow < add_y.AddressLow)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        #endregion
    }

    public class ElementAddress: EntityBase
    {
        public static readonly EntityClass ElementAddressClass = new EntityClass("CanPortAddressElement") { LegacyName = "range" };
        
        public static readonly EntityProperty AddressLowProperty = new EntityProperty(101, "AddressLow");
        public static readonly EntityProperty AddressHighProperty = new EntityProperty(102, "AddressHigh");
        
        public Int32 AddressLow
        {
            get { return this.GetValue<Int32>(AddressLowProperty); }
            set { this.SetValue(AddressLowProperty, value); }
        }
        public Int32 AddressHigh
        {
            get { return this.GetValue<Int32>(AddressHighProperty); }
            set { this.SetValue(AddressHighProperty, value); }
        }

        /// <summary>
        /// Joins the low and high values with a dash: low 16 and high 31 give "16-31".
        /// </summary>
        public string ObjectDescription
        {
            get
            {
                return this.AddressLow.ToString() + "-" + this.AddressHigh.ToString();
            }
        }

        /// <summary>
        /// Called by the ValidationService to peform any object specifc validation
        /// </summary>
        /// <param name="validationItems">the validation items to fill in with any validation errors</param>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null) { return; }
            base.OnValidate(validationItems, null);

            // Only elements whose parent is a CANPort are checked. Any other parent skips the
            // range check.
            CANPort can = this.Parent as CANPort;

            if (can != null)
            {
                // Both ends must lie in 0-255, and low must not exceed high. Equal values, such as
                // 7-7, pass. The warning is attached to the port rather than to this element.
                if (AddressLow > AddressHigh || AddressLow < 0 || AddressLow > 255 || AddressHigh < 0 || AddressHigh > 255)
                {
                    validationItems.Add(new ValidationError(
                        "Address range on port " + can.ObjectDescription + " is invalid. Make sure the start address is less than the end address. Valid range is 0-255",
                        "Element Address", ErrorLevel.Warning, can));
                }
            }
        }
    }
}
