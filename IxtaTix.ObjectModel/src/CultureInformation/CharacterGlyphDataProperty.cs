/*
 * Serializes glyph image data per format: the config tool gets the stored bytes and color devices
 * get the raw bytes. Monochrome devices get an RLE-compressed conversion of the glyph bitmap,
 * cached on the glyph.
 */
using System;
using System.Drawing;
using System.IO;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.CultureInformation;

public class CharacterGlyphDataProperty : EntityProperty
	{
	public CharacterGlyphDataProperty(int ordinal, string propertyName) : base(ordinal, propertyName)
		{ }

	public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
		{
		if (entity == null)
			throw new ArgumentNullException(nameof(entity));

		if (serializer == null) throw new ArgumentNullException(nameof(serializer));

		// This is an exact equality test, so a format value that combines ConfigToolFormat with
		// other flags takes the device paths below.
		if (serializer.Format == SerializerFormats.ConfigToolFormat) 
			return base.GetValue(entity, serializer);
		if (ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ColorDisplay == false)
			{
			var glyph = entity as CharacterMapGlyph;
			// The conversion runs once per glyph; later reads return the cached TempGlyphData even
			// if CharacterData has changed.
			if (glyph.TempGlyphData != null)
				return glyph.TempGlyphData;

			using (var img = new Bitmap(new MemoryStream(glyph.CharacterData)))
				{
				glyph.TempGlyphData = new FastBitmap(img).ConvertToLCP(FastBitmapCompression.RLE, true);
				return glyph.TempGlyphData;
				}
			}

		return (entity as CharacterMapGlyph).CharacterData;
		}
	}
