/*
 * Carries an image through export and import as a string id, Base64 text of the image bytes and a
 * packed ARGB color, all held as EntityBase property values. The ImageInstance constructor fills
 * these values. On import, FindMatching looks for an equal image in the current configuration's
 * image cache, and CreateImage adds a new one there.
 */
using System;
using System.Drawing;

namespace IxtaTix.ObjectModel.Framework
{
	public class ExportImageInfo : EntityBase
	{
		public static readonly EntityClass ClipboardImageInfoClass = new EntityClass("ClipboardImageInfo");
		public static readonly EntityProperty ImageIdProperty = new EntityProperty(100, "ImageId");
		public static readonly EntityProperty ImageDataProperty = new EntityProperty(101, "ImageData");

		public string ImageId
		{
			get { return GetValue<string>(ImageIdProperty); }
			set { SetValue(ImageIdProperty, value); }
		}

		public string ImageData
		{
			get { return GetValue<string>(ImageDataProperty); }
			set { SetValue(ImageDataProperty, value); }
		}

		public int NewImageId { get; set; }


		public static readonly EntityProperty ColorDataProperty = new EntityProperty(102, "ColorValue");

		/// <summary>
		/// A, R, G and B are packed from the high byte to the low byte, so A=255, R=16, G=32, B=48
		/// gives 0xFF102030. UIntToColor unpacks the same layout.
		/// </summary>
		public uint ColorValue
		{
			get { return GetValue<uint>(ColorDataProperty); }
			set { SetValue(ColorDataProperty, value); }
		}

		public Color Color
		{
			get { return UIntToColor(ColorValue); }
			set { this.ColorValue = ColorToUInt(value); }
		}


		#region Constructors

		public ExportImageInfo() : base()
		{
		}

		public ExportImageInfo(ImageInstance imageInstance) : base()
		{
			// A null instance leaves every value unset, and null ImageBytes leave ImageData unset.
			if (imageInstance == null)
			{
				return;
			}

			this.ImageId = imageInstance.GuidAsString;
			this.Color = imageInstance.Color;
			if (imageInstance.ImageBytes is not null)
			{
				this.ImageData = Convert.ToBase64String(imageInstance.ImageBytes);
			}
		}

		#endregion

		#region Helpers

		private static uint ColorToUInt(Color color)
		{
			return (uint)((color.A << 24) | (color.R << 16) | (color.G << 8) | (color.B << 0));
		}

		private static Color UIntToColor(uint color)
		{
			var a = (byte)(color >> 24);
			var r = (byte)(color >> 16);
			var g = (byte)(color >> 8);
			var b = (byte)(color >> 0);
			return Color.FromArgb(a, r, g, b);
		}

		public ImageInstance CreateImage()
		{
			// ImageData must hold valid Base64. Convert.FromBase64String throws
			// ArgumentNullException for null and FormatException for malformed text.
			var imageInstance = new ImageInstance(Convert.FromBase64String(this.ImageData), "New Image", "32", this.Color);

			ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache.Add(imageInstance);

			return imageInstance;
		}

		public ImageInstance FindMatching()
		{
			// Compares the Base64 text of each cached image's bytes with ImageData, then checks
			// all four color channels. The first match is returned, and ImageInstance.Empty is
			// returned when nothing matches.
			foreach (ImageInstance instance in ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache)
			{
				if (instance.ImageBytes != null)
				{
					if (Convert.ToBase64String(instance.ImageBytes) == this.ImageData)
					{
						if (this.Color.A == instance.Color.A)
						{
							if (this.Color.B == instance.Color.B)
							{
								if (this.Color.G == instance.Color.G)
								{
									if (this.Color.R == instance.Color.R)
									{
										return instance;
									}
								}
							}
						}
					}
				}
			}

			return ImageInstance.Empty;
		}


		#endregion
	}
}
