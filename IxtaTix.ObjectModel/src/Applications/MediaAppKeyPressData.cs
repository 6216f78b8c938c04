/*
 * Records a single key press as two integers, the key code and the source that handled it. Both
 * are stored through EntityBase under ids 100 and 101.
 */
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Forms;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class MediaAppKeyPressData : EntityBase
    {
        public static readonly EntityClass MediaAppKeyPressDataClass = new EntityClass("MediaAppKeyPressData");

        /// <summary>
        /// These descriptors set no DisplayOrdinal, unlike most here. The class also declares no
        /// constructor, so it has only the compiler's parameterless one.
        /// </summary>
        public static readonly EntityProperty KeySourceProperty = new EntityProperty(100, "KeySource");
        public static readonly EntityProperty KeyCodeProperty = new EntityProperty(101, "KeyCode");

        /// <summary>
        /// Which internal source handled the keypress
        /// </summary>
        public int KeySource
        {
            get { return GetValue<int>(MediaAppKeyPressData.KeySourceProperty); }
            set { SetValue(MediaAppKeyPressData.KeySourceProperty, value); }
        }

        /// <summary>
        /// What was the Key that was actually pressed
        /// </summary>
        public int KeyCode
        {
            get { return GetValue<int>(MediaAppKeyPressData.KeyCodeProperty); }
            set { SetValue(MediaAppKeyPressData.KeyCodeProperty, value); }
        }
    }
}
