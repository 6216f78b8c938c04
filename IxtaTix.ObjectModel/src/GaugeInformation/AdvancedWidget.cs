/*
 * A positioned widget that supports touch and acts as a designer background: while it has no
 * primitives, the draw loop fills its DrawingSize with EmptyColor. BuildDefaultGauge sets it to
 * 100x100 and adds two overlapping rectangles, one for the touched state and one for the
 * not-touched state.
 */
using Newtonsoft.Json;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Properties;
using System.Drawing;
using System.Threading;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class AdvancedWidget : PositionedObject, IScreenDesignerBackground
    {
        public static readonly EntityClass AdvancedWidgetClass = new("AdvancedWidget");
        
        public AdvancedWidget()
        {
            SupportsTouch = true;
        }

        /// <summary>
        /// The two 75x75 rectangles are offset by 25 in each direction, so they overlap in a 50x50
        /// square. The first is marked Touched and the second NotTouched.
        /// </summary>
        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();
            Height = 100;
            Width = 100;
            SupportsTouch = true;
            DisplayName = "Advanced Widget";

            var r = new RectanglePrimitive
            {
                DrawingMode = DrawingMode.Day,
                Width = 75,
                Height = 75               
            };

            r.FillColorBegin = r.FillColorEnd = Color.Red;
            r.PenColor = r.FillColorEnd = Color.Black;
            r.PenWidth = 1;                      
            r.FillBrushStyle = BrushType.Solid;
            r.TouchMode = DrawingMode.Touched;
            this.StaticBackgroundPrimitives.Add (r);
            
            r = new RectanglePrimitive()
            {
                DrawingMode = DrawingMode.Day,
                X = 25,
                Y = 25,
                Width = 75,
                Height = 75
            };

            r.FillColorBegin = r.FillColorEnd = Color.Blue;
            r.PenColor     = r.FillColorEnd = Color.Black;
            r.PenWidth = 1;       
            r.FillBrushStyle = BrushType.Solid;
            r.TouchMode = DrawingMode.NotTouched;
            this.StaticBackgroundPrimitives.Add (r);
        }
        public bool IsEmpty => Primitives.Count == 0;
        /// <summary>
        /// An alpha of 50 out of 255 keeps the YellowGreen placeholder translucent.
        /// </summary>
        public Color EmptyColor => Color.FromArgb(50, Color.YellowGreen.R, Color.YellowGreen.G, Color.YellowGreen.B);
        /// <summary>
        /// A negative width or height falls back to 10x10; a zero size is kept as it is.
        /// </summary>
        public DrawingSize DrawingSize => Width < 0 || Height < 0 ? new DrawingSize(10, 10) : new DrawingSize(Width, Height);
        public override Image Icon => Resources.build;
        public override string TypeDescription => "Advanced Widget";
        public override GripType GripType => GripType.All;

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            // A null collection skips base validation entirely instead of failing.
            if (validationItems == null)
            {
                return;
            }
            base.OnValidate(validationItems);
        }

        public override Rectangle Bounds
        {
            get
            {

                // Built from the current X, Y, Width and Height on every read.
                return new Rectangle(this.X, this.Y, this.Width, this.Height);
            }
        }

        
        /// <summary>
        /// Only the size changes; X and Y are left as they were.
        /// </summary>
        public override void SetBounds(int width, int height)
        {
            Height = height;
            Width = width;
        }
    }
}
