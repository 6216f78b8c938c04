/*
 * Adds hex string backing elements for each free form CAN selector in the device configuration
 * XML. For every FreeFormCanMessage, each FreeFormCanSelector's high and low words are joined into
 * one 64-bit value. That value is written as uppercase hex cut to SelectorLength/4 digits, as
 * SelectorDefinitionBacking. The mask words go through the same steps into
 * SelectorMaskDefinitionBacking, with a missing mask word taken as all ones. On LCP hardware, for
 * message types containing "Send", the bytes are reversed before formatting.
 */
namespace IxtaTix.ObjectModel.UpgradeItems
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using IxtaTix.ObjectModel.DeviceInformation;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.HardwareDefinitions;

    /// <summary>
    ///     Backing property changed to string instead of long for bit mask association was not occuring correctly.
    /// </summary>
    public class UpgradeFreeFormFilters : UpgradeMethod
    {
        /// <summary>
        ///     Initializes a new instance of the UpgradeFreeFormFilters class
        /// </summary>
        public UpgradeFreeFormFilters()
            : base(DeviceConfiguration.DeviceConfigurationPath, 2810127L)
        {
        }

        /// <summary>
        ///     Make the change
        /// </summary>
        /// <param name="document">XDocument that contains the data</param>
        /// <param name="context">Collection of information pertaining to the processing</param>
        public override void UpgradeData(XDocument document, Dictionary<string, object> context)
        {
            foreach (var xFreeForm in document.Descendants("FreeFormCanMessage"))
            {
                var canMessageType = xFreeForm.Element("CanMessageType").Value;
                // SelectorLength counts bits, and dividing by 4 gives hex digits, e.g. 32 gives 8
                // digits and 29 gives 7.
                var selectorLength = Convert.ToInt32(xFreeForm.Element("SelectorLength").Value);
                foreach (var xFilter in xFreeForm.Descendants("FreeFormCanSelector"))
                {
                    var lowWord = Convert.ToUInt32(xFilter.Element("SelectorDefinitionLWord").Value);
                    // A missing high word counts as 0, so the value is the low word alone.
                    var highWord = 0U;
                    if (xFilter.Element("SelectorDefinitionHWord") != null)
                    {
                        highWord = Convert.ToUInt32(xFilter.Element("SelectorDefinitionHWord").Value);
                    }

                    // Example: high word 1, low word 2 gives 0x100000002.
                    var selectorAsInt = ((ulong)highWord << 32) | lowWord;
                    // PadLeft only lengthens, and Substring keeps the leftmost digits. 0x1F with
                    // length 16 gives "001F", while 0x100000002 with length 16 gives "1000".
                    var selectorString = selectorAsInt.ToString("X").PadLeft(selectorLength / 4, '0').Substring(0, selectorLength / 4);

                    if (HardwareApplication.AllLCPHardwareList != null && HardwareApplication.AllLCPHardwareList.Contains(ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName) && canMessageType.Contains("Send"))
                    {
                        // On a little-endian machine, reversing the bytes swaps the byte order.
                        // Low word 0x1234 becomes 0x3412000000000000, is padded to 16 digits, and
                        // with length 16 yields "3412".
                        var bytes = BitConverter.GetBytes(selectorAsInt);
                        Array.Reverse(bytes);
                        selectorAsInt = BitConverter.ToUInt64(bytes, 0);
                        selectorString = selectorAsInt.ToString("X").PadLeft(16, '0').Substring(0, selectorLength / 4);
                    }

                    // The backing is added next to the original word elements, which stay in
                    // place.
                    xFilter.Add(new XElement("SelectorDefinitionBacking", selectorString));

                    if (xFilter.Element("SelectorDefinitionLWordMask") != null)
                    {
                        lowWord = Convert.ToUInt32(xFilter.Element("SelectorDefinitionLWordMask").Value);
                    }
                    else
                    {
                        // A missing mask word becomes all ones, so every bit of that half is kept.
                        lowWord = uint.MaxValue;
                    }

                    if (xFilter.Element("SelectorDefinitionHWordMask") != null)
                    {
                        highWord = Convert.ToUInt32(xFilter.Element("SelectorDefinitionHWordMask").Value);
                    }
                    else
                    {
                        highWord = uint.MaxValue;
                    }

                    // The mask is combined, cut and, below, byte-swapped exactly like the selector
                    // itself.
                    selectorAsInt = ((ulong)highWord << 32) | lowWord;
                    selectorString = selectorAsInt.ToString("X").PadLeft(selectorLength / 4, '0').Substring(0, selectorLength / 4);

                    if (HardwareApplication.AllLCPHardwareList != null && HardwareApplication.AllLCPHardwareList.Contains(ConfigurationService.CurrentConfiguration.ConfigurationInformation.DeviceName) && canMessageType.Contains("Send"))
                    {
                        var bytes = BitConverter.GetBytes(selectorAsInt);
                        Array.Reverse(bytes);
                        selectorAsInt = BitConverter.ToUInt64(bytes, 0);
                        selectorString = selectorAsInt.ToString("X").PadLeft(16, '0').Substring(0, selectorLength / 4);
                    }

                    // The mask backing goes on the same selector element as the definition
                    // backing.
                    xFilter.Add(new XElement("SelectorMaskDefinitionBacking", selectorString));
                }
            }
        }
    }
}
