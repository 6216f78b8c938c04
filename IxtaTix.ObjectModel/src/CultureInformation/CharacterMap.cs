/*
 * Holds the rendered glyphs of one font at one height, together with its line metrics, and finds
 * or generates glyphs by grapheme string. A lookup first checks an in-memory dictionary, then
 * scans the CharacterGlyphs collection and indexes any match. A miss can be generated through the
 * drawing builders with the font given at construction. GetGlyph and AddGraphemes lock the same
 * instance and call each other, which works because the monitor is reentrant.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;
using System.Runtime.CompilerServices;
using System.Threading;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.GaugeInformation;


namespace IxtaTix.ObjectModel.CultureInformation;

public class CharacterMap : EntityBase, IDisposable
   {
   public override string ToString()
      {
      return "Character Map @ " + CharacterHeight;
      }

   public static bool DrawBoxes
      {
      get => drawBoxes;
      set => drawBoxes = value;
      }

   private static bool drawBoxes = false;

   public static readonly EntityClass CharacterMapClass = new(nameof(CharacterMap));
   public static readonly EntityProperty CharacterHeightProperty = new(103, nameof(CharacterHeight));
   public static readonly EntityProperty CharacterGlyphsProperty = new(105, nameof(CharacterGlyphs));
   public static readonly EntityProperty GutterProperty = new(106, nameof(Gutter));
   public static readonly EntityProperty LineHeightProperty = new(107, nameof(LineHeight));
   public static readonly EntityProperty BaselineProperty = new(108, nameof(Baseline));

   /// <summary>
   /// The pixel height the glyphs were rendered at; ApplicationFont looks maps up by this value.
   /// </summary>
   public float CharacterHeight
      {
      get => GetValue<float>(CharacterHeightProperty);
      set => SetValue(CharacterHeightProperty, value, false);
      }

   public int Baseline
      {
      get => GetValue<int>(BaselineProperty);
      set => SetValue(BaselineProperty, value, false);
      }

   public int LineHeight
      {
      get => GetValue<int>(LineHeightProperty);
      set => SetValue(LineHeightProperty, value, false);
      }

   public int Gutter
      {
      get => GetValue<int>(GutterProperty);
      set => SetValue(GutterProperty, value, false);
      }

   public EntityCollection<CharacterMapGlyph> CharacterGlyphs
      {
      get => GetValue<EntityCollection<CharacterMapGlyph>>(CharacterGlyphsProperty);
      set => SetValue(CharacterGlyphsProperty, value, false);
      }



   /// <summary>
   /// Runtime index by CharacterValue; it is filled through AddGraphemes and, on lookup, from glyphs
   /// already in CharacterGlyphs. The constructors leave it empty.
   /// </summary>
   private Dictionary<string, CharacterMapGlyph> glyphLookup = new Dictionary<string, CharacterMapGlyph>();
   private DrawingFont drawingFontWPFTypeface;
   private object syncRoot= new object();

   #region Construction

   /// <summary>
   /// Leaves the font null, so any glyph generated on a map made this way is passed a null font in
   /// CreateGlyph.
   /// </summary>
   public CharacterMap()
      {
      CharacterGlyphs = new EntityCollection<CharacterMapGlyph>();

      }

   /// <summary>
   /// The font is kept only in memory for generating glyphs; fontSize becomes CharacterHeight.
   /// </summary>
   public CharacterMap(DrawingFont font, int fontSize, int baseline, int lineHeight, int gutter)
      {
      CharacterGlyphs = new EntityCollection<CharacterMapGlyph>();
      this.drawingFontWPFTypeface = font;
      this.CharacterHeight = fontSize;
      this.Baseline = baseline;
      this.LineHeight = lineHeight;
      this.Gutter = gutter;

      }
   #endregion

   /// <summary>
   /// Once cancellation is requested, throws OperationCanceledException before the next grapheme,
   /// and glyphs already added stay. A null source means no cancellation.
   /// </summary>
   internal void AddGraphemes(List<string> listOfGraphimes, CancellationTokenSource cancellationTokenSource)
      {
      foreach (var grapheme in listOfGraphimes)
         {
         if (cancellationTokenSource?.IsCancellationRequested ?? false)
            {
            cancellationTokenSource.Token.ThrowIfCancellationRequested();
            }

         CharacterMapGlyph glyph = null;
         // lock(this) takes the same monitor as GetGlyph's Synchronized attribute, so the nested
         // GetGlyph call doesn't block.
         lock (this)
         {
             glyph = GetGlyph(grapheme, false, cancellationTokenSource);
             if (glyph == null)
             {
                 glyph = DrawingServices.Builders.CreateGlyph(grapheme, drawingFontWPFTypeface, this);
                 // Indexed under the created glyph's CharacterValue, which GetGlyph later reads
                 // back using the requested string.
                 glyphLookup[glyph.CharacterValue] = glyph;
                 CharacterGlyphs.Add(glyph);
             }
         }
         // Also applied to glyphs that were already present, so every grapheme passed in is
         // included in binary formats.
         glyph.IgnoreInBinaryFormats = false;
      }
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   public CharacterMapGlyph GetGlyph(string character, bool generateIfMissing, CancellationTokenSource cancellationTokenSource = null)
      {
      CharacterMapGlyph glyph = null;
      // With generateIfMissing false, a miss returns null. When generating, the created glyph's
      // CharacterValue must equal character, or the dictionary lookup throws KeyNotFoundException.
      if (TryFindGlyph(character, out glyph) == false & generateIfMissing)
         {
         this.AddGraphemes(new List<string> { character }, cancellationTokenSource);
         glyph = glyphLookup[character];
         }

      return glyph;
      }

   /// <summary>
   /// Checks the dictionary first, then scans CharacterGlyphs linearly. The first matching glyph is
   /// cached, so the next lookup for it hits the dictionary.
   /// </summary>
   private bool TryFindGlyph(string character, out CharacterMapGlyph glyph)
      {
      if (glyphLookup.TryGetValue(character, out glyph))
         return true;
      foreach (CharacterMapGlyph existing in CharacterGlyphs)
         {
         if (existing.CharacterValue == character)
            {
            glyphLookup[character] = existing;
            glyph = existing;
            return true;
            }
         }
      return false;
      }

   /// <summary>
   /// Disposes every glyph and empties the collection; the lookup dictionary keeps its entries.
   /// </summary>
   public void Dispose()
      {
      if (this.CharacterGlyphs != null)
         {
         foreach (CharacterMapGlyph glyph in CharacterGlyphs)
            glyph.Dispose();
         CharacterGlyphs.Clear();
         }


      GC.SuppressFinalize(this);
      }

   }
