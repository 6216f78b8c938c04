/*
 * Stores one rendered grapheme: its string, image bytes and metrics, each backed by an entity
 * property with a fixed ordinal. The metrics are kept at the map's render height, and
 * CharacterMapGlyphRenderTransform scales them. The image bytes go through
 * CharacterGlyphDataProperty, which may cache a device conversion in TempGlyphData. The class also
 * acts as a comparer that orders glyphs by descending string length, then by descending string
 * value.
 */
using System;
using System.Collections;
using IxtaTix.ObjectModel.Framework;
 
namespace IxtaTix.ObjectModel.CultureInformation;

public class CharacterMapGlyph : EntityBase, IDisposable, IComparer
    {
    public static readonly EntityClass CharacterMapGlyphClass = new EntityClass(nameof(CharacterMapGlyph));

    /// <summary>
    /// Registered without a format argument, unlike the metrics below.
    /// </summary>
    public static readonly EntityProperty CharacterValueProperty = new EntityProperty(102, nameof(CharacterValue));

    /// <summary>
    /// Written in all three formats; its custom property type converts the bytes for monochrome
    /// devices.
    /// </summary>
    public static readonly CharacterGlyphDataProperty CharacterDataProperty = new CharacterGlyphDataProperty(105, nameof(CharacterData)) { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat };
    public static readonly EntityProperty CharacterOffsetProperty = new EntityProperty(106, nameof(CharacterOffset));

    /// <summary>
    /// Size and overhang metrics are written for the config tool and large devices but not for
    /// small devices.
    /// </summary>
    public static readonly EntityProperty GlyphHeightProperty = new EntityProperty(107, nameof(GlyphHeight), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
    public static readonly EntityProperty GlyphWidthProperty = new EntityProperty(108, nameof(GlyphWidth), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

    public static readonly EntityProperty OverhangLeadingProperty = new EntityProperty(109, nameof(OverhangLeading), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
    public static readonly EntityProperty OverhangTrailingProperty = new EntityProperty(110, nameof(OverhangTrailing), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

    /// <summary>
    /// Gets or sets the character value.
    /// </summary>
    /// <value>The character.</value>
    public string CharacterValue
        {
        get { return GetValue<string>(CharacterValueProperty); }
        set { SetValue(CharacterValueProperty, value); }
        }

    /// <summary>
    /// Gets or sets the character data.
    /// </summary>
    /// <value>The glyph image data.</value>
    public byte[] CharacterData
        {
        get { return GetValue<byte[]>(CharacterDataProperty); }
        set { SetValue(CharacterDataProperty, value); }
        }
 

    /// <summary>
    /// Gets/Sets the CharacterOffset
    /// </summary>
    public float CharacterOffset
        {
        // Used as the horizontal advance: CharacterMapRenderTransform.MeasureString sums these
        // scaled values to get a line's width.
        get { return GetValue<float>(CharacterOffsetProperty); }
        set { SetValue(CharacterOffsetProperty, value, false); }
        }
    /// <summary>
    /// Gets/Sets the OverhangLeading
    /// </summary>

    public float OverhangLeading
        {
        get { return GetValue<float>(OverhangLeadingProperty); }
        set { SetValue(OverhangLeadingProperty, value, false); }
        }
    /// <summary>
    /// Gets/Sets the OverhangTrailing
    /// </summary>

    public float OverhangTrailing
        {
        get { return GetValue<float>(OverhangTrailingProperty); }
        set { SetValue(OverhangTrailingProperty, value, false); }
        }

    public float GlyphHeight
        {
        get { return GetValue<float>(GlyphHeightProperty); }
        set { SetValue(GlyphHeightProperty, value, false); }
        }
    public float GlyphWidth
        {
        get { return GetValue<float>(GlyphWidthProperty); }
        set { SetValue(GlyphWidthProperty, value, false); }
        }

    /// <summary>
    /// A plain cache, not an entity property; CharacterGlyphDataProperty fills it with converted
    /// monochrome data and returns it on later reads.
    /// </summary>
    public byte[] TempGlyphData
    {
        get; set;
    }


    static object syncRoot = new object();
    #region Construction

    public CharacterMapGlyph()
        { }

    #endregion

    #region IDisposable
    /// <summary>
    /// Shows the value and its UTF-16 length, so "e" followed by a combining accent prints both
    /// characters and 2.
    /// </summary>
    public override string ToString()
        {
        return this.CharacterValue + " " + CharacterValue.Length;
        }
    public void Dispose()
        {
        GC.SuppressFinalize(this);
        }


    #endregion

    /// <summary>
    /// Arguments that aren't glyphs become null, and the comparison then returns 0.
    /// </summary>
    public int Compare(object x, object? y)
       {
         return this.Compare(x as CharacterMapGlyph, y as CharacterMapGlyph);
       }

    /// <summary>
    /// Longer strings sort first, so "ab" comes before "z"; equal lengths sort in reverse string
    /// order, so "b" comes before "a". If either glyph is null the result is 0.
    /// </summary>
    public int Compare(CharacterMapGlyph x, CharacterMapGlyph y)
       {
       if (x != null && y != null)
          {
          if (x.CharacterValue.Length != y.CharacterValue.Length)
             return -1 * (x.CharacterValue.Length.CompareTo(y.CharacterValue.Length));

          return -1 * (x.CharacterValue.CompareTo(y.CharacterValue));
          }

       return 0;
       }
    }
