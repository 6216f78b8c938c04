/*
 * Describes setting an image onto a screen object through two stored strings: a target screen
 * object id and an image id. It derives from EntityBase directly, so it carries none of the
 * animation timing. The raw ImageId is hidden from the property editor and replaced by an
 * ImageIdInstance entry. That entry resolves the id through the current culture configuration's
 * image cache and, when set, stores the chosen image's GuidAsString.
 */
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Screen Entity used for Setting an Image on an ImageWidget.
    /// </summary>
    public class ScreenSetImageData : EntityBase
    {
        #region Fields

        public static readonly EntityClass ScreenSetImageDataClass = new EntityClass(nameof(ScreenSetImageData));
        /// <summary>
        /// Has the same id of 100 and the same name as the ScreenObjectIdProperty in
        /// ScreenAnimationBase, but is declared here because this class does not derive from it.
        /// </summary>
        public static readonly EntityPointerProperty ScreenObjectIdProperty = new EntityPointerProperty(100, "ScreenObjectId")
        {
            Label = "Screen Object",
            Group = "(Target)",
            HelpText = "Screen Object to set the image onto.",
            DisplayOrdinal = 1
        };

        public static readonly EntityImageIdProperty ImageIdProperty = new EntityImageIdProperty(101, "ImageId")
        {
            DisplayOrdinal = 2
        };

        #endregion

        #region Properties

        /// <summary>
        /// The Screen Object whose Image should be changed.
        /// </summary>
        public string ScreenObjectId
        {
            get { return GetValue<string>(ScreenObjectIdProperty); }
            set { SetValue(ScreenObjectIdProperty, value); }
        }

        public ImageInstance ImageIdInstance
        {
            // Looks up the image cache by ImageId on every read. The setter ignores null, so
            // choosing no image leaves the previous ImageId in place.
            get => ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[ImageId];                
            set
            {
                if (value != null)
                {
                    ImageId = value.GuidAsString;
                }
            }
        }

        public string ImageId
        {
            get { return GetValue<string>(ImageIdProperty); }
            set { SetValue(ImageIdProperty, value); }
        }
        #endregion

        #region Overrides of Object

        /// <inheritdoc />
        public override string ToString()
        {
            var obj = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList.FindByKeyValue(ScreenObjectId);

            if(obj is not null)
            {
                // Shows the raw image id string rather than a resolved image.
                return $"({obj.IdentifierValue}, {ImageId})";
            }
            else
            {
                return "(Data Not Found)";
            }
        }

        #endregion

        #region Overrides of EntityBase

        /// <summary>
        /// Adds the image selection to the editable properties.
        /// </summary>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            // The extra entry is appended after whatever the base returns. It names
            // ImageIdInstance, a plain property with no EntityProperty descriptor of its own, and
            // declares its type as ImageInstance.
            var info = base.GetEditableProperties();

            // Adds an entry for ImageIdInstance; the editor binds by this name.
            info.Add(new PropertyEditInfo
            {   
                HelpText = "The image to set onto the Image Widget.",
                PropertyName = nameof(ImageIdInstance),
                PropertyType = typeof(ImageInstance),
                PropertyLabel = "Image",
                PropertyGroup = "Image",
            });
            
            return info;
        }

        /// <summary>
        /// Suppress ImageId from being editable properties.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // A null info is rejected before it reaches the base. ImageId is rejected as well, so
            // the user picks the image only through the ImageIdInstance entry added in
            // GetEditableProperties.
            if (info is null)
            {
                return false;
            }
            else if (info.PropertyName == ImageIdProperty.PropertyName)
            {
                return false;
            }

            return base.OnAddEditableProperty(info);
        }


        #endregion
    }
}
