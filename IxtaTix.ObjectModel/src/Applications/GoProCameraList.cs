/*
 * Describes one camera record as an entity: a class descriptor, five property descriptors, and
 * typed accessors that read and write through the base entity's GetValue and SetValue. The three
 * string properties carry a FixedSizeProperty and the two int properties do not. DisplayOrdinal
 * orders the properties from 1 to 5.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class GoProCameraList : EntityBase
    {
        public static readonly EntityClass GoProCameraListClass = new EntityClass("GoProCameraList");

        /// <summary>
        /// Property ids start at 100 here, and GoProFileList reuses the same numbers. So ids 100 to
        /// 104 name different properties in the two classes.
        /// </summary>
        public static readonly EntityProperty SSIDProperty = new EntityProperty(100, "SSID") { DisplayOrdinal = 1, FixedSizeProperty = 64 };
        public static readonly EntityProperty WiFiStatusProperty = new EntityProperty(101, "WiFiStatus") { DisplayOrdinal = 2 };
        public static readonly EntityProperty CameraModelProperty = new EntityProperty(102, "CameraModel") { DisplayOrdinal = 3 };
        public static readonly EntityProperty PasswordProperty = new EntityProperty(103, "Password") { DisplayOrdinal = 4, FixedSizeProperty= 248 };
        public static readonly EntityProperty MACProperty = new EntityProperty(104, "MAC") { DisplayOrdinal = 5, FixedSizeProperty = 8 };

        public string SSID { get => GetValue<string>(SSIDProperty); set => SetValue(SSIDProperty, value, false); }
        public int WiFiStatus { get => GetValue<int>(WiFiStatusProperty); set => SetValue(WiFiStatusProperty, value, false); }
        public int CameraModel { get => GetValue<int>(CameraModelProperty); set => SetValue(CameraModelProperty, value, false); }
        public string Password { get => GetValue<string>(PasswordProperty); set => SetValue(PasswordProperty, value, false); }
        public string MAC { get => GetValue<string>(MACProperty); set => SetValue(MACProperty, value, false); }            

        public GoProCameraList() : base()
        {

        }
    }
   
}
