/*
 * Models a video display widget whose camera settings (video type, mirror, flip, angle and
 * decoder) are entity properties listed under a Camera Configuration group. Size limits are
 * derived from the screen orientation and the hardware screen size, and the default build starts
 * at the minimum size with NTSC. The designer hook supplies drop-downs for video type and decoder
 * and hides rotation, the integer twin of video type, DrawComplete and WidgetName. Before non-XML
 * saves the video-type string is turned into an integer. Drawing emits one video primitive
 * covering the widget, and WidgetName follows DisplayName changes.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using IxtaTix.ObjectModel.Applications;
using Ahsoka.Utility;
using System.ComponentModel;
using System.Drawing;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class VideoWidget : PositionedObject, IHasApplication, IScreenObjectMirror
    {
        #region Properties

        /// <summary>
        /// This is the group name passed to the camera property definitions below.
        /// </summary>
        public static readonly string CameraConfigurationGroup = "Camera Configuration";

        /// <summary>
        /// The SIZE of the widget (typically not changed on screen, and provided as configuration in the DYD)
        /// </summary>
        public static readonly EntityProperty VideoTypeProperty = new EntityProperty(301, "VideoType", "Type", CameraConfigurationGroup)
        {
            SerializationType = SerializerFormats.ConfigToolFormat,
            HelpText = "Indicates if the widget is SIZED to display PAL or NTSC video inputs.  To change the input type, set Screen.VideoMode and reboot."
        };

        /// <summary>
        /// Large-device-format twin of VideoType; SerializationStarted fills it from the string
        /// before every save other than the ConfigToolFormat (XML).
        /// </summary>
        public static readonly EntityProperty VideoTypeEnumProperty = new EntityProperty(302, "VideoTypeEnum")
        {
            SerializationType = SerializerFormats.LargeDeviceFormat,
            HelpText = "Indicates if the widget is SIZED to display PAL or NTSC video inputs.  To change the input type, set Screen.VideoMode and reboot."
        };

        /// <summary>
        /// Mirror the Video
        /// </summary>
        public static readonly EntityProperty MirrorProperty = new EntityProperty(303, "Mirror", "Mirror", CameraConfigurationGroup)
        {
            HelpText = "Indicates that Video should be Mirrored Left to Right"
        };

        /// <summary>
        /// Flip the video
        /// </summary>
        public static readonly EntityProperty FlipProperty = new EntityProperty(304, "Flip", "Flip", CameraConfigurationGroup)
        {
            HelpText = "Indicates that Video should be Fliped Top to Bottom"
        };

        /// <summary>
        /// Rotation (0,90,180,270)
        /// </summary>
        public static readonly EntityProperty VideoAngleProperty = new EntityProperty(305, "VideoAngle", "Video Angle", CameraConfigurationGroup)
        {
            HelpText = "Rotation (0,90,180,270)"
        };

        /// <summary>
        /// DrawComplete is stored under property 306 and is one of the properties
        /// OnAddEditableProperty hides from the designer.
        /// </summary>
        public int DrawComplete
        {
            get
            {
                return GetValue<int>(DrawCompleteProperty);
            }
            set
            {
                SetValue(DrawCompleteProperty, value);
            }
        }

        /// <summary>
        /// Orientation 0 or 180 counts as landscape and any other value as portrait. In landscape
        /// the minimum height is 80 for NTSC and 96 for any other type string; in portrait it is
        /// 120. VideoMinWidth mirrors this with the two axes swapped.
        /// </summary>
        public int VideoMinHeight
        {
            get
            {
                if ((ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation == 0) ||
                        ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation == 180)   //landscape
                {
                    // A null or unrecognised VideoType takes the 96 branch.
                    if (VideoType == VIDEO_NTSC)
                    {
                        return 80;
                    }
                    else
                    {
                        return 96;
                    }
                }
                else //portrait
                {
                    return 120;
                }
            }
        }

        public int VideoMinWidth
        {
            get
            {
                if ((ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation == 0) ||
                        ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation == 180)   //landscape
                {
                    return 120;
                }
                else //portrait
                {
                    if (VideoType == VIDEO_NTSC)
                    {
                        return 80;
                    }
                    else
                    {
                        return 96;
                    }
                }
            }
        }

        /// <summary>
        /// The maximum is the screen's own extent along the widget's height axis: the screen height
        /// in landscape and the screen width in portrait.
        /// </summary>
        public int VideoMaxHeigth
        {
            get
            {
                if ((ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation == 0) ||
                        ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation == 180)   //landscape
                {
                    return ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Height;
                }
                else //portrait
                {
                    return ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Width;
                }
            }
        }

        /// <summary>
        /// VideoMaxWidth mirrors VideoMaxHeigth; for example, on an 800 by 480 screen in portrait
        /// it returns 480.
        /// </summary>
        public int VideoMaxWidth
        {
            get
            {
                if ((ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation == 0) ||
                        ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation == 180)   //landscape
                {
                    return ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Width;
                }
                else //portrait
                {
                    return ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Height;
                }
            }
        }

        /// <summary>
        /// OnAddEditableProperty caps the decoder choices offered in the designer at the hardware's
        /// camera decoder count.
        /// </summary>
        public VideoDecoder Decoder
        {
            get
            {
                return GetValue<VideoDecoder>(DecoderProperty);
            }
            set
            {
                SetValue(DecoderProperty, value);
            }
        }

        public bool Mirror
        {
            get
            {
                return GetValue<bool>(MirrorProperty);
            }
            set
            {
                SetValue(MirrorProperty, value);
            }
        }

        public bool Flip
        {
            get
            {
                return GetValue<bool>(FlipProperty);
            }
            set
            {
                SetValue(FlipProperty, value);
            }
        }

        /// <summary>
        /// This angle is kept separately from the base rotation properties, which
        /// OnAddEditableProperty hides for this widget.
        /// </summary>
        public int VideoAngle
        {
            get
            {
                return GetValue<int>(VideoAngleProperty);
            }
            set
            {
                SetValue(VideoAngleProperty, value);
            }
        }

        public override Image Icon => Properties.Resources.video;

        public override GripType GripType => GripType.All;

        #endregion

        #region Display
        public override string TypeDescription
        {
            get
            {
                return "Video Widget";
            }
        }

        /// <summary>
        /// The string type of VIDEO
        /// </summary>
        public string VideoType
        {
            get
            {
                return GetValue<string>(VideoTypeProperty);
            }
            set
            {
                SetValue(VideoTypeProperty, value);
            }
        }


        /// <summary>
        /// Int value (persisted in the gauge), of video type (PAL==1, or NTSC==0)
        /// </summary>
        public int VideoTypeEnum
        {
            get
            {
                return GetValue<int>(VideoTypeEnumProperty);
            }
            set
            {
                SetValue(VideoTypeEnumProperty, value);
            }
        }

        /// <summary>
        /// Initializes the gauge with default values
        /// </summary>
        public override void BuildDefaultGauge()
        {
            // Height and width are taken from VideoMinHeight and VideoMinWidth as they read at
            // this point, before VideoType is set to NTSC two lines down.
            base.BuildDefaultGauge();
            Height = VideoMinHeight;
            Width = VideoMinWidth;

            VideoType = VIDEO_NTSC;
            DisplayName = "Video Widget";
        }
        #endregion
        #region Construction

        /// <summary>
        /// VideoType is compared only against VIDEO_NTSC, so any other string, PAL included, is
        /// treated the same in sizing and serialization.
        /// </summary>
        public static readonly string VIDEO_PAL = "PAL";
        public static readonly string VIDEO_NTSC = "NTSC";
        public static readonly EntityClass VideoWidgetClass = new("VideoWidget");
        public static readonly EntityProperty DrawCompleteProperty = new EntityProperty(306, "DrawComplete");
        public static readonly EntityProperty DecoderProperty = new EntityProperty(307, "Decoder", "Decoder", CameraConfigurationGroup);
        /// <summary>
        /// WidgetName has a private setter and is refreshed from DisplayName in
        /// NotifyPropertyChanged.
        /// </summary>
        public static readonly EntityProperty WidgetNameProperty = new EntityProperty(308, "WidgetName");

        public string WidgetName
        {
            get
            {
                return GetValue<string>(WidgetNameProperty);
            }
            private set
            {
                SetValue(WidgetNameProperty, value);
            }
        }

        public VideoWidget() : base()
        {
            SupportsTouch = true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The rectangle covers the whole widget from the origin, so the video primitive built in
        /// OnGenerateDrawingPrimitives matches Width and Height.
        /// </summary>
        public Rectangle GetMaxVideoSize()
        {
            return new Rectangle(0, 0, Width, Height);
        }

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // A null info returns false without reaching the base hook.
            if (info is null)
            {
                return false;
            }

            // VideoType gets a two-entry drop-down of NTSC and PAL, then continues through the
            // later checks to the base hook.
            if (info.PropertyName == VideoTypeProperty.PropertyName)
            {
                var list = new ConfigListItemCollection
                {
                    { "NTSC", "NTSC" },
                    { "PAL", "PAL" }
                };
                info.UpdateDropDownValues(list);
            }

            // Rotation and its two pin coordinates return false before the base hook runs, as do
            // the three properties checked further down.
            if (info.PropertyName == RotationProperty.PropertyName ||
                info.PropertyName == RotationPinXProperty.PropertyName ||
                info.PropertyName == RotationPinYProperty.PropertyName)
            {
                return false;
            }

            if (info.PropertyName == DecoderProperty.PropertyName)
            {
                var list = new ConfigListItemCollection();
                // Enum values are taken in declaration order, and the list stops growing once it
                // holds NumberOfCameraDecoders entries. For example, a count of 2 offers only the
                // first two decoders, and a count of zero gives an empty drop-down.
                foreach (VideoDecoder value in Enum.GetValues(typeof(VideoDecoder)))
                {
                    if (list.Count < ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.NumberOfCameraDecoders)
                    {
                        list.Add(new ConfigListItem(value.GetDescription(), value));
                    }
                }
                info.UpdateDropDownValues(list);
            }

            if (info.PropertyName == VideoTypeEnumProperty.PropertyName || info.PropertyName == DrawCompleteProperty.PropertyName ||
                info.PropertyName == WidgetNameProperty.PropertyName)
            {
                return false;
            }
            return base.OnAddEditableProperty(info);
        }

        public override Rectangle Bounds
        {
            get
            {
                return new Rectangle(X, Y, Width, Height);
            }
        }

        /// <summary>
        /// ConfigToolFormat (XML) saves keep only the string; other formats get the integer: NTSC
        /// maps to 0, anything else, including null, maps to 1.
        /// </summary>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            // Binary Serialization tweaks for Playback
            if (serializer.Format == SerializerFormats.ConfigToolFormat)
            {
                return;
            }
            // VideoTypeEnum is recomputed on each non-XML save, so an edit to VideoType reaches it
            // at the next save.
            if (VideoType == VIDEO_NTSC)
            {
                VideoTypeEnum = 0;
            }
            else
            {
                VideoTypeEnum = 1;
            }
        }

        public override void SetBounds(int width, int height)
        {
            // Only the size changes; X and Y keep their values.
            Height = height;
            Width = width;
        }

        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);
            // This primitive is added after those the base class produced, so it comes last in
            // Primitives.
            VideoPrimitive videopri = new()
            {
                X = 0,
                Y = 0
            };
            Rectangle videorect = GetMaxVideoSize();
            videopri.Width = videorect.Width;
            videopri.Height = videorect.Height;
            videopri.DrawingMode = modes;
            Primitives.Add(videopri);
        }
        #endregion
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object? value, object? previousValue, object? reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            // Each DisplayName change is copied into WidgetName, which the designer does not show.
            if(entityProperty == DisplayNameProperty)
            {
                WidgetName = DisplayName;
            }
        }
    }
}
