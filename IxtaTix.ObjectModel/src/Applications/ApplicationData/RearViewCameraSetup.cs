/*
 * Holds the settings for a rear-view camera: a CAN port and identifier filter, a bit range with a
 * match value, image orientation, video mode and channel, and a placement rectangle. Every value
 * is stored through GetValue and SetValue and marked for the config tool, large-device and
 * small-device serializer formats. Two string properties give hexadecimal views of the CAN
 * identifier and its mask. Their setters keep only the low 29 bits and fall back to 0 on bad
 * input.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System.Xml.Serialization;
using IxtaTix.ObjectModel.DeviceInformation;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class RearViewCameraSetup : ApplicationDataBase
    {
        /// <summary>
        /// Entity class registered under this type's name.
        /// </summary>
        public static readonly EntityClass RearViewCameraClass = new EntityClass(nameof(RearViewCameraSetup));
        
        public static readonly EntityProperty CanPortProperty = new EntityProperty(100, nameof(CanPort), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty CanIDProperty = new EntityProperty(102, nameof(CanID), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty CanIDMaskProperty = new EntityProperty(103, nameof(CanIDMask), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty StartBitProperty = new EntityProperty(104, nameof(StartBit), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty EndBitProperty = new EntityProperty(105, nameof(EndBit), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty MatchValueProperty = new EntityProperty(106, nameof(MatchValue), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty MirrorProperty = new EntityProperty(107, nameof(Mirror), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty FlipProperty = new EntityProperty(108, nameof(Flip), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty RotationProperty = new EntityProperty(109, nameof(Rotation), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty VideoModeProperty = new EntityProperty(110, nameof(VideoMode), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty VideoChannelProperty = new EntityProperty(111, nameof(VideoChannel), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty XProperty = new EntityProperty(112, nameof(X), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty YProperty = new EntityProperty(113, nameof(Y), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty WidthProperty = new EntityProperty(114, nameof(Width), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty HeightProperty = new EntityProperty(115, nameof(Height), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        public static readonly EntityProperty ResistorProperty = new EntityProperty(116, nameof(Resistor), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        public CanPortId CanPort 
        {
            get => GetValue<CanPortId>(CanPortProperty);
            set => SetValue(CanPortProperty, value);
        }
        public int CanID 
        { 
            get => GetValue<int>(CanIDProperty);
            set => SetValue(CanIDProperty, value);
        }
        /// <summary>
        /// Hex view over CanID, so a text editor can show it without storing a second value.
        /// </summary>
        public string CanIDHex 
        {
            get
            {
               // Uppercase hex left-padded to eight digits: 0x123 is shown as "00000123".
               return CanID.ToString("X").PadLeft(8, '0');
            }
            set
            {
                try
                {
                    // Parsing with HexNumber allows no "0x" prefix. The mask keeps the 29 bits of
                    // an extended CAN identifier, so "FFFFFFFF" parses to -1 and is stored as
                    // 0x1FFFFFFF.
                    CanID = 0x1FFFFFFF & int.Parse(value, System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    // Null, empty, non-hex or too-long text (which overflows) makes the parse
                    // throw, and the identifier is reset to 0 rather than the error being passed
                    // on.
                    CanID = 0;
                }
            }
        }
        public int CanIDMask 
        { 
            get => GetValue<int>(CanIDMaskProperty);
            set => SetValue(CanIDMaskProperty, value);
        }
        /// <summary>
        /// Same hex view and rules as CanIDHex, applied to the mask.
        /// </summary>
        public string CanIDMaskHex
        {
            get
            {
                return CanIDMask.ToString("X").PadLeft(8, '0');
            }
            set
            {
                try
                {
                    CanIDMask = 0x1FFFFFFF & int.Parse(value, System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    // Bad text clears the mask to 0.
                    CanIDMask = 0;
                }
            }
        }
        public int StartBit
        {
            get => GetValue<int>(StartBitProperty);
            set => SetValue(StartBitProperty, value);
        }
        public int EndBit
        {
            get => GetValue<int>(EndBitProperty);
            set => SetValue(EndBitProperty, value);
        }
        public int MatchValue
        {
            get => GetValue<int>(MatchValueProperty);
            set => SetValue(MatchValueProperty, value);
        }
        public bool Mirror
        {
            get => GetValue<bool>(MirrorProperty);
            set => SetValue(MirrorProperty, value);
        }
        public bool Flip
        {
            get => GetValue<bool>(FlipProperty);
            set => SetValue(FlipProperty, value);
        }
        public int Rotation
        {
            get => GetValue<int>(RotationProperty);
            set => SetValue(RotationProperty, value);
        }
        public int VideoMode
        {
            get => GetValue<int>(VideoModeProperty);
            set => SetValue(VideoModeProperty, value);
        }
        public int VideoChannel
        {
            get => GetValue<int>(VideoChannelProperty);
            set => SetValue(VideoChannelProperty, value);
        }
        public int X
        {
            get => GetValue<int>(XProperty);
            set => SetValue(XProperty, value);
        }
        public int Y
        {
            get => GetValue<int>(YProperty);
            set => SetValue(YProperty, value);
        }
        public int Width
        {
            get => GetValue<int>(WidthProperty);
            set => SetValue(WidthProperty, value);
        }
        public int Height
        {
            get => GetValue<int>(HeightProperty);
            set => SetValue(HeightProperty, value);
        }
        public bool Resistor
        {
            get => GetValue<bool>(ResistorProperty);
            set => SetValue(ResistorProperty, value);
        }

        public RearViewCameraSetup()
            : base()
        {
            // Goes through the hex setter, so a new camera starts with all 29 mask bits set
            // (0x1FFFFFFF) while CanID stays 0.
            CanIDMaskHex = "1FFFFFFF";
        }
    }
}
