/*
 * Defines a resizable, touch-enabled positioned gauge that reserves a rectangular area for video.
 * Its width and height are the only geometry the video uses. GetMaxVideoSize turns them into a
 * local rectangle at the origin, and OnGenerateDrawingPrimitives appends one VideoPrimitive of
 * that size after the base primitives. WidgetName is kept as a copy of DisplayName through
 * NotifyPropertyChanged. The property editor hides WidgetName, rotation and DrawComplete.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Properties;
using Image = System.Drawing.Image;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class DigitalVideoWidget : PositionedObject
    {

        #region Static Definition

        public static readonly EntityClass DigitalVideoWidgetClass = new EntityClass("DigitalVideoWidget");

        public static readonly EntityProperty DrawCompleteProperty = new EntityProperty(306, "DrawComplete");

        public static readonly EntityProperty WidgetNameProperty = new EntityProperty(308, "WidgetName");
        /// <summary>
        /// Carries a display label, group and help text for the property editor, and unlike
        /// WidgetName it is not filtered out in OnAddEditableProperty.
        /// </summary>
        public static readonly EntityProperty CameraNameProperty = new EntityProperty(309, "CameraName", "Camera Name", "Camera Configuration")
        {
            HelpText = "Leave blank for non-camera related widget (only 1 allowed)"
        };
    
        #endregion
    
        #region Visible Properties

        public int DrawComplete
        {
            get { return GetValue<int>(DrawCompleteProperty); }
            set { SetValue(DrawCompleteProperty, value); }
        }

        /// <summary>
        /// Mirrors DisplayName, and its private setter is only called from NotifyPropertyChanged in
        /// this class.
        /// </summary>
        public string WidgetName
        {
            get { return GetValue<string>(WidgetNameProperty); }
            private set { SetValue(WidgetNameProperty, value); }
        }

        public string CameraName
        {
            get { return GetValue<string>(CameraNameProperty); }
            private set { SetValue(CameraNameProperty, value); }
        }

         
        #endregion 

        #region Default Builder

        public override string TypeDescription
        {
            get
            {
                return "Digital Video Widget";
            }
        }

        public override GripType GripType
        {
            get
            {
                return GripType.All;
            }
        }

        public override System.Drawing.Image Icon
        {
            get
            {
                return ObjectModel.Properties.Resources.DigitalVideo;
            }
        }

        /// <summary>
        /// Starts from the base defaults, then sets a 125 by 125 square and a fixed display name,
        /// which reaches WidgetName once that DisplayName change is notified.
        /// </summary>
        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();
            Height = 125;
            Width = 125;

            DisplayName = "Digital Video Widget";
        }

        #endregion

        #region Constructor

        public DigitalVideoWidget()
            : base()
        {
            // Marks the widget as accepting touch input.
            SupportsTouch = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The rectangle is local to the widget, so its origin is 0,0 rather than X,Y; a 125 by 125
        /// widget placed at 40,60 still yields 0,0,125,125.
        /// </summary>
        public Rectangle GetMaxVideoSize()
        {
            return new Rectangle(0, 0, Width, Height);
        }



        protected override bool OnAddEditableProperty(Framework.PropertyEditInfo info)
        {
            // Returning false keeps a property out of the editor, so rotation, both rotation pins,
            // DrawComplete and the derived WidgetName are never offered, and every other property
            // falls back to the base rule.
            if (info == null) return false;
            if ((info.PropertyName == RotationProperty.PropertyName) ||
                (info.PropertyName == RotationPinXProperty.PropertyName) ||
                (info.PropertyName == RotationPinYProperty.PropertyName) ||
                (info.PropertyName == DrawCompleteProperty.PropertyName) ||
                (info.PropertyName == WidgetNameProperty.PropertyName))
                return false;

            return base.OnAddEditableProperty(info);
        }

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            // The base handler runs first, and only a DisplayName change is then copied into
            // WidgetName.
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
            if (entityProperty == DisplayNameProperty)
            {
                WidgetName = DisplayName;
            }
        }

        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // Base primitives are generated first, so the video primitive ends up last in
            // Primitives, covering the full local size and carrying the requested drawing modes.
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            VideoPrimitive video = new VideoPrimitive();
            Rectangle bounds = GetMaxVideoSize();

            video.X = 0;
            video.Y = 0;
            video.Width = bounds.Width;
            video.Height = bounds.Height;
            video.DrawingMode = modes;            

            Primitives.Add(video);
        }

        public override Rectangle Bounds
        {
            get
            {
                // Unlike GetMaxVideoSize, this rectangle includes the widget's X,Y position.
                return new Rectangle(X, Y, Width, Height);
            }
        }

        public override void SetBounds(int width, int height)
        {
            // Only the size is stored here, and the position is left as it was.
            Height = height;
            Width = width;
        }

        #endregion


    }
}
