/*
 * Describes a resizable QR code element that renders through a single image primitive, with the QR
 * content supplied by an animator built from the reserved string. Its bounds come straight from X,
 * Y, Width and Height, and resizing sets only Width and Height.
 */
using System.Drawing;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class QrCodeWidget : PositionedObject
    {
        public static readonly EntityClass QrCodeWidgetClass = new EntityClass("QrCodeWidget");
        /// <summary>
        /// The reserved string is stored under id 300 in both the config tool and large device
        /// formats.
        /// </summary>
        public static readonly ReservedStringProperty ReservedStringProperty = new ReservedStringProperty(300, "ReservedString")
        {
            Label = "Reserved String",
            HelpText = "The QR code will be generated from the text in this reserved string.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
        };

        public string ReservedString
        {
            get => GetValue<string>(ReservedStringProperty);
            set => SetValue(ReservedStringProperty, value);
        }


        public override Rectangle Bounds => new Rectangle(X, Y, Width, Height);

        public override void SetBounds(int width, int height)
        {
            Height = height;
            Width = width;
        }

        public override Image Icon => Resources.QR_Icon;

        public override GripType GripType => GripType.All;

        public override string TypeDescription => "QR Code Widget";

        public QrCodeWidget()
            : base()
        {
        }

        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();

            DisplayName = "QR Code Widget";
            // After the base defaults run, the widget starts as a 100 by 100 square.
            Width = Height = 100;
        }

        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            ImagePrimitive primitive = new ImagePrimitive()
            {
                DrawingMode = modes
            };
            Primitives.Add(primitive);

            // The image primitive is added even when the string is null or empty; only the QR
            // animator is skipped. The animator takes the string's value at this moment, so later
            // edits show only after the primitives are generated again.
            if (!string.IsNullOrEmpty(ReservedString))
            {
                QrCodeAnimator animator = new QrCodeAnimator()
                {
                    ReservedString = this.ReservedString
                };
                primitive.Animators.Add(animator);
            }
        }
    }
}
