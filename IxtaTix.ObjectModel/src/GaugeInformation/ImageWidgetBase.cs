/*
 * Implements shared image widget behaviour: a day image and a night image, kept as id strings and
 * resolved through the current configuration's image cache, plus a stretch flag. Setting an image
 * instance resizes the widget to fit the images unless stretching is on, and deserialization does
 * the same for a widget whose height is zero. The editors replace the raw id fields with
 * image-instance pickers, and large device format platforms show only a day picker. Validation
 * requires both images and limits their size. Drawing builds one image primitive for the current
 * mode, while export and import carry both images and re-point the ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using System.Xml.Linq;
using System.Drawing;
using System.Threading;
using IxtaTix.ObjectModel.Properties;
using System.ComponentModel;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Abstract positioned object that draws one image chosen by drawing mode. Subclasses such as
    /// ImageWidget adjust that primitive after calling OnGenerateDrawingPrimitives.
    /// </summary>
    public abstract class ImageWidgetBase : PositionedObject
    {

        #region Entity Properties

        /// <summary>
        /// Establish a link to this image so we can easily create images using an ID.
        /// </summary>
        public static readonly EntityImageIdProperty DayImageProperty = new EntityImageIdProperty(301, "DayImage")
        {
            SerializationType = SerializerFormats.ConfigToolFormat
        };

        /// <summary>
        /// The night image id, stored the same way as DayImageProperty; the instance setters write
        /// an image's GuidAsString into it.
        /// </summary>
        public static readonly EntityImageIdProperty NightImageProperty = new EntityImageIdProperty(302, "NightImage")
        {
            SerializationType = SerializerFormats.ConfigToolFormat
        };

        #endregion

        #region Entity Settings

        public override Image Icon
        {
            get
            {
                return Resources.picture;
            }
        }

        public override GripType GripType
        {
            get
            {
                return GripType.All;
            }
        }
        /// <summary>
        /// A description for the type of object.
        /// </summary>
        public override string TypeDescription
        {
            get { return "Image Widget"; }
        }

        #endregion

        #region Settings Stored in Class

        /// <summary>
        /// If the image is over-ridden.
        /// </summary>
        [Browsable(false)]
        public bool ImageOverride { get; set; }

        /// <summary>
        /// Setting the day id also sets ImageOverride, which the NightImage setter does not do.
        /// </summary>
        [ConfigEditor(Label = "Day Image", Help = "The image to display when the Day/Night variable is set to Day")]
        public string DayImage
        {
            get
            {
                return GetValue<string>(DayImageProperty);
            }
            set
            {
                SetValue(DayImageProperty, value, false);
                // Besides this setter, only the X and Y setters turn ImageOverride on, and the
                // constructor starts it as false.
                ImageOverride = true;
            }
        }

        [ConfigEditor(Label = "Night Image", Help = "The image to display when the Day/Night variable is set to Night")]
        public string NightImage
        {
            get
            {
                return GetValue<string>(NightImageProperty);
            }
            set
            {
                SetValue(NightImageProperty, value, false);
            }
        }

        [Browsable(false)]
        public ImageInstance DayImageInstance
        {
            // The stored id is looked up in the current configuration's image cache on every read;
            // the widget keeps no reference to the instance.
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[DayImage]; }
            set
            {
                // A null value is ignored, leaving both the id and the size unchanged.
                if (value != null)
                {
                    DayImage = value.GuidAsString;

                    // While stretching is on, the widget keeps its own size and the image is
                    // scaled to fit it when drawn.
                    if (!StretchImage)
                    {
                        // On platforms without the large device format the widget grows to fit
                        // both day and night images; on large device format platforms only the day
                        // image sets the size. For example, day 100x40 and night 80x60 give 100x60
                        // without it and 100x40 with it.
                        if (!ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
                        {
                            Height = Math.Max(value.Height, NightImageInstance.Height);
                            Width = Math.Max(value.Width, NightImageInstance.Width);
                        }
                        else
                        {
                            Height = value.Height;
                            Width = value.Width;
                        }
                    }
                }
            }
        }

        [Browsable(false)]
        public ImageInstance NightImageInstance
        {
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[NightImage]; }
            set
            {
                if (value != null)
                {
                    NightImage = value.GuidAsString;
                    //resize us to be the smallest rectangle that can contain us
                    if (!StretchImage)
                    {
                        // Unlike the day setter, this sizing applies on every platform. For
                        // example, night 80x60 with day 100x40 gives 100x60.
                        Height = Math.Max(value.Height, DayImageInstance.Height);
                        Width = Math.Max(value.Width, DayImageInstance.Width);
                    }
                }
            }
        }

            /// <summary>
            /// X coordinate
            /// </summary>
        public override int X
        {
            get { return base.X; }
            set
            {
                // Moving the widget sets ImageOverride, the same as setting the day image.
                base.X = value;
                ImageOverride = true;
            }
        }

        /// <summary>
        /// Y coordinate
        /// </summary>
        public override int Y
        {
            get { return base.Y; }
            set
            {
                base.Y = value;
                ImageOverride = true;
            }
        }

        /// <summary>
        /// If the image is to be stretched to fill the widget.
        /// </summary>
        public bool StretchImage
        {
            get { return GetValue<bool>(StretchImageProperty); }
            set { SetValue(StretchImageProperty, value, false); }
        }

        /// <summary>
        /// Grouped under "Image" with the image-instance editors that GetEditableProperties adds.
        /// </summary>
        public static readonly EntityProperty StretchImageProperty = new EntityProperty(303, "StretchImage")
        {
            IsAdvanced = true,
            Label = "Stretch Image",
            HelpText = "Stretch the image to fill the widget.",
            SerializationType = SerializerFormats.ConfigToolFormat,
            Group = "Image"
        };

        

        #endregion

        #region Design Time Methods

        /// <summary>
        /// The day image is assigned first, so its sizing reads whatever night image is current at
        /// that moment; the night assignment then resizes again from both images.
        /// </summary>
        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();

            DisplayName = "Image Widget";
            DayImageInstance = ImageInstance.Empty;
            NightImageInstance = ImageInstance.Empty;
        }

        #endregion

        #region Constructors

        public ImageWidgetBase()
        {
            // ImageOverride starts false and is turned on only by the position setters and the day
            // image setter.
            ImageOverride = false;
            // Image widgets accept touch input by default.
            SupportsTouch = true;
        }
        #endregion
        #region Serialization

        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            // Height is checked only after the base class has finished deserializing.
            base.DeserializationComplete(entityDataSerializer, element);

            // A zero height is treated as having no stored size. The widget takes the day image's
            // size and grows to fit the night image if that has image data; for example, day
            // 120x30 and night 90x50 give 120x50.
            if (Height == 0)
            {
                Width = DayImageInstance.Width;
                Height = DayImageInstance.Height;
                if (NightImageInstance != null && NightImageInstance.Image != null)
                {
                    Width = Math.Max(Width, NightImageInstance.Width);
                    Height = Math.Max(Height, NightImageInstance.Height);
                    
                }
            }
        }
        #endregion

        #region Config Specific Functions

        public override List<PropertyEditInfo> GetEditableProperties()
        {
            // The base class's editable properties are kept, and the image pickers are appended
            // after them.
            var result = base.GetEditableProperties();

            // Large device format platforms expose a single "Image" editor bound to the day image;
            // other platforms expose separate day and night editors.
            if (!ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                // On these platforms the night picker is added before the day picker.
                result.Add(new PropertyEditInfo()
                {
                    HelpText =  "The image to display when the Day/Night variable is set to Night",
                    PropertyName = "NightImageInstance",
                    PropertyType = typeof(ImageInstance),
                    PropertyLabel = "Night Image",
                    PropertyGroup = "Image"
                });

                result.Add(new PropertyEditInfo()
                {
                    HelpText = "The image to display when the Day/Night variable is set to Day",
                    PropertyName = "DayImageInstance",
                    PropertyType = typeof(ImageInstance),
                    PropertyLabel = "Day Image",
                    PropertyGroup = "Image"
                });
            }
            else
            {
                // Here the day picker is labelled just "Image", and no night picker is offered.
                result.Add(new PropertyEditInfo()
                {
                    HelpText =  "The image to display when the Day/Night variable is set to Day",
                    PropertyName = "DayImageInstance",
                    PropertyType = typeof(ImageInstance),
                    PropertyLabel = "Image",
                    PropertyGroup = "Image"
                });
            }

            return result;
        }

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // A null info is rejected without calling the base class.
            if (info == null)
            {
                return false;
            }

            // Hide Stretch Image if large device format (Stretch Image is not used and has no effect)
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                // On large device format platforms the stretch editor is hidden because stretch has
                // no effect there.
                if (info.PropertyName == StretchImageProperty.PropertyName)
                {
                    return false;
                }
            }

            // Hide the NightImage id editor (the image instance editors are shown instead)
            if (info.PropertyName == ImageWidgetBase.NightImageProperty.PropertyName)
            {
                return false;
            }

            // Hide the DayImage id editor (the image instance editors are shown instead)
            if (info.PropertyName == ImageWidgetBase.DayImageProperty.PropertyName)
            {
                return false;
            }

            // Properties not hidden above are left to the base class to decide.
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Perform validation
        /// </summary>
        /// <param name="validationItems"></param>
        /// <param name="cancellationTokenSource"></param>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null)
            {
                // A null collection throws before any checks run.
                throw new ArgumentNullException("validationItems");
            }
            base.OnValidate(validationItems, null);

            // Each missing image adds its own error, which names the widget as the parent page's
            // DisplayName, then a dot, then the widget's DisplayName.
            if (DayImageInstance == null)
            {
                validationItems.Add(new ValidationError("Day Image for '" + ParentPage.DisplayName + "." + DisplayName + "' can not be empty", "Image Widget", ErrorLevel.Error, this));
            }

            if (NightImageInstance == null)
            {
                validationItems.Add(new ValidationError("Night Image for '" + ParentPage.DisplayName + "." + DisplayName + "' can not be empty", "Image Widget", ErrorLevel.Error, this));
            }

            // An image larger than 2048 pixels in either dimension is an error, while exactly 2048
            // passes. For example, 2048x1 is accepted and 2049x1 is not.
            int maxWidth = 2048;
            int maxHeight = 2048;

            if (DayImageInstance != null && ((DayImageInstance.Width > maxWidth) || (DayImageInstance.Height > maxHeight)))
            {
                validationItems.Add(new ValidationError("Day Image size can not be larger than " + maxWidth + "x" + maxHeight + "px", "Image Widget", ErrorLevel.Error, this));
            }

            //only check night image size if not large device format configuration
            if (!ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                if (NightImageInstance != null && ((NightImageInstance.Width > maxWidth) || (NightImageInstance.Height > maxHeight)))
                {
                    validationItems.Add(new ValidationError("Night Image size can not be larger than " + maxWidth + "x" + maxHeight + "px", "Image Widget", ErrorLevel.Error, this));
                }
            }
        }
        #endregion

        #region Bounds Methods

        /// <summary>
        /// Returns the bounding rectangle
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                // Bounds come from the widget's own position and size, not from the image.
                return new Rectangle(X, Y, Width, Height);
            }
        }

        /// <summary>
        /// Sets the size
        /// </summary>
        public override void SetBounds(int width, int height)
        {
            // Only the stored size changes here; the image id and ImageOverride are left as they
            // are.
            Height = height;
            Width = width;
        }

        #endregion

        #region Drawing Methods

        /// <summary>
        /// Scans day-mode primitives for image primitives and returns the widget's Height as the
        /// height. The width is the widget's Width if an image primitive with a width above zero is
        /// reached before any break, and 0 otherwise.
        /// </summary>
        public override Size GetDrawingSize()
        {
            double maxWidth = 0;
            foreach (var prim in Primitives.Where(x => x.DrawingMode.HasFlag(DrawingMode.Day)))
            {
                if (prim is ImagePrimitive img)
                {
                    // The scan stops at the first image primitive whose runtime selector differs
                    // from its selector, unless that selector is 255.
                    if ((img.RuntimeSelectorID != img.SelectorID) && (img.SelectorID != 255))
                    {
                        break;
                    }

                    if (img.Width > maxWidth)
                    {
                        maxWidth = Width;
                    }
                }
            }
            return new Size((int)maxWidth, Height);
        }

        /// <summary>
        /// Generate the drawing item
        /// </summary>
        /// <param name="modes"></param>
        /// <param name="currentFrame"></param>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // Primitives from the base class come first, and the image primitive is appended after
            // them.
            base.OnGenerateDrawingPrimitives(modes, currentFrame);
            // ScreenObject.GetImage picks the day or night instance for the given modes.
            ImagePrimitive nextImage = new ImagePrimitive
            {
                DrawingMode = modes,
                ImageValueInstance = ScreenObject.GetImage(modes, DayImageInstance, NightImageInstance),
            };
            // The primitive is added when an image was resolved. When the widget's parent is not a
            // ContainerWidget, it is added even for the Empty image.
            if ((nextImage.ImageValueInstance != ImageInstance.Empty && nextImage != null) || !(Parent is ContainerWidget))
            {
                if (StretchImage)
                {
                    // Stretching scales by widget size divided by image size. For example, a
                    // 200x100 widget over a 100x50 image gives scales of 2 and 2.
                    nextImage.XScale = (float)Width / (float)nextImage.ImageValueInstance.Width;
                    nextImage.YScale = (float)Height / (float)nextImage.ImageValueInstance.Height;
                }
                else
                {
                    // Without stretching, the image is drawn at its own pixel size.
                    nextImage.XScale = 1;
                    nextImage.YScale = 1;
                }


                // The primitive records the image's own pixel size, and any stretch is carried by
                // the scales; ImageWidget later overwrites these with the widget size.
                nextImage.Width = nextImage.ImageValueInstance.Width;
                nextImage.Height = nextImage.ImageValueInstance.Height;

                Primitives.Add(nextImage);
            }
        }
        #endregion
        #region Binary Functions

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // package cam be null when validatating or iterating objects. It only has value when exporting files.
            if (package == null)
            {
                return;
            }

            // Base preparation runs before the images are queued, day image first and then night
            // image.
            base.PrepareForExport(package, validationitems);

            // Add image items
            package.ImageItems.Add(new ExportImageInfo(DayImageInstance));
            package.ImageItems.Add(new ExportImageInfo(NightImageInstance));
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // After the base import, each image id is matched against the package's images and
            // rewritten if needed.
            LoadImage(package, this, DayImageProperty);
            LoadImage(package, this, NightImageProperty);
        }

        /// <summary>
        /// Lookup and load property image entity
        /// </summary>
        /// <param name="package"></param>
        /// <param name="entity"></param>
        /// <param name="property"></param>
        public static void LoadImage(ExportPackage package, IEntity entity, EntityProperty property)
        {
            // A null entity, a null package or a null stored value leaves the property untouched.
            if (entity == null)
            {
                return;
            }

            if (package == null)
            {
                return;
            }

            object rawValue = entity.GetValue(property);
            if (rawValue == null)
            {
                return;
            }

            // The stored value is compared as a string with each package image id, and the first
            // match is used.
            string v = rawValue.ToString();

            ExportImageInfo image = package.ImageItems
                .Where(item => item is ExportImageInfo && item.ImageId == v)
                .FirstOrDefault();

            if (image != null)
            {
                // An existing matching image is preferred. A new one is created only when none
                // matches and the package carries image data.
                ImageInstance thisImage = image.FindMatching();

                if (thisImage == ImageInstance.Empty && image.ImageData != null)
                {
                    thisImage = image.CreateImage();
                }

                // Update image GUID in case it was renumbered on import
                if (v != thisImage.GuidAsString)
                {
                    // The property is rewritten only when the id actually changed, using the same
                    // false flag that the property setters pass.
                    entity.SetValue(property, thisImage.GuidAsString, false);
                }
            }
        }

        #endregion
    }
}
