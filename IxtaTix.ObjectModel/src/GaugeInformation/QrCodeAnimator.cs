/*
 * Before each draw, builds a QR code from a reserved string's default value, falling back to a
 * fixed text, and fits it into the positioned object. It keeps the strongest error-correction
 * level whose symbol version is no larger than the level-L version. It then works out a
 * whole-pixel module scale and a centring offset. Each ImagePrimitive of the object gets the
 * one-pixel-per-module code as its DesignerImage, with that scale and offset applied.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;

using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

using QRCoder;

namespace IxtaTix.ObjectModel.GaugeInformation;

public class QrCodeAnimator : ScreenPrimitiveAnimator
{
    public static readonly new EntityClass QrCodeAnimatorClass = new EntityClass("QrCodeAnimator");

    /// <summary>
    /// ReservedString stores the GUID string of a reserved string and is serialized only in the
    /// config-tool format.
    /// </summary>
    public static readonly new ReservedStringProperty ReservedStringProperty = new ReservedStringProperty(102, "ReservedString")
    {
        SerializationType = SerializerFormats.ConfigToolFormat
    };

    public string ReservedString { get => GetValue<string>(ReservedStringProperty); set => SetValue(ReservedStringProperty, value); }

    public override void BeforeDraw(IDrawingEngine drawingEngine, PositionedObject positionedObject)
    {
        base.BeforeDraw(drawingEngine, positionedObject);

        // When no reserved string has that GUID, or its DefaultValue is null, the fixed text is
        // encoded instead.
        string content = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.FirstOrDefault(x => x.GuidAsString == ReservedString)
            ?.DefaultValue ?? "www.vendor.example";

        QRCodeGenerator generator = new QRCodeGenerator();
        QRCodeData qrDefault = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.L);
        QRCodeData qrData = qrDefault;

        // QRCoder declares its levels as L, M, Q, H. The loop stops at the first level that needs
        // a larger version than L, so if L and M give version 3 but Q gives 4, M is used.
        foreach (QRCodeGenerator.ECCLevel eccLevel in Enum.GetValues(typeof(QRCodeGenerator.ECCLevel)))
        {
            if (eccLevel == QRCodeGenerator.ECCLevel.L)
            {
                continue;
            }

            QRCodeData temp = generator.CreateQrCode(content, eccLevel);

            if (qrDefault.Version != temp.Version)
            {
                break;
            }

            qrData = temp;
        }

        // A QR symbol has 4 modules per version plus 17; version 2 gives 25 modules. The generated
        // image also carries a 4-module quiet zone on each side.
        int dim = qrData.Version * 4 + 17 + 8;
        // Largest whole-pixel module size that fits; at least 1, so small areas may overflow. E.g.
        // 110 px and 33 modules gives scale 3, 99 px, centred at 5.
        int scale = Math.Max(Math.Min(positionedObject.Width, positionedObject.Height) / dim, 1);

        // The offsets turn negative when the code overflows. A 20-pixel area with 25 modules gives
        // scale 1, a size of 25 and an offset of -2.
        int actualDim = dim * scale;
        int x = (positionedObject.Width - actualDim) / 2;
        int y = (positionedObject.Height - actualDim) / 2;

        // Every ImagePrimitive in the object receives the same settings. Its previous designer
        // bitmap is disposed before being replaced.
        foreach (ScreenPrimitive primitive in positionedObject.GetDrawingPrimitives())
        {
            if (primitive is ImagePrimitive ip)
            {
                ip.DesignerImage?.Dispose();

                ip.XScale = scale;
                ip.YScale = scale;

                // Stretch true makes ImagePrimitive skip its alignment branch, so the computed X
                // offset is kept.
                ip.Stretch = true;

                ip.X = x;
                ip.Y = y;

                // GetGraphic(1) renders one pixel per module. ImagePrimitive's scale transform
                // then enlarges each module to scale pixels.
                ip.DesignerImage = (Bitmap)Image.FromStream(new MemoryStream(new PngByteQRCode(qrData).GetGraphic(1)));
            }
        }
    }
}
