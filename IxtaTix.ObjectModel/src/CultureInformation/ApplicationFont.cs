/*
 * Holds a font entity whose TrueType bytes live either in memory or in the binary file store under
 * the entity's Guid string, as FontUseResource chooses. To draw with it, the bytes are first
 * written to a .ttf file in the temp folder. That file feeds a cached DrawingFont, a private font
 * collection for System.Drawing fonts, and glyph character maps. GetCharacterMap finds or builds a
 * map at the fixed 128 render height, stores it in CharacterMaps and returns a transform scaled to
 * the requested size.
 */
using System;
using System.Drawing;
using IxtaTix.ObjectModel.Framework;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.GaugeInformation;
using FontStyle = System.Drawing.FontStyle;
using BinaryData = IxtaTix.ObjectModel.Framework.BinaryData;

namespace IxtaTix.ObjectModel.CultureInformation;

public class ApplicationFont : EntityBase, IDisposable
   {
   /// <summary>
   /// Filled from the temp font file on the first GetFontForSize call and released by Dispose.
   /// </summary>
   private PrivateFontCollection fontCollection = new();

   public static readonly EntityClass ApplicationFontClass = new EntityClass(nameof(ApplicationFont)) { LegacyName = "ApplicationFont" };
   
   public static readonly EntityProperty NameProperty = new(102, nameof(Name), SerializerFormats.ConfigToolFormat);
   public static readonly EntityProperty FontUseResourceProperty = new(104, nameof(FontUseResource), SerializerFormats.ConfigToolFormat) ;
   public static readonly EntityProperty CharacterMapsProperty = new(105, nameof(CharacterMaps), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);


   /// <summary>
   /// Chosen once from the loaded family; stays Regular if the family reports none of the four
   /// checked styles.
   /// </summary>
   private FontStyle style = FontStyle.Regular;

   public string Name
      {
      get => GetValue<string>(NameProperty);
      set => SetValue(NameProperty, value);
      }

   /// <summary>
   /// Holds the bytes only while FontUseResource is true; it is a plain field, not backed by an
   /// EntityProperty.
   /// </summary>
   private byte[] resourceFont;
   
   public bool FontUseResource
      {
      get => GetValue<bool>(FontUseResourceProperty);
      set => SetValue(FontUseResourceProperty, value);
      }

   /// <summary>
   /// Set FontUseResource before FontData: the setter reads the flag to decide where the bytes go,
   /// and the getter reads it to decide where to look.
   /// </summary>
   public byte[] FontData
      {
      get
         {
         if (FontUseResource == true)
            return resourceFont;

         return BinaryFileManager.Current.GetBinaryFile(GuidAsString).Data;
         }
      set
         {
         // Resource mode keeps the bytes in memory and deletes any file stored under the Guid
         // string, so only the in-memory copy remains.
         if (FontUseResource == true)
            {
            resourceFont = value;
            BinaryData binaryFile = BinaryFileManager.Current.GetBinaryFile(GuidAsString);
            if (binaryFile != null)
               BinaryFileManager.Current.DeleteBinaryFile(binaryFile);
            }
         else
            {
            // Otherwise the bytes are registered in the binary file store under the Guid string,
            // where the getter and OnDelete look them up.
            var binaryFile = new BinaryData {Path = GuidAsString, Data = value};
            BinaryFileManager.Current.AddBinaryFile(binaryFile);
            }
         }
      }

   public string FontFileName(FontsList? fontList)
      {
      // Returns an empty string when no list is given; otherwise the list's id for this font
      // followed by ".ttf".
      return fontList != null ? fontList.GetFontID(this) + ".ttf" : "";
      }


   public EntityCollection<CharacterMap> CharacterMaps
      {
      get => GetValue<EntityCollection<CharacterMap>>(CharacterMapsProperty);
      set => SetValue(CharacterMapsProperty, value, false);
      }

   #region Construction
   public ApplicationFont()
      {
      CharacterMaps = new();
      }
   #endregion

   private DrawingFont typeface;

   /// <summary>
   /// Built lazily from the temp font file on first access and reused afterwards; the getter is not
   /// synchronized itself, though GetFontFile is.
   /// </summary>
   public DrawingFont Typeface
      {
      get
         {
         if (typeface == null)
            {
            var fileName = GetFontFile();
            typeface = DrawingServices.Builders.CreateDrawingFont(fileName);
            }

         return typeface;
         }
      }

   /// <summary>
   /// Synchronized locks this instance, so concurrent callers can't both miss the lookup and add
   /// two maps of the same height.
   /// </summary>
   [MethodImpl(MethodImplOptions.Synchronized)]
   public CharacterMapRenderTransform GetCharacterMap(int fontSize)
      {
      var requestedFontSize = fontSize;
      // Every request uses the 128 map, matching CharacterMapRenderTransform.m2RenderSize; for
      // example, a request for 32 reuses the 128 map with scale 0.25.
      fontSize = 128;

      var characterMap = CharacterMaps.Where(n => n.CharacterHeight == fontSize).FirstOrDefault();
      if (characterMap == null)
         {
         characterMap = DrawingServices.Builders.CreateCharacterMap(this, fontSize);
         CharacterMaps.Add(characterMap);
         }

      // Cleared whether the map was found or newly built, so a map handed out for drawing is not
      // skipped in binary formats.
      characterMap.IgnoreInBinaryFormats = false;
      return new CharacterMapRenderTransform(characterMap, requestedFontSize);
      }

   protected override void OnDelete()
      {
      base.OnDelete();

      // Only store-backed fonts have a binary file here; for resource fonts the FontData setter
      // already deleted it.
      if (FontUseResource == false)
         {
         var binaryFile = BinaryFileManager.Current.GetBinaryFile(GuidAsString);
         if (binaryFile != null)
            BinaryFileManager.Current.DeleteBinaryFile(binaryFile);
         }
      }

   [MethodImpl(MethodImplOptions.Synchronized)]
   string GetFontFile()
      {
 
      // The path depends only on Name; when the file already exists it is returned as is and
      // FontData is not read.
      string fontName = Path.Combine(ConfigurationPath.TempFolder, Name + ".ttf");
      if (!File.Exists(fontName))
         File.WriteAllBytes(fontName, FontData);
      return fontName;
      }


   public System.Drawing.Font GetFontForSize(float fontSize)
      {
      if (fontSize < 4)  // bottom limit on font size to prevent crashes on panelviews
         fontSize = 4;

      // The collection is filled once; later calls reuse Families[0] and the style chosen here.
      if (fontCollection.Families.Length == 0)
         {
        
         fontCollection.AddFontFile(GetFontFile());

         // Picks the first style the family supports, in the order regular, bold, italic, bold
         // italic.
         if (fontCollection.Families[0].IsStyleAvailable(FontStyle.Regular))
            style = FontStyle.Regular;
         else if (fontCollection.Families[0].IsStyleAvailable(FontStyle.Bold))
            style = FontStyle.Bold;
         else if (fontCollection.Families[0].IsStyleAvailable(FontStyle.Italic))
            style = FontStyle.Italic;
         else if (fontCollection.Families[0].IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
            style = FontStyle.Bold | FontStyle.Italic;
         }
      
      // Each call creates a new Font sized in pixels, which the caller must dispose.
      return new System.Drawing.Font(fontCollection.Families[0], fontSize, style, GraphicsUnit.Pixel);
      }

   /// <summary>
   /// Disposes and clears the character maps and releases the font collection; the cached Typeface
   /// and the temp file are left as they are.
   /// </summary>
   public void Dispose()
      {
      if (CharacterMaps != null)
         {
         foreach (var map in CharacterMaps)
            map.Dispose();

         CharacterMaps.Clear();
         }

      fontCollection?.Dispose();

      GC.SuppressFinalize(this);
      }

   }
