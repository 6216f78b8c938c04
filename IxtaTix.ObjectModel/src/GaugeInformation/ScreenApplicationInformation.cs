/*
 * Holds one screen's settings: geometry, DPI, localized time and reserved-glyph strings, JPEG
 * options and a list of boot logos. The five boot images are stored as entries 0–4 of
 * RotateBootLogoCollection, and DeviceBootImage through DeviceBootImage4 only index into that
 * list. When loading, DeserializationComplete builds five entries from the flat image elements if
 * no entries were read. Before saving, SerializationStarted pads the list to five entries and
 * copies each entry's image back into the flat properties. Setting Orientation recomputes Width,
 * Height and Dpi when a hardware definition is present.
 */
using IxtaTix.ObjectModel.Framework;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.GaugeInformation
{
	public class ScreenApplicationInformation : EntityBase
	{
		public static readonly EntityClass ScreenAppInfoClass = new EntityClass("ScreenApplicationInformation") { LegacyName = "MGA Configuration Root" };

		/// <summary>
		/// These five image-id properties (301–305) are not read back in this class, and only
		/// SerializationStarted sets them, from the collection entries.
		/// </summary>
		public static readonly EntityImageIdProperty DeviceBootImageProperty = new EntityImageIdProperty(301, "DeviceBootImage");
		public static readonly EntityImageIdProperty DeviceBootImage1Property = new EntityImageIdProperty(302, "DeviceBootImage1");
		public static readonly EntityImageIdProperty DeviceBootImage2Property = new EntityImageIdProperty(303, "DeviceBootImage2");
		public static readonly EntityImageIdProperty DeviceBootImage3Property = new EntityImageIdProperty(304, "DeviceBootImage3");
		public static readonly EntityImageIdProperty DeviceBootImage4Property = new EntityImageIdProperty(305, "DeviceBootImage4");
		public static readonly EntityProperty OrientationProperty = new EntityProperty(306, "Orientation") ;
		public static readonly EntityProperty HeightProperty = new EntityProperty(307, "Height");
		public static readonly EntityProperty WidthProperty = new EntityProperty(308, "Width");

		public static readonly EntityProperty TimeAMStringProperty = new EntityProperty(309, "TimeAMString");
		public static readonly EntityProperty TimePMStringProperty = new EntityProperty(310, "TimePMString");
		public static readonly EntityProperty TimeSeparatorStringProperty = new EntityProperty(311, "TimeSeparatorString");

		/// <summary>
		/// These properties pass the ConfigToolFormat | LargeDeviceFormat flags to the serializer,
		/// while the ones without flags use the constructor's default.
		/// </summary>
		public static readonly EntityProperty RotateBootLogoProperty = new EntityProperty(312, "RotateBootLogo", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
		public static readonly EntityProperty RotateBootLogoMSProperty = new EntityProperty(313, "RotateBootLogoMS", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
		public static readonly EntityProperty RunToCompleteProperty = new EntityProperty(314, "RunToComplete", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
		public static readonly EntityProperty RotateBootLogoCollectionProperty = new EntityProperty(315, "RotateBootLogoCollection", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
		public static readonly EntityProperty UseJPEGImagesProperty = new EntityProperty(316, "UseJPEGImages", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
		public static readonly EntityProperty ReservedGlyphsStringProperty = new EntityProperty(317, "ReservedGlyphsString", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
		public static readonly EntityProperty BootLogoStartDelayProperty = new EntityProperty(318, "BootLogoStartDelayMS", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		public static readonly EntityProperty DpiProperty = new EntityProperty(319, "Dpi");
		public static readonly EntityProperty JPEGCompressionLevelProperty = new EntityProperty(320, "JPEGCompressionLevel", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		/// <summary>
		/// Boolean control for performing the JPEG image type conversion.
		/// </summary>
		public bool UseJPEGImages { get => GetValue<bool>(UseJPEGImagesProperty); set => SetValue(UseJPEGImagesProperty, value); }

		public int JPEGCompressionLevel { get => GetValue<int>(JPEGCompressionLevelProperty); set => SetValue(JPEGCompressionLevelProperty, value); }

		public EntityCollection<ScreenApplicationBootLogo> RotateBootLogoCollection { get => GetValue<EntityCollection<ScreenApplicationBootLogo>>(RotateBootLogoCollectionProperty); set => SetValue(RotateBootLogoCollectionProperty, value); }

		/// <summary>
		/// Turns on and off the rotating of the Boot Logo
		/// </summary>
		public bool RotateBootLogo { get => GetValue<bool>(RotateBootLogoProperty); set => SetValue(RotateBootLogoProperty, value); }
		public bool RunToComplete { get => GetValue<bool>(RunToCompleteProperty); set => SetValue(RunToCompleteProperty, value); }

		/// <summary>
		/// The amount of time in between Boot Logos in milliseconds.
		/// </summary>
		public int RotateBootLogoMS
		{
			get => GetValue<int>(RotateBootLogoMSProperty);
			set
			{
				// Values below AnimationDelayMinimum (66) are dropped without notice, so setting
				// 50 keeps whatever value was stored before.
				if (value < ScreenApplicationBootLogo.AnimationDelayMinimum)
				{
					return;
				}
				// The old value is captured before it is overwritten, so that only logos still
				// following the global delay change. Example: old 100, new 200: a logo at 100
				// becomes 200, while a logo set to 150 keeps 150.
				int prevValue = RotateBootLogoMS;
				SetValue(RotateBootLogoMSProperty, value);

				// Apply all primary values
				if (RotateBootLogoCollection != null)
				{
					foreach (var boot in RotateBootLogoCollection)
					{
						if (boot.AnimationDelay == prevValue)
						{
							boot.AnimationDelay = value;
						}
					}
				}
			}
		}
		public StringInstanceSet TimeAMString
		{
			get
			{
				// Reading fills in place any empty per-language value with "AM", so the stored set
				// is changed by the getter and never hands back a blank entry.
				StringInstanceSet strings = GetValue<StringInstanceSet>(TimeAMStringProperty);
                foreach (StringInstance s in strings.StringInstances)
                {
                    if (string.IsNullOrEmpty(s.Value))
                    {
                        s.Value = "AM";
                    }
                }

                return strings;
			}
			set
			{
				SetValue(TimeAMStringProperty, value);
			}
		}
		public StringInstanceSet TimePMString
		{
			get
			{
				// Same in-place fill as TimeAMString, using "PM" as the default.
				StringInstanceSet strings = GetValue<StringInstanceSet>(TimePMStringProperty);
                foreach (StringInstance s in strings.StringInstances)
                {
                    if (string.IsNullOrEmpty(s.Value))
                    {
                        s.Value = "PM";
                    }
                }

                return strings;
			}
			set
			{
				SetValue(TimePMStringProperty, value);
			}
		}
		public StringInstanceSet TimeSeparatorString
		{
			get
			{
				// Same in-place fill, using ":" as the default separator.
				StringInstanceSet strings = GetValue<StringInstanceSet>(TimeSeparatorStringProperty);
                foreach (StringInstance s in strings.StringInstances)
                {
                    if (string.IsNullOrEmpty(s.Value))
                    {
                        s.Value = ":";
                    }
                }

                return strings;
				
			}
			set
			{
				SetValue(TimeSeparatorStringProperty, value);
			}
		}

		// - Device Boot Image
		public ImageInstance DeviceBootImageInstance
		{
			// Looks up the current culture's image cache by the GUID string held in collection
			// entry 0. The setter ignores null, so this property cannot clear the image.
			get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.DeviceBootImage]; }
			set
			{
				if (value != null)
				{
					this.DeviceBootImage = value.GuidAsString;
				}
			}
		}

		// - Device Boot Image 1
		public ImageInstance DeviceBootImage1Instance
		{
			// Same lookup and null-ignoring setter as DeviceBootImageInstance, using collection
			// entry 1. The next three properties use entries 2, 3 and 4.
			get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.DeviceBootImage1]; }
			set
			{
				if (value != null)
				{
					this.DeviceBootImage1 = value.GuidAsString;
				}
			}
		}

		// - Device Boot Image 2
		public ImageInstance DeviceBootImage2Instance
		{
			get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.DeviceBootImage2]; }
			set
			{
				if (value != null)
				{
					this.DeviceBootImage2 = value.GuidAsString;
				}
			}
		}

		// - Device Boot Image 3
		public ImageInstance DeviceBootImage3Instance
		{
			get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.DeviceBootImage3]; }
			set
			{
				if (value != null)
				{
					this.DeviceBootImage3 = value.GuidAsString;
				}
			}
		}

		// - Device Boot Image 4
		public ImageInstance DeviceBootImage4Instance
		{
			get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.DeviceBootImage4]; }
			set
			{
				if (value != null)
				{
					this.DeviceBootImage4 = value.GuidAsString;
				}
			}
		}
		public string DeviceBootImage
		{
			// Reads and writes entry 0 of RotateBootLogoCollection directly. The constructor
			// leaves the list empty, so these five properties need it filled to at least index + 1
			// entries, by deserialization or SerializationStarted.
			get { return this.RotateBootLogoCollection[0].DeviceBootImage; }
			set { this.RotateBootLogoCollection[0].DeviceBootImage = value; }
		}
		public string DeviceBootImage1
		{
			get { return this.RotateBootLogoCollection[1].DeviceBootImage; }
			set { this.RotateBootLogoCollection[1].DeviceBootImage = value; }
		}
		public string DeviceBootImage2
		{
			get { return this.RotateBootLogoCollection[2].DeviceBootImage; }
			set { this.RotateBootLogoCollection[2].DeviceBootImage = value; }
		}
		public string DeviceBootImage3
		{
			get { return this.RotateBootLogoCollection[3].DeviceBootImage; }
			set { this.RotateBootLogoCollection[3].DeviceBootImage = value; }
		}
		public string DeviceBootImage4
		{
			get { return this.RotateBootLogoCollection[4].DeviceBootImage; }
			set { this.RotateBootLogoCollection[4].DeviceBootImage = value; }
		}

		public int Orientation
		{
			get => GetValue<int>(OrientationProperty);
			set
			{
				SetValue(OrientationProperty, value);
				// Without a hardware definition only the orientation is stored, and Height, Width
				// and Dpi keep their previous values.
				if (ConfigurationService.CurrentConfiguration.HardwareDefinition != null)
				{
					UpdateScreenInfo();
				}
			}
		}
		public StringInstanceSet ReservedGlyphsString
		{
			get
			{
				StringInstanceSet strings = GetValue<StringInstanceSet>(ReservedGlyphsStringProperty);
				// Blank per-language values are replaced in place with a single space.
				foreach (StringInstance s in strings.StringInstances)
				{
					if (string.IsNullOrEmpty(s.Value))
					{
						s.Value = " ";
					}
				}

				return strings;
			}
			set
			{
				SetValue(ReservedGlyphsStringProperty, value);
			}
		}
		public int BootLogoStartDelayMS { get => GetValue<int>(BootLogoStartDelayProperty); set => SetValue(BootLogoStartDelayProperty, value); }

		public void UpdateScreenInfo()
		{
			// At 0 or 180 the hardware height and width are used as they are. Any other value
			// swaps them. Example: a 800×480 panel at orientation 90 gives Width 480 and Height
			// 800. Dpi is copied in every case.
			if (Orientation == 0 || Orientation == 180)
			{
				Height = ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Height;
				Width = ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Width;
			}
			else
			{
				Width = ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Height;
				Height = ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Width;
			}
			Dpi = ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenDpi;
		}

		public int Height { get => GetValue<int>(HeightProperty); set => SetValue(HeightProperty, value); }

		public int Width { get => GetValue<int>(WidthProperty); set => SetValue(WidthProperty, value); }

		public float Dpi { get => GetValue<float>(DpiProperty); set => SetValue(DpiProperty, value); }

		public ScreenApplicationInformation()
		{

			// Default Properties
			this.TimeAMString = new StringInstanceSet();
			// Each set starts empty, is passed to VerifyLanguages, and then every instance it
			// holds at that point gets the default value.
			ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.TimeAMString);
			foreach (StringInstance s in this.TimeAMString.StringInstances)
				s.Value = "AM";

			this.TimePMString = new StringInstanceSet();
			ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.TimePMString);
			foreach (StringInstance s in this.TimePMString.StringInstances)
				s.Value = "PM";

			this.TimeSeparatorString = new StringInstanceSet();
			ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.TimeSeparatorString);
			foreach (StringInstance s in this.TimeSeparatorString.StringInstances)
				s.Value = ":";

			// Orientation is set before the fixed sizes, so if a hardware definition exists,
			// UpdateScreenInfo runs here and the 480, 800 and 96 below then overwrite its results.
			this.Orientation = 0;
			this.Height = 480;
			this.Width = 800;
			this.Dpi = 96;
			// This runs before the collection is assigned. The setter's null check on
			// RotateBootLogoCollection is what allows it to run at this point.
			this.RotateBootLogoMS = ScreenApplicationBootLogo.AnimationDelayMinimum;
			this.JPEGCompressionLevel = ScreenApplicationBootLogo.JPEGCompressionLevelDefault;
			// The list starts with no entries, and the indexed image properties stay unusable
			// until it is filled.
			this.RotateBootLogoCollection = new EntityCollection<ScreenApplicationBootLogo>() {
			};

			this.ReservedGlyphsString = new StringInstanceSet();
			ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.ReservedGlyphsString);
			foreach (StringInstance s in this.ReservedGlyphsString.StringInstances)
			{
				s.Value = " ";
			}
		}


		/// <summary>
		/// Runs after the base has read the stored properties. If no logo entries were read, it
		/// creates five entries from the child elements DeviceBootImage through DeviceBootImage4,
		/// and each takes the current RotateBootLogoMS as its delay.
		/// </summary>
		public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
		{
			base.DeserializationComplete(entityDataSerializer, element);
			if (this.RotateBootLogoCollection.Count == 0)
			{
				this.RotateBootLogoCollection.Add(new ScreenApplicationBootLogo() { AnimationDelay = this.RotateBootLogoMS, DeviceBootImage = element.Element("DeviceBootImage").Value });
				this.RotateBootLogoCollection.Add(new ScreenApplicationBootLogo() { AnimationDelay = this.RotateBootLogoMS, DeviceBootImage = element.Element("DeviceBootImage1").Value });
				this.RotateBootLogoCollection.Add(new ScreenApplicationBootLogo() { AnimationDelay = this.RotateBootLogoMS, DeviceBootImage = element.Element("DeviceBootImage2").Value });
				this.RotateBootLogoCollection.Add(new ScreenApplicationBootLogo() { AnimationDelay = this.RotateBootLogoMS, DeviceBootImage = element.Element("DeviceBootImage3").Value });
				this.RotateBootLogoCollection.Add(new ScreenApplicationBootLogo() { AnimationDelay = this.RotateBootLogoMS, DeviceBootImage = element.Element("DeviceBootImage4").Value });
			}
		}
		public override void SerializationStarted(EntityDataSerializer serializer)
		{
			base.SerializationStarted(serializer);
			// Padding to five entries ensures indexes 0–4 exist for the copies below. Added
			// entries get RotateBootLogoMS as their delay and no image.
			while (this.RotateBootLogoCollection.Count < 5)
			{
				this.RotateBootLogoCollection.Add(new ScreenApplicationBootLogo() { AnimationDelay = this.RotateBootLogoMS });
			}
			// Copies each entry's image id into the flat properties 301–305, so the saved data
			// holds both the list and the five separate values.
			this.SetValue(DeviceBootImageProperty, DeviceBootImage);
			this.SetValue(DeviceBootImage1Property, DeviceBootImage1);
			this.SetValue(DeviceBootImage2Property, DeviceBootImage2);
			this.SetValue(DeviceBootImage3Property, DeviceBootImage3);
			this.SetValue(DeviceBootImage4Property, DeviceBootImage4);
		}

		public override string ToString()
		{
			return "Screen and Culture Information";
		}
		protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
		{
			// Adds a warning-level item, not a hard error, when any logo's delay is below the
			// minimum.
			base.OnValidate(validationItems);
			int minDelay = ScreenApplicationBootLogo.AnimationDelayMinimum;
			if (RotateBootLogoCollection.Any(x => x.AnimationDelay < minDelay))
				validationItems.Add(new ValidationError($"Logo delay cannot be less than {minDelay}ms", "Boot Logo", ErrorLevel.Warning));
		}
	}
	/// <summary>
	/// One boot logo entry: an image GUID string plus the delay in milliseconds.
	/// </summary>
	public class ScreenApplicationBootLogo : EntityBase
	{
		public static readonly EntityClass ScreenAppInfoClass = new EntityClass("ScreenApplicationBootLogo");
		public static readonly EntityImageIdProperty DeviceBootImageProperty = new EntityImageIdProperty(301, "DeviceBootImage");
		public static readonly EntityProperty AnimationDelayProperty = new EntityProperty(302, "AnimationDelay");

		/// <summary>
		/// Both delay setters enforce this 66 ms floor.
		/// </summary>
		public static readonly int AnimationDelayMinimum = 66;

		/// <summary>
		/// The default value the parent constructor assigns to JPEGCompressionLevel.
		/// </summary>
		public static readonly int JPEGCompressionLevelDefault = 90;

		/// <summary>
		/// This is the amount of time in between boot logos.  
		/// Time in Miliseconds
		/// </summary>
		public int AnimationDelay
		{
			get => GetValue<int>(AnimationDelayProperty);
			set
			{
				// Values under the 66 ms floor are ignored, and the previous delay is kept.
				if (value < AnimationDelayMinimum)
				{
					return;
				}
				SetValue(AnimationDelayProperty, value);
			}
		}
		/// <summary>
		/// The position is looked up in the list of the current configuration's
		/// ScreenApplicationInfo, so it reflects that list and not whichever list holds this
		/// object.
		/// </summary>
		public int Index => ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.RotateBootLogoCollection.IndexOf(this);

		public string DeviceBootImage { get => GetValue<string>(DeviceBootImageProperty); set => SetValue(DeviceBootImageProperty, value); }
		public ImageInstance DeviceBootImageInstance
		{
			get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.DeviceBootImage]; }
			set
			{
				if (value != null)
				{
					this.DeviceBootImage = value.GuidAsString;
				}
			}
		}
		public System.Drawing.Image DeviceBootImageInstanceBitmap
		{
			get
			{
				// Returns the result of CloneImage on the cached instance. If the cache gives
				// null, it returns the Image of ImageInstance.Empty instead.
				ImageInstance ii = ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.DeviceBootImage];
				if (ii != null)
					return ii.CloneImage();
				return ImageInstance.Empty.Image;
			}
		}

		public ScreenApplicationBootLogo()
		{
			// Starting at the floor gives new entries a valid delay. Object initializers in the
			// parent class then replace it with RotateBootLogoMS.
			AnimationDelay = AnimationDelayMinimum;
		}

	}
}
