/*
 * Models a rectangular touch-enabled area that the designer draws as a translucent CornflowerBlue
 * fill with alpha 50. It reports itself as empty and offers grips on all sides. Its bounds come
 * straight from X, Y, Width and Height, and the default build makes it 200 wide and 100 high.
 */
using IxtaTix.ObjectModel.Framework;
using System.Drawing;
using System.Threading;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class TouchWidget : PositionedObject, IScreenDesignerBackground
    {
        public bool IsEmpty => true;
        public Color EmptyColor => Color.FromArgb(50, Color.CornflowerBlue.R, Color.CornflowerBlue.G, Color.CornflowerBlue.B);
        /// <summary>
        /// A negative width or height falls back to a 10 by 10 drawing size; for example, Width -5
        /// with Height 40 gives 10 by 10.
        /// </summary>
        public DrawingSize DrawingSize => (Width < 0 || Height < 0) ? new DrawingSize(10, 10) : new DrawingSize(Width , Height );
        public override Image Icon => Properties.Resources.picture_go;
        public override string TypeDescription => "Touch Widget";
        public override GripType GripType => GripType.All;

        public static readonly EntityClass ApplicationWidgetClass = new("TouchWidget");

        public TouchWidget() : base()
        {
            SupportsTouch = true;
        }

        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();
            Height = 100;
            Width = 200;
            SupportsTouch = true;
            DisplayName = "Touch Widget";
        }

        protected override void OnValidate(ValidationItemCollection? validationItems, CancellationTokenSource? cancellationTokenSource = null)
        {
            // With no collection to fill, validation is skipped. The base is called with a null
            // cancellation source whatever source was passed in.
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
    }
}
