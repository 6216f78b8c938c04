/*
 * Tests that open a named configuration with Configs.Open and exercise its CultureConfiguration:
 * adding a language, packing the strings for the small-device format, converting between units,
 * writing a curve's conversion and word-wrapping text. The packing test decodes the packed bytes
 * again with Unpack, a canonical Huffman decoder built from the encoder's code lengths, and
 * compares the result with the unpacked strings. The two unit tests share
 * OpenWithCelsiusToFahrenheit, which adds degC and degF units to the culture. The curve test
 * discards what that helper returns, so the conversion it checks comes from the configuration the
 * helper left open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Apps.Tests
{
    /// <summary>
    /// The culture jobs on an opened configuration: languages and their translations, unit
    /// conversions, word-wrap, and the strings packed for the device.
    /// </summary>
    public class CultureTests
    {
        [Fact]
        public void AnAddedLanguageIsTranslatedAndItsStringsArePackedForTheDevice()
        {
            // a controller: its strings are packed without screen fonts
            var root = Configs.Open("CXM110");
            // The greeting is added to the opened configuration's reserved strings before any
            // value is set, and its English value is given before German exists.
            var culture = root.CultureConfiguration;
            var greeting = new ReservedString { Name = "Greeting" };
            root.ProgrammingConfiguration.ReservedStrings.Add(greeting);
            greeting.StringInstance.SetDisplayValue("English", "Hello");

            culture.AddLanguageToConfiguration(new Language { Name = "German" });
            // every string gets an (empty) translation for the new language
            Assert.Equal("", greeting.StringInstance.GetDisplayValue("German"));
            // The German value can only be set here because adding the language gave the string a
            // German slot.
            greeting.StringInstance.SetDisplayValue("German", "Hallo");
            // xUnit compares the lists item by item, so one entry of the strings list must hold
            // exactly Hello and then Hallo.
            Assert.Contains(new List<string> { "Hello", "Hallo" }, culture.GetStringsList(culture.GatherStrings()));

            using var serializer = new EntityDataSerializer(SerializerFormats.SmallDeviceFormat);
            // This fills LanguageCount, BinaryStrings, BinaryStringsPacked and EncoderData, which
            // the rest of the test reads.
            culture.PrepareForSerialization(serializer, null);
            // a 3-byte offset per string and language, then the Huffman-coded strings the device
            // decodes with the 256 code lengths
            Assert.Equal(2, culture.LanguageCount);
            var packed = culture.BinaryStringsPacked;
            // Entry i of the offset table starts at byte 3 * i and is little-endian, so the bytes
            // 0x10, 0x02, 0x00 give the byte offset 0x0210 = 528 into the same array.
            var unpacked = Enumerable.Range(0, culture.BinaryStrings.Count).Select(i => Unpack(packed, culture.EncoderData, packed[3 * i] | packed[3 * i + 1] << 8 | packed[3 * i + 2] << 16)).ToList();
            // The unpacked strings keep trailing NUL characters, while Unpack stops at symbol 0
            // without adding it, so the expected strings are trimmed first.
            Assert.Equal(culture.BinaryStrings.Select(s => s.TrimEnd('\0')), unpacked);
            Assert.Contains("Hallo", unpacked);
        }

        /// <summary>
        /// Decodes one string that starts at a byte offset, using 256 code lengths indexed by byte
        /// value. It returns the bytes read before symbol 0 as UTF-8 text.
        /// </summary>
        static string Unpack(byte[] packed, byte[] lengths, int offset)
        {
            // The key pairs a code with its bit length so that codes such as 0 and 00 stay
            // distinct.
            var symbols = new Dictionary<(int, uint), byte>();
            uint code = 0;
            int length = 0;
            // Canonical order puts symbols with a length of zero aside, then sorts by length and,
            // for equal lengths, by value. With lengths a=1, b=2 and c=2, a gets 0, b gets 10 and
            // c gets 11.
            foreach (int value in Enumerable.Range(0, 256).Where(i => lengths[i] > 0).OrderBy(i => lengths[i]).ThenBy(i => i))
            {
                // When the length grows, the next code is shifted left by the difference. After
                // a's code 0 is used, code is 1, and shifting it by 2 - 1 gives 10 for b.
                code <<= lengths[value] - length;
                length = lengths[value];
                symbols[(length, code++)] = (byte)value;
            }
            var bytes = new List<byte>();
            (code, length) = (0, 0);
            // Bits are read most significant first from the start byte. For example, bit 13 is bit
            // 7 - 5 = 2 of byte 1. The loop ends only when symbol 0 is decoded.
            for (int bit = offset * 8; ; bit++)
            {
                code = code << 1 | (uint)(packed[bit / 8] >> (7 - bit % 8) & 1);
                // The code grows by one bit until its length and value match an entry. Because no
                // code is the prefix of another, the first match is the symbol.
                if (!symbols.TryGetValue((++length, code), out var symbol))
                    continue;
                // Symbol 0 ends the string. The collected bytes are decoded as UTF-8, so one
                // character may span several symbols.
                if (symbol == 0)
                    return Encoding.UTF8.GetString(bytes.ToArray());
                bytes.Add(symbol);
                (code, length) = (0, 0);
            }
        }

        /// <summary>Opens a configuration whose culture converts degC to degF (and back, by the inverse).</summary>
        static CultureConfiguration OpenWithCelsiusToFahrenheit()
        {
            // The units and conversion are added to the culture of the configuration that is open
            // from here on.
            var culture = Configs.Open("LoaderVG").CultureConfiguration;
            Unit celsius = new Unit { UnitAbbr = "degC" }, fahrenheit = new Unit { UnitAbbr = "degF" };
            culture.Units.Add(celsius);
            culture.Units.Add(fahrenheit);
            // The conversion is attached to degC and points to degF, so degF = degC * 1.8 + 32.
            var conversion = new UnitConversion();
            celsius.Conversions.Add(conversion);
            conversion.ToUnit = fahrenheit;
            conversion.Multiplier = 1.8f;
            conversion.PostAdd = 32;
            return culture;
        }

        [Fact]
        public void AConversionAndItsInverseConvertBetweenUnits()
        {
            var culture = OpenWithCelsiusToFahrenheit();

            // 100 * 1.8 + 32 = 212. The third argument compares to 3 decimal places because the
            // factors are floats.
            Assert.Equal(212, culture.GetUnitConversion("degC", "degF").Convert(100), 3);
            // No degF-to-degC conversion was added, so this checks the inverse: (212 - 32) / 1.8 =
            // 100.
            Assert.Equal(100, culture.GetUnitConversion("degF", "degC").Convert(212), 3);
        }

        [Fact]
        public void ACurveBetweenUnitsIsWrittenForTheDeviceWithItsConversion()
        {
            OpenWithCelsiusToFahrenheit();
            // The curve goes from degF to degC, the inverse of the conversion that was added.
            var curve = new DeviceInformation.IODefinition.CurveDefinition { InputUnit = "degF", OutputUnit = "degC" };

            using var serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat);
            // Serializing the curve is what fills ConversionMultiply and ConversionPostAdd. The
            // disposable result is not needed.
            serializer.SerializeEntity(curve).Dispose();

            // the device converts a value as value * multiply + post add
            Assert.Equal(100, 212 * curve.ConversionMultiply + curve.ConversionPostAdd, 3);
            // The freezing point, 32 degF, must map to 0 degC.
            Assert.Equal(0, 32 * curve.ConversionMultiply + curve.ConversionPostAdd, 3);
        }

        /// <summary>Glyphs of a fixed-width font: each as wide as the map is high.</summary>
        sealed class FixedWidthGlyphs : RasterDrawingEngine, IDrawingBuilders
        {
            CharacterMapGlyph IDrawingBuilders.CreateGlyph(string item, DrawingFont font, CharacterMap map) => new CharacterMapGlyph { CharacterValue = item, CharacterOffset = map.CharacterHeight };
        }

        [Fact]
        public void TextWrapsAtSpacesAndIsClippedWithAnEllipsis()
        {
            var culture = Configs.Open("LoaderVG").CultureConfiguration;
            // The stub is installed before GetWordWrapped so that the glyphs the text is measured
            // with come from FixedWidthGlyphs.
            DrawingServices.Init(new FixedWidthGlyphs());
            // 10 pixels a character and a line
            var map = new CharacterMapRenderTransform(new CharacterMap(null, 128, 100, 128, 0), 10);
            // At 10 pixels a character, a box 80 pixels wide holds 8 characters.
            var box = new DrawingRect(0, 0, 80, 100);

            // "hello big" would take 9 characters, or 90 pixels, so each word goes on its own
            // line. The flags passed here ask for wrapping; the next call swaps them to ask for
            // clipping.
            var wrapped = culture.GetWordWrapped(map, "hello big world", box, true, false);
            Assert.Equal(new[] { "hello", "big", "world" }, wrapped.Select(line => string.Concat(line)));
            var clipped = culture.GetWordWrapped(map, "hello big world", box, false, true);
            // The single clipped line is four characters plus a three-dot ellipsis: 7 characters,
            // or 70 pixels within the 80.
            Assert.Equal("hell...", string.Concat(clipped.Single()));
        }
    }
}
