/*
 * Holds one selector entry of an image widget: a SelectorID plus the ids of a day and a night
 * image. The image ids are stored as strings and written only in the config tool format. The
 * Instance and Bitmap properties resolve those ids through the current configuration's image cache
 * on every read, so their results follow the cache rather than being held here. The Bitmap getters
 * fall back to the empty image when the cache yields null, and ToString labels the entry by its
 * SelectorID.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Drawing;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class ImageWidgetData : VariableMappingEntityBase
    {

        #region Static Definition

        /// <summary>
        /// Property ids 215, 222 and 223 match those in RotaryGaugeData, and WidgetText also uses
        /// 215 and 222.
        /// </summary>
        public static readonly EntityClass GaugeDataClass = new EntityClass("ImageWidgetData");
        public static readonly EntityProperty SelectorIDProperty = new EntityProperty(215, "SelectorID");
        public static readonly EntityImageIdProperty DayImageProperty = new EntityImageIdProperty(222, "DayImage")
        {
            Label = "Day",
            Group = "Image",
            HelpText = "The image to display when Day/Night is set to day and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        public static readonly EntityImageIdProperty NightImageProperty = new EntityImageIdProperty(223, "NightImage")
        {
            Label = "Night",
            Group = "Image",
            HelpText = "The image to display when Day/Night is set to night and data is being received by the gauge",
            SerializationType = SerializerFormats.ConfigToolFormat
        };
        #endregion

        #region Non-visible Properties

        public int SelectorID
        {
            get { return GetValue<int>(SelectorIDProperty); }
            set { SetValue(SelectorIDProperty, value); }
        }

        #endregion

        #region Visible Properties

        /// <summary>
        /// The image to display for day mode and if cummunications are received
        /// </summary>
        public string DayImage
        {
            get { return GetValue<string>(DayImageProperty); }
            set { SetValue(DayImageProperty, value); }
        }

        /// <summary>
        /// The image to display for night mode and if cummunications are received
        /// </summary>
        public string NightImage
        {
            get { return GetValue<string>(NightImageProperty); }
            set { SetValue(NightImageProperty, value); }
        }

        /// <summary>
        /// Get/Set the day image through the image cache
        /// </summary>
        public ImageInstance DayImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[DayImage]; }
            // A null value is ignored so the current id stays; otherwise only the instance's GUID
            // string is stored.
            set { if (value != null) DayImage = value.GuidAsString; }
        }

        /// <summary>
        /// Get/Set the night image through the image cache
        /// </summary>
        public ImageInstance NightImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[NightImage]; }
            set { if (value != null) NightImage = value.GuidAsString; }
        }

        public Image DayImageBitmap
        {
            get
            {
                // The image is looked up again on each read, and a null from the cache falls back
                // to ImageInstance.Empty.Image instead of dereferencing the missing instance.
                ImageInstance img = ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[DayImage];
                if (img != null)
                {
                    return img.Image;
                }
                return ImageInstance.Empty.Image;
            }
        }

        public Image NightImageBitmap
        {
            get
            {
                ImageInstance img = ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[NightImage];
                if (img != null)
                {
                    return img.Image;
                }
                return ImageInstance.Empty.Image;
            }
        }

        #endregion

        #region Constructor

        public ImageWidgetData()
        {
            // Starting selector value, so a fresh entry's ToString reads Selector Value 0.
            SelectorID = 0;
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            // For SelectorID 3 this gives Selector Value 3.
            return "Selector Value " + SelectorID.ToString();
        }

        #endregion
    }
}
