/*
 * Holds the selector (a filter value and its mask) for a free-form CAN message, plus the
 * collection of map items under it. The value and mask are kept as hex strings in the Backing
 * properties. The Formatted properties edit them padded and grouped in pairs, the Binary
 * properties show them as bits, and SerializationStarted converts each into a high and a low
 * 32-bit word property. The hex digit count is always the parent message's SelectorLength divided
 * by four, so the formatted properties and word conversion expect Parent to be a
 * FreeFormCanMessage. Export, import and delete are forwarded to every map item.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public class FreeFormCanSelector : EntityBase
    {
        public static readonly EntityClass FreeFormCanSelectorClass =
            new EntityClass("FreeFormCanSelector")
            {
                LegacyName = "FreeFormDataSelector"
            };

        /// <summary>
        /// Ids 101 to 108 key the stored values; the message id and both Backing strings also carry
        /// the ConfigToolFormat flag.
        /// </summary>
        public static readonly EntityProperty FreeFormCanMessageIdProperty =
            new EntityProperty(101, "FreeFormCanMessageId", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty SelectorDefinitionLWordProperty =
            new EntityProperty(102, "SelectorDefinitionLWord");

        public static readonly EntityProperty SelectorDefinitionHWordProperty =
            new EntityProperty(103, "SelectorDefinitionHWord");

        public static readonly EntityProperty MapItemsProperty =
            new EntityProperty(104, "MapItems");

        public static readonly EntityProperty SelectorDefinitionMaskLWordProperty =
            new EntityProperty(105, "SelectorDefinitionLWordMask");

        public static readonly EntityProperty SelectorDefinitionMaskHWordProperty =
            new EntityProperty(106, "SelectorDefinitionHWordMask");

        /// <summary>
        /// The Backing strings are the edited source of truth; the H/L word and mask properties are
        /// rewritten from them in SerializationStarted.
        /// </summary>
        public static readonly EntityProperty SelectorDefinitionBackingProperty =
            new EntityProperty(107, "SelectorDefinitionBacking", SerializerFormats.ConfigToolFormat);

        public static readonly EntityProperty SelectorMaskDefinitionBackingProperty =
            new EntityProperty(108, "SelectorMaskDefinitionBacking", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// Masks start at zero and the Backing strings start empty; an empty string later parses to
        /// a zero word in SetStringFromWords.
        /// </summary>
        public FreeFormCanSelector()
        {
            MapItems = new EntityCollection<FreeFormCanMapItem>();
            SelectorDefinitionLWordMask = 0x0;
            SelectorDefinitionHWordMask = 0x0;
            SelectorDefinitionBacking = string.Empty;
            SelectorMaskDefinitionBacking = string.Empty;
        }

        /// <summary>
        /// Base preparation runs before the null check, so only the forwarding to map items is
        /// skipped when an argument is null.
        /// </summary>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);

            if (package == null || validationitems == null    )
                return;

            foreach (var item in MapItems)
                item.PrepareForExport(package, validationitems);
        }


        /// <summary>
        /// As with export, the base import always runs, and each map item imports from the same
        /// package and shares the same reprocessItems list and nameShifts map.
        /// </summary>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            if (package == null || exportItem == null)
                return;

            foreach (var item in MapItems)
                item.ImportItem(package, exportItem, reprocessItems, nameShifts);
        }

        /// <summary>
        /// Runs before this selector is written out and refreshes the word properties from the
        /// Backing strings; nothing happens unless Parent is a FreeFormCanMessage.
        /// </summary>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            if (Parent is FreeFormCanMessage parent)
            {
                string selectorA;
                string selectorB;
                // HasFlag with the OR of two flags is true only when the platform format has both
                // flags set; the message type must also contain "Send" for the byte-swapped path.
                if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) && ((FreeFormCanMessage)Parent).CanMessageType.Contains("Send"))
                {
                    // Despite its name, numberOfNybbles holds SelectorLength in bits; dividing it
                    // by four gives the number of hex digits.
                    int numberOfNybbles = ((FreeFormCanMessage)Parent).SelectorLength;
                    // The hex text is right-padded to 16 digits, and reversing the 8 bytes swaps
                    // the byte order of the whole 64-bit value. For example, with SelectorLength
                    // 16, "1234" becomes 0x1234000000000000, swaps to 0x3412 and yields "3412".
                    ulong convertedNewValue = Convert.ToUInt64(SelectorDefinitionBacking.PadRight(16, '0'), 16);
                    byte[] temp = BitConverter.GetBytes(convertedNewValue);
                    Array.Reverse(temp);
                    convertedNewValue = BitConverter.ToUInt64(temp, 0);
                    // ToString("X") drops leading zeros, so PadLeft restores the digit count and
                    // Substring keeps the leading SelectorLength / 4 digits.
                    selectorA = convertedNewValue.ToString("X").PadLeft(numberOfNybbles / 4, '0').Substring(0, numberOfNybbles / 4);

                    // The mask goes through the same pad, byte swap and trim as the value.
                    convertedNewValue = Convert.ToUInt64(SelectorMaskDefinitionBacking.PadRight(16, '0'), 16);
                    temp = BitConverter.GetBytes(convertedNewValue);
                    Array.Reverse(temp);
                    convertedNewValue = BitConverter.ToUInt64(temp, 0);
                    selectorB = convertedNewValue.ToString("X").PadLeft(numberOfNybbles / 4, '0').Substring(0, numberOfNybbles / 4);
                }
                else
                {

                    // Other platforms or message types pass the Backing strings through unchanged.
                    selectorA = SelectorDefinitionBacking;
                    selectorB = SelectorMaskDefinitionBacking;
                }

                // The value and the mask each fill their own high and low word pair.
                SetStringFromWords(selectorA, SelectorDefinitionHWordProperty, SelectorDefinitionLWordProperty);
                SetStringFromWords(selectorB, SelectorDefinitionMaskHWordProperty, SelectorDefinitionMaskLWordProperty);

                // Below 64 bits the high mask word is cleared and the low mask word keeps only
                // SelectorLength low bits: SelectorLength 16 gives 0xffffffff >> 16 = 0x0000ffff,
                // and 32 shifts by 0 and keeps all bits.
                if (parent.SelectorLength != 64)
                {
                    SelectorDefinitionHWordMask = 0x0;
                    SelectorDefinitionLWordMask &= 0xffffffff >> (32 - parent.SelectorLength);
                }
            }
        }

        public EntityCollection<FreeFormCanMapItem> MapItems
        {
            get { return GetValue<EntityCollection<FreeFormCanMapItem>>(MapItemsProperty); }
            private set { SetValue(MapItemsProperty, value); }
        }

        /// <summary>
        /// Produces two CRLF-ended lines that show the filter and the mask in binary.
        /// </summary>
        public string BitDescription
        {
            get
            {
                return string.Format("Filter(bin):      {0}\r\nFilter Mask(bin): {1}\r\n", SelectorDefinitionBinary, SelectorMaskDefinitionBinary);
            }
        }

        /// <summary>
        /// Each hex digit becomes four binary digits, so "A3" gives "10100011"; a null Backing
        /// gives an empty string, and a non-hex character makes Convert.ToInt32 throw.
        /// </summary>
        public string SelectorDefinitionBinary
        {
            get
            {
                string outString = "";

                if (SelectorDefinitionBacking != null)
                    for (int i = 0; i < SelectorDefinitionBacking.Length; i++)
                        outString += Convert.ToString(Convert.ToInt32(SelectorDefinitionBacking.Substring(i, 1), 16), 2).PadLeft(4, '0');
                return outString;
            }
        }
        /// <summary>
        /// Mask counterpart of SelectorDefinitionBinary, with the same per-digit expansion.
        /// </summary>
        public string SelectorMaskDefinitionBinary
        {
            get
            {
                string outString = "";

                if (SelectorMaskDefinitionBacking != null)
                    for (int i = 0; i < SelectorMaskDefinitionBacking.Length; i++)
                        outString += Convert.ToString(Convert.ToInt32(SelectorMaskDefinitionBacking.Substring(i, 1), 16), 2).PadLeft(4, '0');
                return outString;
            }
        }

        public uint SelectorDefinitionHWordMask
        {
            get { return GetValue<uint>(SelectorDefinitionMaskHWordProperty); }
            set { SetValue(SelectorDefinitionMaskHWordProperty, value); }
        }
        public uint SelectorDefinitionLWordMask
        {
            get { return GetValue<uint>(SelectorDefinitionMaskLWordProperty); }
            set { SetValue(SelectorDefinitionMaskLWordProperty, value); }
        }



        /// <summary>
        /// The getter right-pads with '0' to SelectorLength / 4 digits, then inserts spaces from
        /// the right every two characters. For example, "12345678" becomes "12 34 56 78"; a null
        /// Backing is returned as null.
        /// </summary>
        public string SelectorMaskDefinitionFormatted
        {
            get
            {
                string result = SelectorMaskDefinitionBacking;

                if (result != null)
                {
                    int numberOfNybbles = ((FreeFormCanMessage)Parent).SelectorLength;
                    result = result.PadRight(numberOfNybbles / 4, '0');

                    for (int i = result.Length - (result.Length % 2) - 2; i > 1; i -= 2)
                        result = result.Insert(i, " ");
                }

                return result;
            }
            // The setter drops spaces and uppercases the input. ulong.Parse serves only as a
            // check: non-hex text, empty text, more than 16 digits or a null value throws, and the
            // catch leaves the Backing unchanged.
            set
            {
                try
                {
                    string result = value.Replace(" ", string.Empty).ToUpper();

                    ulong.Parse(result, System.Globalization.NumberStyles.HexNumber);
                    // Longer input keeps its leftmost SelectorLength / 4 digits, and shorter input
                    // is right-padded with '0'; with SelectorLength 16, "ab c" is stored as
                    // "ABC0".
                    int requiredLength = ((FreeFormCanMessage)Parent).SelectorLength;
                    if (result.Length > requiredLength / 4)
                        result = result.Substring(0, requiredLength / 4);
                    SelectorMaskDefinitionBacking = result.PadRight(requiredLength / 4, '0');
                }
                catch
                {
                    // do nothing, parsing failed for some reason
                }
            }

        }
        public uint SelectorDefinitionLWord
        {
            get { return GetValue<uint>(SelectorDefinitionLWordProperty); }
            set { SetValue(SelectorDefinitionLWordProperty, value); }
        }
        public uint SelectorDefinitionHWord
        {
            get { return GetValue<uint>(SelectorDefinitionHWordProperty); }
            set { SetValue(SelectorDefinitionHWordProperty, value); }
        }

        /// <summary>
        /// Value counterpart of SelectorMaskDefinitionFormatted, with the same padding, spacing,
        /// validation and truncation rules.
        /// </summary>
        public string SelectorDefinitionFormatted
        {
            get
            {
                string result = SelectorDefinitionBacking;

                if (result != null)
                {
                    int numberOfNybbles = ((FreeFormCanMessage)Parent).SelectorLength;
                    result = result.PadRight(numberOfNybbles / 4, '0');

                    for (int i = result.Length - (result.Length % 2) - 2; i > 1; i -= 2)
                        result = result.Insert(i, " ");
                }
                return result;

            }
            set
            {
                try
                {
                    string result = value.Replace(" ", string.Empty).ToUpper();

                    ulong.Parse(result, System.Globalization.NumberStyles.HexNumber);
                    int requiredLength = ((FreeFormCanMessage)Parent).SelectorLength;
                    if (result.Length > requiredLength / 4)
                        result = result.Substring(0, requiredLength / 4);
                    SelectorDefinitionBacking = result.PadRight(requiredLength / 4, '0');
                }
                catch
                {
                    // do nothing, parsing failed for some reason
                }
            }
        }
        public string FreeFormCanMessageId
        {
            get { return GetValue<string>(FreeFormCanMessageIdProperty); }
            set { SetValue(FreeFormCanMessageIdProperty, value); }
        }
        /// <summary>
        /// Clearing MapItems after the base delete removes the child items along with the selector.
        /// </summary>
        protected override void OnDelete()
        {
            base.OnDelete();
            MapItems.Clear();
        }
        public string SelectorDefinitionBacking
        {
            get { return GetValue<string>(SelectorDefinitionBackingProperty); }
            set { SetValue(SelectorDefinitionBackingProperty, value); }
        }
        public string SelectorMaskDefinitionBacking
        {
            get { return GetValue<string>(SelectorMaskDefinitionBackingProperty); }
            set { SetValue(SelectorMaskDefinitionBackingProperty, value); }
        }
        /// <summary>
        /// Splits a hex string into a 64-bit number and writes its low and high 32 bits to the
        /// given properties. Any exception, such as a null value, is caught, and then no property
        /// is written.
        /// </summary>
        private void SetStringFromWords(string value, EntityProperty HWordProperty, EntityProperty LWordProperty)
        {
            uint hWord = 0x0;
            uint lWord = 0x0;
            try
            {
                int requiredLength = ((FreeFormCanMessage)Parent).SelectorLength;

                // Unlike the Formatted setters, an over-long string keeps its rightmost
                // SelectorLength / 4 digits here; "123456" with SelectorLength 16 keeps "3456".
                if (value.Length > requiredLength / 4)
                    value = value.Substring(value.Length - (requiredLength / 4), requiredLength / 4);

                ulong tempWord = 0;

                // If TryParse fails, tempWord is 0, so text that is not hex yields zero words
                // instead of an error.
                ulong.TryParse(value, System.Globalization.NumberStyles.HexNumber, null, out tempWord);

                lWord = (uint)(tempWord & 0xffffffff);
                hWord = (uint)(tempWord >> 32);

                // Passing the value's high-word property selects the value path, which writes both
                // words whatever the length; any other pair is treated as the mask.
                if (HWordProperty == SelectorDefinitionHWordProperty)
                {
                    SetValue(LWordProperty, lWord);
                    SetValue(HWordProperty, hWord);
                }
                else
                {
                    // For a mask, 64 bits writes both words, and every other length zeroes the
                    // high word. 32 bits writes the low word as parsed, and 24 or fewer trims it
                    // below; for other lengths the low word is left as it was.
                    if (((FreeFormCanMessage)Parent).SelectorLength == 64)
                    {
                        SetValue(HWordProperty, hWord);
                        SetValue(LWordProperty, lWord);
                    }
                    else
                    {
                        SetValue(HWordProperty, 0u);
                        //if we are dealing with a 32-bit value, just set the LWord and short circut
                        if (((FreeFormCanMessage)Parent).SelectorLength == 32)
                            SetValue(LWordProperty, lWord);
                        //if we are dealing with 24 bits or fewer, clear the unused bytes
                        else if (((FreeFormCanMessage)Parent).SelectorLength <= 24)
                        {
                            // BitConverter byte order follows the machine, so on a little-endian
                            // host temp[0] is the lowest byte. With SelectorLength 16, "FF00"
                            // gives bytes 00 FF 00 00; temp[2] and temp[3] are zeroed, and the
                            // result stays 0xFF00.
                            byte[] temp = BitConverter.GetBytes(lWord);
                            temp[3] = 0;
                            temp[2] = requiredLength < 24 ? (byte)0 : temp[2];
                            temp[1] = requiredLength < 16 ? (byte)0 : temp[1];
                            temp[0] = requiredLength < 8 ? (byte)0 : temp[0];
                            SetValue(LWordProperty, BitConverter.ToUInt32(temp, 0));
                        }
                    }
                }
            }
            catch
            {
                // do nothing, parsing failed for some reason
            }
        }
    }
}
