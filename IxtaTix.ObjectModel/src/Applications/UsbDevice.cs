/*
 * Describes one USB device as an entity holding numeric location and identity values plus three
 * descriptive strings. Each value is stored through the base GetValue/SetValue, keyed by a static
 * EntityProperty. DisplayOrdinal on each descriptor sets a display order from 1 to 9 that follows
 * declaration order. Only the string descriptors also carry a FixedSizeProperty of 64. The
 * constructor assigns nothing, so no value is set until a caller assigns it.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class UsbDevice : EntityBase
    {
        #region Properties
        public static readonly EntityClass UsbDeviceClass = new EntityClass("UsbDevice");

        /// <summary>
        /// DisplayOrdinal runs 1 to 9 without gaps across the nine descriptors, while the ids go
        /// 100 to 107 and then 109.
        /// </summary>
        public static readonly EntityProperty StackNoProperty = new EntityProperty(100, "StackNo") { DisplayOrdinal=1 };

        /// <summary>StackNo</summary>
        public uint StackNo
        {
            get { return GetValue<uint>(StackNoProperty); }
            set { SetValue(StackNoProperty, value); }
        }

        /// <summary>
        /// StackNo, BusNo and DevNo hold the device's location as unsigned values set by the
        /// caller; this class does not check their ranges.
        /// </summary>
        public static readonly EntityProperty BusNoProperty = new EntityProperty(101, "BusNo") { DisplayOrdinal=2 };

        /// <summary>BusNo</summary>
        public uint BusNo
        {
            get { return GetValue<uint>(BusNoProperty); }
            set { SetValue(BusNoProperty, value); }
        }

        public static readonly EntityProperty DevNoProperty = new EntityProperty(102, "DevNo") { DisplayOrdinal=3 };

        /// <summary>DevNo</summary>
        public uint DevNo
        {
            get { return GetValue<uint>(DevNoProperty); }
            set { SetValue(DevNoProperty, value); }
        }

        /// <summary>
        /// VendorId, ProductId and DeviceClass are stored as uint like the location fields, with no
        /// fixed size given.
        /// </summary>
        public static readonly EntityProperty VendorIdProperty = new EntityProperty(103, "VendorId") { DisplayOrdinal=4 };

        /// <summary>VendorId</summary>
        public uint VendorId
        {
            get { return GetValue<uint>(VendorIdProperty); }
            set { SetValue(VendorIdProperty, value); }
        }

        public static readonly EntityProperty ProductIdProperty = new EntityProperty(104, "ProductId") { DisplayOrdinal=5 };

        /// <summary>ProductId</summary>
        public uint ProductId
        {
            get { return GetValue<uint>(ProductIdProperty); }
            set { SetValue(ProductIdProperty, value); }
        }

        public static readonly EntityProperty DeviceClassProperty = new EntityProperty(105, "DeviceClass") { DisplayOrdinal=6 };

        /// <summary>DeviceClass</summary>
        public uint DeviceClass
        {
            get { return GetValue<uint>(DeviceClassProperty); }
            set { SetValue(DeviceClassProperty, value); }
        }

        /// <summary>
        /// The three string descriptors alone set FixedSizeProperty = 64; the uint descriptors
        /// leave it unset.
        /// </summary>
        public static readonly EntityProperty ManufacturerProperty = new EntityProperty(106, "Manufacturer") { DisplayOrdinal=7, FixedSizeProperty=64 };

        /// <summary>Manufacturer</summary>
        public string Manufacturer
        {
            get { return GetValue<string>(ManufacturerProperty); }
            set { SetValue(ManufacturerProperty, value); }
        }

        public static readonly EntityProperty ProductProperty = new EntityProperty(107, "Product") { DisplayOrdinal=8, FixedSizeProperty=64 };

        /// <summary>Product</summary>
        public string Product
        {
            get { return GetValue<string>(ProductProperty); }
            set { SetValue(ProductProperty, value); }
        }

        public static readonly EntityProperty SerialNumberProperty = new EntityProperty(109, "SerialNumber") { DisplayOrdinal=9, FixedSizeProperty=64 };

        /// <summary>SerialNumber</summary>
        public string SerialNumber
        {
            get { return GetValue<string>(SerialNumberProperty); }
            set { SetValue(SerialNumberProperty, value); }
        }

        #endregion Properties

        /// <summary>
        /// Unlike SystemData, nothing is seeded here, so every property stays unset until assigned.
        /// </summary>
        public UsbDevice()
            : base()
        {
        }
    }
}
