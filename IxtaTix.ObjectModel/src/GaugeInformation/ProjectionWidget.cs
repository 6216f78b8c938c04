/*
 * Defines a resizable, touch-enabled widget that draws one fixed projection image at its current
 * size and keeps WidgetName equal to DisplayName. BuildDefaultGauge sets its starting name and a
 * 100 by 200 size. Each time primitives are generated, it adds one primitive sized to the current
 * Width and Height.
 */
using System.Drawing;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    internal class ProjectionWidget : PositionedObject, IHasApplication
    {
        /// <summary>
        /// Projection Widget Entity Class.
        /// </summary>
        public static readonly EntityClass ProjectionWidgetClass = new EntityClass("ProjectionWidget");
        /// <summary>
        /// The Widget Name Property.
        /// </summary>
        public static readonly EntityProperty WidgetNameProperty = new EntityProperty(300, "WidgetName");

        /// <summary>
        /// Widget Name.
        /// </summary>
        public string WidgetName { get => GetValue<string>(WidgetNameProperty); private set => SetValue(WidgetNameProperty, value); }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProjectionWidget() { SupportsTouch = true; }

        /// <inherit/>
        public override void BuildDefaultGauge()
        {
            // These assignments follow the base call, so they override any name or size the base
            // sets.
            base.BuildDefaultGauge();
            DisplayName = "Projection Widget";
            Width = 100;
            Height = 200;
        }

        /// <inherit/>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            // The primitive copies Width and Height when it is generated, so a later resize only
            // shows once primitives are generated again.
            TokenizedDrawingPrimitive dp = new TokenizedDrawingPrimitive();
            dp.DrawingMode = modes;
            dp.Height = Height;
            dp.Width = Width;
            dp.ImageToDraw = Resources.ProjectionImage;

            Primitives.Add(dp);
        }

        /// <inherit/>
        public override Rectangle Bounds
        {
            get
            {
                // Bounds are computed from the current position and size on every read, so a
                // SetBounds call changes them at once.
                return new Rectangle(X, Y, Width, Height);
            }
        }

        /// <inherit/>
        public override void SetBounds(int width, int height)
        {
            // Only the size changes; X and Y stay where they are.
            Width = width;
            Height = height;
        }

        /// <inherit/>
        public override GripType GripType
        {
            get { return GripType.All; }
        }

        /// <inherit/>
        public override Image Icon
        {
            get
            {
                return Resources.ProjectionIcon;
            }
        }

        /// <inherit/>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            // WidgetName has a private setter, so within this class it is set only here, to follow
            // a DisplayName change.
            if (entityProperty == DisplayNameProperty)
            {
                WidgetName = DisplayName;
            }
        }
    }
}
