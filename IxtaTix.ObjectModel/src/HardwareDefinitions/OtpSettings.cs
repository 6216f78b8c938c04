/*
 * Exposes a hardware definition's OTP fields, prints them as a text or JSON-style listing, and
 * packs them into a 768-byte image. Instance properties forward to
 * ParentDefinition.HardwareModel.OTP. The static ones instead read the current configuration or
 * today's date. CreateOtpFile needs SetBlock2 to have supplied the IO block first. The image it
 * builds is a 256-byte OTP block ending in schema version and CRC, then that IO block padded to
 * 256 bytes, then 256 zero bytes.
 */
using IxtaTix.Core.Framework;
using IxtaTix.Core.HardwareDefinitionProto;
using Ahsoka.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ProtoBuf;
using IxtaTix.ObjectModel.Applications;
using MediaApp = IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp;
using RadioType = IxtaTix.Core.HardwareDefinitionProto.RadioType;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public class OtpSettings
    {
        public OtpSettings(HardwareDefinitionBase def)
        {
            ParentDefinition = def;
        }

        public HardwareDefinitionBase ParentDefinition { get; }

        /// <summary>
        /// Stays null until SetBlock2 is called. CreateOtpFile calls ToList on it, which throws
        /// ArgumentNullException if it was never set.
        /// </summary>
        private byte[] OtpIOData { get; set; }
        #region OTP Settings


        public HardwareFamilyType OtpHardwareFamily => ParentDefinition.HardwareModel.OTP.OtpHardwareFamily;
        public M2AudioType OtpAudio => ParentDefinition.HardwareModel.OTP.OtpAudio;
        public PicType OtpPic => ParentDefinition.HardwareModel.OTP.OtpPic;
        public ScreenBacklightType OtpScreenBacklight => ParentDefinition.HardwareModel.OTP.OtpScreenBacklight;
        public KeypadBacklightType OtpKeypadBackight => ParentDefinition.HardwareModel.OTP.OtpKeypadBackight;
        public TouchType OtpTouch => ParentDefinition.HardwareModel.OTP.OtpTouch;
        public USBType OtpUsb => ParentDefinition.HardwareModel.OTP.OtpUsb;
        public SdType OtpSd => ParentDefinition.HardwareModel.OTP.OtpSd;
        public Rs485Type OtpRs485 => ParentDefinition.HardwareModel.OTP.OtpRs485;
        public CanType OtpCan => ParentDefinition.HardwareModel.OTP.OtpCan;
        public VideoInType OtpVideoIn => ParentDefinition.HardwareModel.OTP.OtpVideoIn;
        public RadioType OtpRadio => ParentDefinition.HardwareModel.OTP.OtpRadio;
        public BluetoothType OtpBluetooth => ParentDefinition.HardwareModel.OTP.OtpBluetooth;
        public WifiType OtpWifi => ParentDefinition.HardwareModel.OTP.OtpWifi;
        public EthernetType OtpEthernet => ParentDefinition.HardwareModel.OTP.OtpEthernet;
        public EepromType OtpEeprom => ParentDefinition.HardwareModel.OTP.OtpEeprom;
        public TunerType OtpTuner => ParentDefinition.HardwareModel.OTP.OtpTuner;
        public RtcType OtpRtc => ParentDefinition.HardwareModel.OTP.OtpRtc;
        public MfiType OtpMfi => ParentDefinition.HardwareModel.OTP.OtpMfi;
        public MagneticSwitchType OtpMagneticSwitch => ParentDefinition.HardwareModel.OTP.OtpMagneticSwitch;
        public Int32 OtpPcb => (int)ParentDefinition.HardwareModel.OTP.OtpPcb;
        public KeypadType OtpKeyPad => ParentDefinition.HardwareModel.OTP.OtpKeyPad;
        public IoInterfaceType OtpIoInterface => ParentDefinition.HardwareModel.OTP.OtpIoInterface;
        public Int32 OtpMacAddrCount => (int)ParentDefinition.HardwareModel.OTP.OtpMacAddrCount;
        public CoreCount OtpCoreCount => ParentDefinition.HardwareModel.OTP.OtpCoreCount;
        public MemorySize OtpMemorySize => ParentDefinition.HardwareModel.OTP.OtpMemorySize;

        /// <summary>
        /// Today's local date as the eight-digit number yyyyMMdd. It is worked out on every read,
        /// so its value depends on when the listing or image is produced.
        /// </summary>
        public static UInt32 OtpManufactureDate => UInt32.Parse(DateTime.Today.ToString("yyyyMMdd"));
        public H264 OtpH264 => ParentDefinition.HardwareModel.OTP.OtpH264;

        /// <summary>
        /// Static and based on the current configuration, not on ParentDefinition. An empty or null
        /// model identifier gives 0; otherwise the value is the HashCode32 result cast to UInt32.
        /// </summary>
        public static UInt32 OtpModelIdentifierHash
        {
            get
            {
                if (String.IsNullOrEmpty(ConfigurationService.CurrentConfiguration.ConfigurationInformation.ModelIdentifier))
                    return 0;
                else
                    return (UInt32)HashCode32.GetHashCode32(ConfigurationService.CurrentConfiguration.ConfigurationInformation.ModelIdentifier);
            }
        }
        /// <summary>
        /// Reads the LCD type from the current configuration's hardware definition, so it can
        /// differ from the definition this instance describes.
        /// </summary>
        public static LCDType OtpLcdType => ConfigurationService.CurrentConfiguration.HardwareDefinition.HardwareModel.ScreenCapabilities.Lcd;

        public string GetOTPDescription(bool asJSON = false)
        {
            // JSON mode writes tab-indented "key":"value" lines with no braces or commas between
            // them, so callers must wrap and join them. Text mode writes indented "key: value"
            // lines. Both end each line with CRLF.
            var otpTemplate = asJSON ? "\t\t\"{0}\":\"{1}\"" + "\r\n": "   {0}: {1}" + "\r\n";

            var sb = new StringBuilder();

            // The header line with name, template and screen size appears only in text mode.
            if (!asJSON)
                sb.AppendFormat(
                "{0} ({1}/{2}/{3}) with:" + "\r\n" + "\r\n",
                ParentDefinition.DefinitionName,
                ParentDefinition.HardwareTemplate.GetDescription(),
                ParentDefinition.ScreenCapabilities.ScreenSize.Width,
                ParentDefinition.ScreenCapabilities.ScreenSize.Height);

            // This listing covers part of the packed layout. OtpTouch, OtpEeprom and OtpPcb are
            // packed by CreateOtpFile but not listed here.
            sb.AppendFormat(otpTemplate, "HardwareFamily", OtpHardwareFamily.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpPic", OtpPic.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpScreenBacklight", OtpScreenBacklight.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpKeypadBackight", OtpKeypadBackight.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpUsb", OtpUsb.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpSd", OtpSd.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpRs485", OtpRs485.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpCan", OtpCan.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpVideoIn", OtpVideoIn.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpRadio", OtpRadio.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpBluetooth", OtpBluetooth.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpWifi", OtpWifi.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpEthernet", OtpEthernet.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpAudio", OtpAudio.GetDescription());

            sb.AppendFormat(otpTemplate, "OtpTuner", OtpTuner.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpRtc", OtpRtc.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpMfi", OtpMfi.GetDescription());
            sb.AppendFormat(otpTemplate, "OtpMagneticSwitch", OtpMagneticSwitch.GetDescription());

            // From here on, values are written with ToString instead of GetDescription. The key
            // strings are literal, so editing them changes the output consumers see.
            sb.AppendFormat(otpTemplate, "OptKeypad", OtpKeyPad.ToString());
            sb.AppendFormat(otpTemplate, "OptIoInterface", OtpIoInterface.ToString());
            sb.AppendFormat(otpTemplate, "OtpMacAddrCount", OtpMacAddrCount.ToString());
            sb.AppendFormat(otpTemplate, "OtpModelIdentifierHash", OtpModelIdentifierHash.ToString());

            sb.AppendFormat(otpTemplate, "OtpLcdType", OtpLcdType.ToString());
            sb.AppendFormat(otpTemplate, "OtpCoreCount", OtpCoreCount.ToString());
            sb.AppendFormat(otpTemplate, "OtpMemorySize", OtpMemorySize.ToString());
            sb.AppendFormat(otpTemplate, "OtpManufactureDate", OtpManufactureDate.ToString());
            sb.AppendFormat(otpTemplate, "OtpH264", OtpH264.ToString());
            return sb.ToString();
        }


        public Stream CreateOtpFile()
        {

            var blockdata = new List<byte>();
            // Eight zero UInt32 values make 32 leading zero bytes.
            blockdata.AddRange(BitConverter.GetBytes((UInt32)0));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)0));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)0));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)0));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)0));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)0));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)0));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)0));

            // The order and width of these writes define the binary layout, in the machine byte
            // order BitConverter uses. Width and height take 2 bytes each and every other field
            // takes 4. With the 32 leading bytes this totals 32 + 28 + 100 = 160 bytes.
            blockdata.AddRange(BitConverter.GetBytes((UInt32)ParentDefinition.HardwareTemplate));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpHardwareFamily));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpPic));
            blockdata.AddRange(BitConverter.GetBytes((UInt16)ParentDefinition.ScreenCapabilities.ScreenSize.Width));
            blockdata.AddRange(BitConverter.GetBytes((UInt16)ParentDefinition.ScreenCapabilities.ScreenSize.Height));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpScreenBacklight));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpKeypadBackight));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpTouch));

            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpUsb));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpSd));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpRs485));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpCan));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpVideoIn));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpRadio));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpBluetooth));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpWifi));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpEthernet));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpEeprom));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpAudio));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpTuner));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpRtc));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpMfi));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpMagneticSwitch));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpPcb));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpKeyPad));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpIoInterface));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpMacAddrCount));
            blockdata.AddRange(BitConverter.GetBytes(OtpModelIdentifierHash));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpLcdType));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpCoreCount));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpMemorySize));
            blockdata.AddRange(BitConverter.GetBytes(OtpManufactureDate));
            blockdata.AddRange(BitConverter.GetBytes((UInt32)OtpH264));

            var otpData = blockdata;
            // Pads to 240 bytes (256 - 160 - 16 = 80 zeros), leaving 16 bytes for 8 reserved
            // zeros, the schema version and the CRC. If the fields ever passed 240 bytes, the
            // negative count would make Repeat throw.
            otpData.AddRange(Enumerable.Repeat<byte>(0, 256 - otpData.Count - 16));
            otpData.AddRange(Enumerable.Repeat<byte>(0, 8));
            // Keeps only the digits of the IO component version, so "1.2.3" becomes "123" and then
            // 123. A version with no digits gives an empty string, and Convert.ToInt32 throws
            // FormatException.
            Int32 schemaVersion = Convert.ToInt32(new string(
                ParentDefinition.GetVersion(ComponentType.ComponentIo)
                    .Where(c => char.IsDigit(c)).ToArray()));
            otpData.AddRange(BitConverter.GetBytes(schemaVersion));
            // The CRC is computed over the first 252 bytes, including the schema version, and is
            // stored as the block's last 4 bytes, completing 256.
            otpData.AddRange(BitConverter.GetBytes(Crc32.CalculateCrc32(otpData.ToArray(), 0,
                otpData.Count, int.MaxValue, -1)));

            // The IO block is zero-padded to 256 bytes. Data longer than 256 bytes makes the
            // Repeat count negative and throws.
            var ioData = OtpIOData.ToList();
            ioData.AddRange(Enumerable.Repeat<byte>(0, 256 - ioData.Count));

            var zeroPad = new List<byte>(Enumerable.Repeat<byte>(0, 0x100));

            // AllData, otpData and blockdata are one list, so these appends extend the OTP block
            // in place to 256 + 256 + 256 bytes.
            var AllData = otpData;
            AllData.AddRange(ioData);
            AllData.AddRange(zeroPad);
            if (AllData.Count != 768)
                return null;
            // The stream wraps a new array copied from the list and starts at position 0.
            return new MemoryStream(AllData.ToArray());
        }
        #endregion

        /// <summary>
        /// Keeps the caller's array reference rather than a copy. Changes made to that array before
        /// CreateOtpFile runs appear in the image. The array must be at most 256 bytes.
        /// </summary>
        internal void SetBlock2(byte[] ioBlockData)
        {
            OtpIOData = ioBlockData;
        }
    }
}
