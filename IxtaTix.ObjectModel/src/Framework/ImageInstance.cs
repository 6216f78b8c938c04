using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// One image of the configuration's image cache: its encoded bytes, title, size and colour.
    /// Screens refer to it by GUID. The System.Drawing image is made from the bytes on first use
    /// (GDI+, Windows only); size and bytes are stored, so loading and saving never need it.
    /// </summary>
    public class ImageInstance : EntityBase, ICacheable, IDisposable
    {
        public static readonly EntityClass ImageInstanceClass = new EntityClass("ImageInstance");

        public static readonly EntityProperty ImageTitleProperty = new EntityProperty(100, "ImageTitle");
        public static readonly EntityProperty ImageBytesProperty = new EntityProperty(101, "ImageBytes");
        public static readonly EntityProperty WidthProperty = new EntityProperty(102, "Width");
        public static readonly EntityProperty HeightProperty = new EntityProperty(103, "Height");
        public static readonly EntityProperty ColorProperty = new EntityProperty(104, "Color");
        public static readonly EntityProperty OrdinalProperty = new EntityProperty(105, "Ordinal");
        public static readonly EntityProperty BitDepthProperty = new EntityProperty(106, "BitDepth", SerializerFormats.ConfigToolFormat);
        public static readonly EntityProperty OptimizeImageForDisplayProperty = new EntityProperty(107, "OptimizeImageForDisplay", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// A 1x1 transparent PNG: Empty still has an image, so code drawing or measuring "no
        /// image" gets a blank one.
        /// </summary>
        private const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";

        private static readonly Lazy<ImageInstance> empty = new Lazy<ImageInstance>(() => new ImageInstance(Convert.FromBase64String(BlankPng), string.Empty, "32", Color.Empty) { Guid = Guid.Empty, Width = 1, Height = 1 });

        private Image image;

        public ImageInstance()
        {
            this.BitDepth = "32";
        }

        public ImageInstance(Bitmap bitmap)
            : this()
        {
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));

            this.ImageBytes = EncodePng(bitmap);
            this.Width = bitmap.Width;
            this.Height = bitmap.Height;
        }

        public ImageInstance(byte[] imageBytes, string imageTitle, string bitDepth, Color color)
            : this()
        {
            this.ImageBytes = imageBytes;
            this.ImageTitle = imageTitle;
            this.BitDepth = bitDepth;
            this.Color = color;
        }

        /// <summary>
        /// The image that stands for "no image" (blank, 1x1); its GUID is empty.
        /// </summary>
        public static ImageInstance Empty
        {
            get { return empty.Value; }
        }

        public string ImageTitle
        {
            get { return GetValue<string>(ImageTitleProperty); }
            set { SetValue(ImageTitleProperty, value); }
        }

        /// <summary>
        /// The encoded image (PNG, JPEG, BMP...) as imported.
        /// </summary>
        public byte[] ImageBytes
        {
            get { return GetValue<byte[]>(ImageBytesProperty); }
            set
            {
                SetValue(ImageBytesProperty, value);
                this.image?.Dispose();
                this.image = null;
            }
        }

        public int Width
        {
            get
            {
                if (GetValue<int>(WidthProperty) == 0 && this.Image != null)
                    SetValue(WidthProperty, this.Image.Width);
                return GetValue<int>(WidthProperty);
            }
            set { SetValue(WidthProperty, value); }
        }

        public int Height
        {
            get
            {
                if (GetValue<int>(HeightProperty) == 0 && this.Image != null)
                    SetValue(HeightProperty, this.Image.Height);
                return GetValue<int>(HeightProperty);
            }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// The colour a single-colour image is drawn in; transparent (the default) keeps the
        /// image's own colours.
        /// </summary>
        public Color Color
        {
            get { return GetValue<Color>(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// The image's number in the image cache, from 1 up.
        /// </summary>
        public int Ordinal
        {
            get { return GetValue<int>(OrdinalProperty); }
            set { SetValue(OrdinalProperty, value); }
        }

        /// <summary>
        /// Bits per pixel of the device image, as text ("32", "16").
        /// </summary>
        public string BitDepth
        {
            get { return GetValue<string>(BitDepthProperty); }
            set { SetValue(BitDepthProperty, value); }
        }

        public bool OptimizeImageForDisplay
        {
            get { return GetValue<bool>(OptimizeImageForDisplayProperty); }
            set { SetValue(OptimizeImageForDisplayProperty, value); }
        }

        /// <summary>
        /// "width x height" text for editors; set when a thumbnail is made.
        /// </summary>
        public string DimensionDescription { get; set; }

        /// <summary>
        /// A small copy for pickers; made by the client and kept in memory only.
        /// </summary>
        public Image Thumbnail { get; set; }

        /// <summary>
        /// The decoded image, or null when there are no bytes.
        /// </summary>
        public Image Image
        {
            get
            {
                if (this.image == null && this.ImageBytes != null && this.ImageBytes.Length > 0)
                {
                    using (var stream = new MemoryStream(this.ImageBytes))
                    using (Image decoded = Image.FromStream(stream))
                    {
                        this.image = new Bitmap(decoded);
                    }
                }

                return this.image;
            }
        }

        /// <summary>
        /// A copy of the image the caller owns and may dispose; null when there is none.
        /// </summary>
        public Image CloneImage()
        {
            Image source = this.Image;
            return source == null ? null : new Bitmap(source);
        }

        /// <summary>
        /// The image as sent to the device: colour applied, encoded at BitDepth. Empty when there
        /// is no image.
        /// </summary>
        public byte[] GetProcessedImageData()
        {
            if (this.ImageBytes == null || this.ImageBytes.Length == 0)
                return new byte[0];

            using (var bitmap = (Bitmap)this.CloneImage())
            {
                ProcessTransformations(bitmap, this.Color, this.OptimizeImageForDisplay);
                return ProcessImage(bitmap, this.BitDepth, this.OptimizeImageForDisplay, false);
            }
        }

        /// <summary>
        /// The file name of the image on the device, numbered by its id in the images list.
        /// </summary>
        public string GetDevicePath(SerializerFormats format, ImagesList images)
        {
            int id = images == null ? 0 : images.GetImageID(format, this);
            return "images/" + id + ".png";
        }

        /// <summary>
        /// Encodes a bitmap for the device as PNG at the given bit depth ("16" gives 16-bit RGB,
        /// anything else 32-bit ARGB), flipped top to bottom when asked.
        /// </summary>
        public static byte[] ProcessImage(Bitmap bitmap, string bitDepth, bool optimizeImageForDisplay, bool flipVertical)
        {
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));

            PixelFormat format = bitDepth == "16" ? PixelFormat.Format16bppRgb565 : PixelFormat.Format32bppArgb;
            using (Bitmap converted = bitmap.Clone(new Rectangle(0, 0, bitmap.Width, bitmap.Height), format))
            {
                if (optimizeImageForDisplay)
                    ProcessTransformations(converted, Color.Empty, true);

                if (flipVertical)
                    converted.RotateFlip(RotateFlipType.RotateNoneFlipY);

                return EncodePng(converted);
            }
        }

        /// <summary>
        /// Applies the image colour in place: every pixel takes the colour, keeping its own
        /// transparency. With optimizeImageForDisplay, fully transparent pixels are cleared to
        /// transparent black.
        /// </summary>
        public static void ProcessTransformations(Bitmap bitmap, Color color, bool optimizeImageForDisplay)
        {
            if (bitmap == null)
                return;

            bool tint = color.A != 0;
            if (!tint && !optimizeImageForDisplay)
                return;

            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color pixel = bitmap.GetPixel(x, y);
                    if (optimizeImageForDisplay && pixel.A == 0)
                        bitmap.SetPixel(x, y, Color.Transparent);
                    else if (tint)
                        bitmap.SetPixel(x, y, Color.FromArgb(pixel.A * color.A / 255, color.R, color.G, color.B));
                }
            }
        }

        private static byte[] EncodePng(Image source)
        {
            using (var stream = new MemoryStream())
            {
                source.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        public void Dispose()
        {
            this.image?.Dispose();
            this.image = null;
            this.Thumbnail?.Dispose();
            this.Thumbnail = null;
            GC.SuppressFinalize(this);
        }

        public override string ToString()
        {
            return this.ImageTitle ?? string.Empty;
        }
    }

    /// <summary>
    /// The images gathered from a configuration, each once (by GUID). An image's id is its
    /// position from 1; 0 stands for no image.
    /// </summary>
    public class ImagesList : List<ImageInstance>
    {
        public new void Add(ImageInstance image)
        {
            if (image == null || image.Guid == Guid.Empty || this.GetImageByGuid(image.GuidAsString) != null)
                return;

            base.Add(image);
        }

        public int GetImageID(SerializerFormats format, ImageInstance image)
        {
            if (image == null)
                return 0;

            int index = this.FindIndex(item => item.GuidAsString == image.GuidAsString);
            return index < 0 ? 0 : index + 1;
        }

        public ImageInstance GetImageByGuid(string guid)
        {
            return this.Find(item => item.GuidAsString == guid);
        }
    }
}
