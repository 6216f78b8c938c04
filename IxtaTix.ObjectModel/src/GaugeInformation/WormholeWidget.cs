/*
 * Models a widget that stands in for another widget: ClonedWidget names an entity that is looked
 * up in the current page-view configuration each time it is needed. Setting the name and starting
 * serialization both copy the target's width and height onto this widget. Drawing asks the target
 * to generate its own primitives, and this widget adds nothing beyond the base class's output. If
 * the name finds nothing, or finds an entity that is not a PositionedObject, the size is left
 * unchanged and nothing extra is drawn. It has no grips and the designer draws it as a translucent
 * DimGray area.
 */
using IxtaTix.ObjectModel.Framework;
using System.Drawing;
using System.Threading;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class WormholeWidget : PositionedObject, ISingleScreenObjectContainer, IScreenDesignerBackground
    {
        public bool IsEmpty => true;
        public Color EmptyColor => Color.FromArgb(50, Color.DimGray.R, Color.DimGray.G, Color.DimGray.B);
        public override Image Icon => Properties.Resources.sport_shuttlecock;

        public static readonly EntityClass ApplicationWidgetClass = new("WormholeWidget");

        /// <summary>
        /// The pointer is saved in both the ConfigToolFormat and LargeDeviceFormat.
        /// </summary>
        public static readonly EntityPointerProperty ClonedWidgetProperty = new EntityPointerProperty(301, "ClonedWidget")
        {
            Label = "Cloned Widget",
            Group = "Misc",
            HelpText = "The widget that is being cloned here.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public string ClonedWidget
        {
            get
            {
                return GetValue<string>(ClonedWidgetProperty);
            }
            set
            {
                SetValue(ClonedWidgetProperty, value);
                // The size sync runs after the value is stored, because UpdateSize reads
                // ClonedWidget back to find the target.
                UpdateSize();
            }
        }

        public PositionedObject? ContainedPositionedObject
        {
            get
            {
                // The lookup repeats on every get, so the result tracks whatever the configuration
                // currently holds.
                var widget = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.FindChildEntity(ClonedWidget);
                if (widget is not null && widget is PositionedObject position)
                {
                    return position;
                }
                return null;
            }
        }

        public override string TypeDescription => "Wormhole Widget";

        /// <summary>
        /// With no grips, the size changes only through ClonedWidget, SetBounds or direct writes to
        /// Width and Height.
        /// </summary>
        public override GripType GripType => GripType.None;

        public DrawingSize DrawingSize => (Width < 0 || Height < 0) ? new DrawingSize(10, 10) : new DrawingSize(Width , Height );

        public WormholeWidget() : base()
        {
            SupportsTouch = true;
        }

        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();
            Height = 200;
            Width = 200;
            SupportsTouch = true;
            DisplayName = "Wormhole Widget";
      
        }

        private void UpdateSize()
        {
            var widget = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.FindChildEntity(ClonedWidget);
            // When no PositionedObject matches, the current width and height are kept as they are.
            if (widget is not null && widget is PositionedObject position)
            {
                Width = position.Width;
                Height = position.Height;
            }
        }

        protected override void OnValidate(ValidationItemCollection? validationItems, CancellationTokenSource? cancellationTokenSource = null)
        {
            if (validationItems is null)
            {
                return;
            }
            base.OnValidate(validationItems, null);
            
        }

        public override Rectangle Bounds
        {
            get
            {
                return new Rectangle(X, Y, Width, Height);
            }
        }

        public override void SetBounds(int width, int height)
        {
            Height = height;
            Width = width;
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            // Refreshing here keeps the saved size in step with the target even if the target was
            // resized after ClonedWidget was set.
            UpdateSize();
        }

        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);
            var widget = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.FindChildEntity(ClonedWidget);
            if (widget is not null && widget is PositionedObject position)
            {
                // The target generates primitives on itself; this code does not add them to this
                // widget's Primitives.
                position.GenerateDrawingPrimitives(modes, currentFrame);
            }
        }
    }
}
