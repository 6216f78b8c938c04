using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using IxtaTix.ObjectModel.DeviceInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;

namespace IxtaTix.ObjectModel.CultureInformation
{
    /// <summary>
    /// This class describes the top leve class for storing localize culture information (i.e. Language, Units, Fonts, and support for non-Latin written Languages).
    /// </summary>
    public class CultureConfiguration : EntityBase, ICultureInformation, IDisposable
    {
        /// <summary>
        /// Describes the <see cref="EntityClass"/> object
        /// </summary>
        public static readonly EntityClass CultureConfigurationClass = new EntityClass("CultureConfiguration");

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="Languages"/> property.
        /// </summary>
        public static readonly EntityProperty LanguagesProperty = new EntityProperty(100, nameof(Languages), SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="AllLanguages"/> property.
        /// </summary>
        public static readonly EntityProperty AllLanguagesProperty = new EntityProperty(101, nameof(AllLanguages), SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="Units"/> property.
        /// </summary>
        public static readonly EntityProperty UnitsProperty = new EntityProperty(102, nameof(Units), SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="FontGroups"/> property.
        /// </summary>
        public static readonly EntityProperty FontGroupsProperty = new EntityProperty(105, nameof(FontGroups), SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="ImageCache"/> property.
        /// </summary>
        public static readonly EntityProperty ImageListProperty = new EntityProperty(106, nameof(ImageCache), SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="BinaryStrings"/> property.
        /// </summary>
        public static readonly EntityProperty BinaryStringsProperty = new EntityProperty(107, nameof(BinaryStrings), SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="BinaryStringsPacked"/> property.
        /// </summary>
        public static readonly EntityProperty BinaryStringsPackedProperty = new EntityProperty(108, nameof(BinaryStringsPacked), SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="BinaryImages"/> property.
        /// </summary>
        public static readonly EntityProperty BinaryImagesProperty = new EntityProperty(109, nameof(BinaryImages), SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="BinaryFontGroups"/> property.
        /// </summary>
        public static readonly EntityProperty BinaryFontGroupsProperty = new EntityProperty(110, nameof(BinaryFontGroups), SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="CultureRuntimeData"/> property.
        /// </summary>
        public static readonly EntityProperty CultureRuntimeDataProperty = new EntityProperty(111, nameof(CultureRuntimeData), SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="LanguageCount"/> property.
        /// </summary>
        public static readonly EntityProperty LanguageCountProperty = new EntityProperty(112, nameof(LanguageCount), SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="Fonts"/> property.
        /// </summary>
        public static readonly EntityProperty FontsProperty = new EntityProperty(113, nameof(Fonts));

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="NonSpacingCharacters"/> property.
        /// </summary>
        public static readonly EntityProperty NonSpacingCharactersProperty = new EntityProperty(114, nameof(NonSpacingCharacters), SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="SpacingCombiningCharacters"/> property.
        /// </summary>
        public static readonly EntityProperty SpacingCombiningCharactersProperty = new EntityProperty(115, nameof(SpacingCombiningCharacters), SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="EncoderData"/> property.
        /// </summary>
        public static readonly EntityProperty EncoderDataProperty = new EntityProperty(116, nameof(EncoderData), SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="CustomerExtensions"/> property.
        /// </summary>
        public static readonly EntityProperty CustomerExtensionsProperty = new EntityProperty(117, nameof(CustomerExtensions), SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// Describes the <see cref="EntityProperty"/> object that represents the <see cref="BinaryExpressionsPacked"/> property.
        /// </summary>
        public static readonly EntityProperty BinaryExpressionsPackedProperty = new EntityProperty(118, nameof(BinaryExpressionsPacked), SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Content file where language configuration information is maintained.
        /// </summary>
        public const string CultureFilePath = "CultureConfiguration/CultureConfiguration.xml";

        /// <summary>
        /// Attribute for keeping string set of all characters
        /// </summary>
        private StringInstanceSet allAsciiSet;

      

        /// <summary>
        /// Gets a <see cref="StringInstanceSet"/> containing all the ASCII characters (32 to 126)
        /// </summary>
        public StringInstanceSet AllAsciiCharacters
        {
            get
            {
                // Built once and cached. AddLanguageToConfiguration clears the cache, so it is
                // rebuilt with the new language list.
                if (allAsciiSet == null)
                {
                    Dictionary<string, string> charactersForTitle = new Dictionary<string, string>();
                    AddAsciiCharacters(charactersForTitle);
                    allAsciiSet = new StringInstanceSet();
                    // VerifyLanguages runs first, so every language has an instance before the
                    // values are copied in.
                    VerifyLanguages(allAsciiSet);

                    //copy in set of languages
                    foreach (KeyValuePair<string, string> strVal in charactersForTitle)
                        allAsciiSet[strVal.Key].Value = strVal.Value;
                }

                return allAsciiSet;
            }
        }

        /// <summary>
        /// Gets or sets an object for maintaining culture configuration information
        /// </summary>
        public CultureRuntimeData CultureRuntimeData
        {
            get { return GetValue<CultureRuntimeData>(CultureRuntimeDataProperty); }
            set { SetValue(CultureRuntimeDataProperty, value); }
        }

        /// <summary>
        /// Gets or sets count of languages to assist in parsing the binary string data
        /// </summary>
        public int LanguageCount
        {
            get { return GetValue<int>(LanguageCountProperty); }
            set { SetValue(LanguageCountProperty, value); }
        }

        /// <summary>
        /// Gets or sets non spacing characters
        /// </summary>
        public List<int> NonSpacingCharacters
        {
            get { return GetValue<List<int>>(NonSpacingCharactersProperty); }
            set { SetValue(NonSpacingCharactersProperty, value); }
        }

        /// <summary>
        /// Rename a language that exists in the system, updating each font and font group that is associated with that language name
        /// </summary>
        /// <param name="oldLangauge">The language to update</param>
        /// <param name="newName">The new name of the language</param>
        public void RenameLanguage(Language oldLangauge, string newName)
        {
            foreach (FontGroup fontGroup in this.FontGroups)
            {
                foreach (FontGroupFont font in fontGroup.Fonts.ToArray())
                {
                    if (font.Language == oldLangauge.Name)
                        font.Language = newName;
                }
            }

            foreach (StringInstanceSet strSet in ParentConfiguration.CultureConfiguration.GatherAllStrings())
            {
                int langStringIndex = strSet.GetIndexofLang(oldLangauge.Name);
                if (langStringIndex >= 0)
                    strSet[langStringIndex].Language = newName;
            }

            oldLangauge.Name = newName;
        }

        /// <summary>
        /// Gets or set spacing combining characters
        /// </summary>
        public List<int> SpacingCombiningCharacters
        {
            get { return GetValue<List<int>>(SpacingCombiningCharactersProperty); }
            set { SetValue(SpacingCombiningCharactersProperty, value); }
        }

        /// <summary>
        /// Gets or sets the binary images
        /// </summary>
        public List<byte[]> BinaryImages
        {
            get { return GetValue<List<byte[]>>(BinaryImagesProperty); }
            set { SetValue(BinaryImagesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the binary font groups
        /// </summary>
        public List<int> BinaryFontGroups
        {
            get { return GetValue<List<int>>(BinaryFontGroupsProperty); }
            set { SetValue(BinaryFontGroupsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the binary strings used for the configutation
        /// </summary>
        /// <example>
        /// Format for serialization is Index=Value
        ///     Value = Value
        /// </example>
        public List<string> BinaryStrings
        {
            get { return GetValue<List<string>>(BinaryStringsProperty); }
            set { SetValue(BinaryStringsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the binary packed expressions for the configutation
        /// </summary>
        /// <remarks>
        /// Note: either cluster all of these for easy parsing and packing at design time or 
        /// pack individually (lots of extra memory for structures)
        /// </remarks>
        public byte[] BinaryExpressionsPacked
        {
            get { return GetValue<byte[]>(BinaryExpressionsPackedProperty); }
            set { SetValue(BinaryExpressionsPackedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the binary packed strings used for the configutation
        /// </summary>
        /// <remarks>
        /// Note: either cluster all of these for easy parsing and packing at design time or 
        /// pack individually (lots of extra memory for structures)
        /// </remarks>
        public byte[] BinaryStringsPacked
        {
            get { return GetValue<byte[]>(BinaryStringsPackedProperty); }
            set { SetValue(BinaryStringsPackedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the encoder data for the huffman encoding
        /// </summary>
        public byte[] EncoderData
        {
            get { return GetValue<byte[]>(EncoderDataProperty); }
            set { SetValue(EncoderDataProperty, value); }
        }

        /// <summary>
        /// Gets the current language
        /// </summary>
        public static string CurrentLanguage
        {
            // Falls back to the default language when none is selected, and to an empty string
            // when there is no current configuration.
            get
            {
                if (ConfigurationService.CurrentConfiguration != null && ConfigurationService.CurrentConfiguration.CultureConfiguration != null)
                {
                    if (string.IsNullOrEmpty(ConfigurationService.CurrentConfiguration.CultureConfiguration.currentLanguage))
                        return ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultLanguage;

                    return ConfigurationService.CurrentConfiguration.CultureConfiguration.currentLanguage;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets a collection of installed Customer Extension files 
        /// </summary>
        public EntityCollection<CustomerExtension> CustomerExtensions
        {
            get { return GetValue<EntityCollection<CustomerExtension>>(CustomerExtensionsProperty); }
            set { SetValue(CustomerExtensionsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a collection of available fonts for the configuration
        /// </summary>
        public EntityCollection<ApplicationFont> Fonts
        {
            get { return GetValue<EntityCollection<ApplicationFont>>(FontsProperty); }
            set { SetValue(FontsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a collection of font groups that are associated with this gauge application
        /// </summary>
        public EntityCollection<FontGroup> FontGroups
        {
            get { return GetValue<EntityCollection<FontGroup>>(FontGroupsProperty); }
            set { SetValue(FontGroupsProperty, value); }
        }

        /// <summary>
        /// Gets the default font group (theough collection of legacy fonts)
        /// </summary>
        public FontGroup DefaultFontGroup
        {
            // Falls back to the first group when none is marked default.
            get
            {
                foreach (FontGroup group in FontGroups)
                {
                    if (group.IsDefault)
                        return group;
                }

                return FontGroups[0];
            }
        }

        /// <summary>
        /// Gets the default language object (the first in the list)
        /// </summary>
        public Language DefaultLanguageObj
        {
            get { return Languages[0]; }
        }

        /// <summary>
        /// Gets the default language (or first in the list)
        /// </summary>
        public string DefaultLanguage
        {
            get
            {
                if (DefaultLanguageObj != null)
                    return DefaultLanguageObj.Name;

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets a collection of localized Units used in the configuration
        /// </summary>
        public EntityCollection<Unit> Units
        {
            get { return GetValue<EntityCollection<Unit>>(UnitsProperty); }
            set { SetValue(UnitsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a reference to the parent configuration
        /// </summary>
        public ConfigurationRoot ParentConfiguration { get; private set; }

        /// <summary>
        /// Gets or sets a collection of available Languages
        /// </summary>
        public EntityCollection<Language> Languages
        {
            get { return GetValue<EntityCollection<Language>>(LanguagesProperty); }
            set { SetValue(LanguagesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the image cache for this <see cref="CultureConfiguration"/>
        /// </summary>
        public ImageCollection ImageCache
        {
            get { return GetValue<ImageCollection>(ImageListProperty); }
            set { SetValue(ImageListProperty, value); }
        }

        /// <summary>
        /// Gets or sets a collection of added languages for the whole application
        /// </summary>
        public EntityCollection<Language> AllLanguages
        {
            get { return GetValue<EntityCollection<Language>>(AllLanguagesProperty); }
            set { SetValue(AllLanguagesProperty, value); }
        }

        #region Member Variables
        private String currentLanguage = String.Empty;
        #endregion

        #region Constructors
        // Constructors
        public CultureConfiguration()
        {
            AllLanguages = new EntityCollection<Language>();
            Languages = new EntityCollection<Language>();
            Units = new EntityCollection<Unit>();
            Fonts = new EntityCollection<ApplicationFont>();
            FontGroups = new EntityCollection<FontGroup>();
            ImageCache = new ImageCollection();
            NonSpacingCharacters = new List<int>();
            SpacingCombiningCharacters = new List<int>();
            CustomerExtensions = new EntityCollection<CustomerExtension>();

            //Register for serialization notifications.
            EntityDataSerializer.CultureInfo = this;
        }
        #endregion

        #region Methods

        internal static CultureConfiguration CreateCultureConfiguration(ConfigurationPackage package, ValidationItemCollection upgradeReportItems)
        {
            CultureConfiguration cultureConfig = null;
            byte[] fileData = ConfigurationLoader.RetrieveFileData(CultureFilePath, package);

            if (fileData != null)
            {
                using (MemoryStream ms = new MemoryStream(fileData))
                {
                    //Deserialize the configuration from the information in the stream
                    EntityDataSerializer serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat, upgradeReportItems);
                    cultureConfig = serializer.DeserializeEntity<CultureConfiguration>(ms);
                    cultureConfig.ParentConfiguration = ConfigurationService.CurrentConfiguration;
                }
            }

            cultureConfig?.LoadFonts();

            return cultureConfig;
        }

        /// <summary>
        /// Insure default font group has all fonts for all languages
        /// </summary>
        private void LoadFonts()
        {
            // Every language must have a font in the default group. A missing one gets
            // "PrimaSansMono BT (Bold)".
            foreach (FontGroup fontGroup in FontGroups)
            {
                if (fontGroup.IsDefault)
                {
                    foreach (Language language in Languages)
                    {
                        bool foundFont = false;
                        foreach (FontGroupFont font in fontGroup.Fonts)
                        {
                            if (font.Language == language.Name)
                                foundFont = true;
                        }

                        if (!foundFont)
                        {
                            FontGroupFont newFontForLanguage = new FontGroupFont()
                            {
                                Language = language.Name,
                                Name = "PrimaSansMono BT (Bold)"
                            };

                            fontGroup.Fonts.Add(newFontForLanguage);
                        }
                    }
                }
            }

            // Load the IxtaTix default fonts
            #region Add Legacy Fonts
            try
            {
                Type DataValues = Assembly.Load("IxtaTix.Utility.FontList").GetType("IxtaTix.Utility.FontList.FontList.FontResources");
                PropertyInfo[] props = DataValues.GetProperties(BindingFlags.Static | BindingFlags.Public);
                foreach (var item in props)
                {
                    // Only static byte[] properties are used as font data, and each is mapped to a
                    // fixed display name.
                    if (!(item.GetValue(DataValues, null) is byte[] fontData))
                        continue;

                    if (item.Name == "Courier10_BT_Bold")
                        AddFont(fontData, "Courier BT(Bold)");
                    else if (item.Name == "Courier10_BT_Bold_Italic")
                        AddFont(fontData, "Courier BT (Bold, Italic)");
                    else if (item.Name == "Courier10_BT_Italic")
                        AddFont(fontData, "Courier BT(Italic)");
                    else if (item.Name == "Courier10_BT_Roman")
                        AddFont(fontData, "Courier BT_(Roman)");
                    else if(item.Name == "Dutch801_Rm_BT_Bold")
                        AddFont(fontData, "Dutch BT (Bold)");
                    else if(item.Name == "Dutch801_Rm_BT_Bold_Italic")
                        AddFont(fontData, "Dutch BT (Bold, Italic)");
                    else if(item.Name == "Dutch801_Rm_BT_Italic")
                        AddFont(fontData, "Dutch BT (Italic)");
                    else if(item.Name == "Dutch801_Rm_BT_Roman")
                        AddFont(fontData, "Dutch BT (Roman)");
                    else if(item.Name == "HonMincho_BT")
                        AddFont(fontData, "HonMincho BT");
                    else if(item.Name == "PrimaSans_BT_Bold")
                        AddFont(fontData, "PrimaSans BT (Bold)");
                    else if(item.Name == "PrimaSans_BT_Bold_Oblique")
                        AddFont(fontData, "PrimaSans BT (Bold, Oblique)");
                    else if(item.Name == "PrimaSans_BT_Oblique")
                        AddFont(fontData, "PrimaSans BT (Oblique)");
                    else if(item.Name == "PrimaSans_BT_Roman")
                        AddFont(fontData, "PrimaSans BT (Roman)");
                    else if(item.Name == "PrimaSansMono_BT_Bold")
                        AddFont(fontData, "PrimaSansMono BT (Bold)");
                    else if(item.Name == "PrimaSansMono_BT_Roman")
                        AddFont(fontData, "PrimaSansMono BT (Roman)");
                    else if(item.Name == "SquareGothicMd_BT")
                        AddFont(fontData, "SquareGothicMd BT");
                    else if(item.Name == "Swis721_BT_Bold")
                        AddFont(fontData, "Swiss BT (Bold)");
                    else if(item.Name == "Swis721_BT_Bold_Italic")
                        AddFont(fontData, "Swiss BT (Bold, Italic)");
                    else if(item.Name == "Swis721_BT_Italic")
                        AddFont(fontData, "Swiss BT (Italic)");
                    else if(item.Name == "Swis721_BT_Roman")
                        AddFont(fontData, "Swiss BT (Roman)");
                    else if(item.Name == "Symbol_Set_BT")
                        AddFont(fontData, "Symbol Set BT");
                    else if (item.Name == "fireflysung")
                        AddFont(fontData, "fireflysung");
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                //Suppress the error if the font assembly is not available.
                //Generally a customer only feature
            }
            #endregion
        }

        /// <summary>
        /// Peforms any pre-serialization preparation for this <see cref="IEntity"/>.
        /// </summary>
        /// <param name="serializer">The <see cref="EntityDataSerializer"/> object being used during the serialization process.</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            // Text serialization needs no expression pack.
            if (serializer.Format == SerializerFormats.ConfigToolFormat)
                return;

            // For the binary formats, the cached expressions are concatenated as UTF-8 with no
            // separator, in the dictionary's enumeration order.
            Dictionary<string, int> expressions = serializer.GetExpressionCache();

            List<byte> binaryCache = new List<byte>();
            foreach (KeyValuePair<string, int> kp in expressions)
            {
                binaryCache.AddRange(Encoding.UTF8.GetBytes(kp.Key));
            }

            BinaryExpressionsPacked = binaryCache.ToArray();
        }

        /// <summary>
        /// Prepares this <see cref="EntityBase"/> for serialization.
        /// </summary>
        /// <param name="entityDataSerializer">Describes the <see cref="IEntity"/> being serialized.</param>
        public override void PrepareForSerialization(EntityDataSerializer entityDataSerializer, System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            if (entityDataSerializer == null)
                return;

            // Binary preparation runs only for the binary formats. Text serialization leaves all
            // of the derived binary data untouched.
            if (entityDataSerializer.Format.HasFlag(SerializerFormats.LargeDeviceFormat) || entityDataSerializer.Format.HasFlag(SerializerFormats.SmallDeviceFormat))
            {
                base.PrepareForSerialization(entityDataSerializer, cancellationTokenSource);

                ConfigurationService.DisplayStatus(10, "Preparing To Compile");

                //Force to calculate on creation of the config
                LanguageCount = this.Languages.Count;

                // These lists are cleared here and then refilled by GetGraphemes while the font
                // glyphs are gathered. Clearing them after the font step would lose the marks that
                // step records.
                NonSpacingCharacters.Clear();
                SpacingCombiningCharacters.Clear();

                ConfigurationService.DisplayStatus(20, "Compiling Strings");

                // create font cache
                FontsList fontsList = GetFontsCache(entityDataSerializer);

                //Get the strings that are available in the configuration
                StringsList stringsList = entityDataSerializer.GetStringsCache();
                // Strings are packed before the fonts. The font step reuses the same strings cache
                // to decide which glyphs each font needs.
                PrepareBinaryStrings(stringsList, entityDataSerializer);

                ConfigurationService.DisplayStatus(30, "Compiling Font Data");

                //prepare binary fonts
                if (ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities != null)
                {
                    PrepareBinaryFonts(fontsList, stringsList, cancellationTokenSource);
                }
                else
                {
                    //This shouldn't happen, but if there are no screen capabilities necessary for configuration programming with a top level screen
                    //then there is no need for a binary font configuration.
                    BinaryFontGroups = new List<int>();
                }

                // One zeroed version slot is created per binary string, so the list length always
                // equals BinaryStrings.Count.
                CultureRuntimeData = new CultureRuntimeData()
                {
                    StringVersionData = new List<int>(new int[BinaryStrings.Count])
                };
            }
        }

        /// <summary>
        /// helper to build a consistent cache of fonts that can be cached during first serializatiaon process
        /// </summary>
        /// <param name="serializer"></param>
        /// <returns></returns>
        internal FontsList GetFontsCache(EntityDataSerializer serializer)
        {
            object cachedStrings = null;

            // The font list is stored in the serializer's SharedContext under "FontGroups", so
            // repeated calls during one serialization build it only once.
            if (!serializer.SharedContext.TryGetValue("FontGroups", out cachedStrings))
                serializer.SharedContext["FontGroups"] = cachedStrings = GatherFonts();

            return cachedStrings as FontsList;
        }

        /// <summary>
        /// Prepares the font data for binary serialization
        /// </summary>
        private void PrepareBinaryFonts(FontsList fontsList, StringsList stringsList, System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            //move it up to have the minimum number
            foreach (ApplicationFont font in fontsList.GetApplicationFonts())
            {
                Fonts.Move(Fonts, font, fontsList.GetFontID(font));
            }

            BinaryFontGroups = new List<int>();

            //Build the point table for font data
            foreach (FontGroup fontGroup in fontsList)
            {
                foreach (Language language in this.Languages)
                {
                    int fontID = fontsList.GetFontID(fontGroup.GetFontForLanguage(language.Name).AppFont);
                    BinaryFontGroups.Add(fontID);
                }
            }

            //Build a flat pack for all glyphs
            foreach (ApplicationFont appFont in this.Fonts)
            {
                appFont.IgnoreInBinaryFormats = true;
                foreach (CharacterMap characterMap in appFont.CharacterMaps)
                {
                    characterMap.IgnoreInBinaryFormats = true;
                    foreach (CharacterMapGlyph glyph in characterMap.CharacterGlyphs)
                    {
                        glyph.IgnoreInBinaryFormats = true;
                    }
                }
            }

            //Build a flat set of characters with this collection
            List<string> allCharacters = new List<string>();
            foreach (Language item in ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages)
            {
                //Add strings to the font map
                foreach (string grapheme in GetCharacters(stringsList, item.Name))
                {
                    if (!allCharacters.Contains(grapheme))
                        allCharacters.Add(grapheme);
                }

                //Associate the characters with the font group
                foreach (FontGroup grp in fontsList)
                {
                    //find fonts associad with the language
                    foreach (FontGroupFont grpfont in grp.Fonts)
                    {
                        if (grpfont.Language == item.Name)
                        {
                            grpfont.AppFont.IgnoreInBinaryFormats = false;

                            //Add characters to the glyph
                            foreach (KeyValuePair<int, FontSizeData> size in fontsList.GetFontSizes(grpfont.AppFont))
                            {
                                // Sizes that do not include all text get only the numeric
                                // characters plus the graphemes of their own language strings.
                                // Sizes that do include all text get the full gathered set.
                                if (!size.Value.IncludAllText)
                                {
                                    List<string> localizedCharacters = new List<string>();
                                    localizedCharacters.AddRange(NumericCharacters);

                                    foreach (KeyValuePair<string, string> lang in size.Value.LanguageStrings)
                                    {
                                        if (lang.Key == item.Name)
                                        {
                                            foreach (string grapheme in GetGraphemes(lang.Value))
                                            {
                                                if (!localizedCharacters.Contains(grapheme))
                                                    localizedCharacters.Add(grapheme);
                                            }
                                        }
                                    }

                                    CharacterMapRenderTransform cmap = grpfont.AppFont.GetCharacterMap(size.Key);
                                    cmap.IgnoreInBinaryFormats = false;
                                    cmap.AddGraphemes(localizedCharacters, cancellationTokenSource);
                                }
                                else
                                {
                                    CharacterMapRenderTransform cmap = grpfont.AppFont.GetCharacterMap(size.Key);
                                    cmap.IgnoreInBinaryFormats = false;
                                    cmap.AddGraphemes(allCharacters, cancellationTokenSource);
                                }
                            }
                        }
                    }
                }
            }

            // Glyphs in every used character map are sorted with the CharacterMapGlyph comparer
            // before they are written out.
            int totalGlyphs = 0;
            foreach (ApplicationFont appFont in this.Fonts)
            {
                foreach (CharacterMap characterMap in appFont.CharacterMaps)
                {
                    if (!characterMap.IgnoreInBinaryFormats)
                    {
                        totalGlyphs += characterMap.CharacterGlyphs.Count;
                        using (CharacterMapGlyph comparer = new CharacterMapGlyph())
                            characterMap.CharacterGlyphs.Sort(comparer);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the distinct graphemes of every string in the given language. The numeric
        /// characters and U+FE0F are always included, in first-seen order, with no duplicates.
        /// </summary>
        internal List<string> GetCharacters(StringsList stringsList, string lang)
        {
            List<string> localizedCharacters = new List<string>();
            localizedCharacters.AddRange(NumericCharacters);
            localizedCharacters.Add(Convert.ToChar(0xFE0F).ToString()); //hack to fix the device ID issue of the variation selection character

            foreach (StringInstanceSet str in stringsList)
            {
                string value = str.GetDisplayValue(lang);
                // U+FE0F is stripped from the values before they are split into graphemes. The
                // only place it enters the result is the single entry added above.
                value = Regex.Replace(value, Convert.ToChar(0xFE0F).ToString(), string.Empty);

                foreach (string grapheme in ConfigurationService.CurrentConfiguration.CultureConfiguration.GetGraphemes(value))
                {
                    if (!localizedCharacters.Contains(grapheme))
                        localizedCharacters.Add(grapheme);
                }
            }

            return localizedCharacters;
        }

        private void PrepareBinaryStrings(StringsList stringsList, EntityDataSerializer serializer)
        {
            BinaryStrings = new List<string>();

            var strings = new StringBuilder();

            foreach (StringInstanceSet str in stringsList)
            {
                // Strings are laid out string-major and language-minor. The entry for string s in
                // language l sits at index s * LanguageCount + l, which is why LanguageCount is
                // set before this runs.
                foreach (Language lang in this.Languages)
                {
                    // Every value gets a '\0' terminator before it is counted, hashed and encoded.
                    // An empty translation therefore still takes one entry and one encoded
                    // terminator.
                    var val = str.GetDisplayValue(lang.Name) + '\0';
                    BinaryStrings.Add(val);
                    strings.Append(val);
                }
            }

            // prepare huffman encoding data
            var encoder = HuffmanEncoder.CreateFromSourceData(Encoding.UTF8.GetBytes(strings.ToString()));

            encoder.GetEncoderData();

            // every string is 3 bytes
            int encStrOffset = BinaryStrings.Count * 3;
            List<byte> bytes = new List<byte>();

            if (serializer.Format.HasFlag(SerializerFormats.SmallDeviceFormat))
            {
                Dictionary<string, KeyValuePair<int, byte[]>> encodedLookup = new Dictionary<string, KeyValuePair<int, byte[]>>();

                // Identical strings, including their trailing terminator, are encoded once; every
                // later duplicate reuses the offset of the first one. The table keeps one entry
                // per string per language, so its length always equals BinaryStrings.Count times
                // 3.
                foreach (string str in BinaryStrings)
                {
                    KeyValuePair<int, byte[]> bytesEntry;

                    if (!encodedLookup.TryGetValue(str, out bytesEntry))
                    {
                        var bts = Encoding.UTF8.GetBytes(str);
                        bytesEntry = new KeyValuePair<int, byte[]>(encStrOffset, encoder.Encode(bts));
                        encodedLookup.Add(str, bytesEntry);
                        encStrOffset += bytesEntry.Value.Length;
                    }

                    var offsetBytes = BitConverter.GetBytes(bytesEntry.Key);

                    // Only the low three bytes of the offset are stored, so offsets must stay
                    // below 16,777,216. BitConverter returns bytes in machine order, so on a
                    // little-endian host these are the least significant bytes first.
                    bytes.AddRange(new byte[] { offsetBytes[0], offsetBytes[1], offsetBytes[2] });
                }

                // combine encoded strings into one
                foreach (var kvp in encodedLookup)
                {
                    bytes.AddRange(kvp.Value.Value);
                }

                BinaryStringsPacked = bytes.ToArray();

                EncoderData = encoder.GetEncoderData();
            }

        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            Arg.ValidateNotNull(nameof(entityDataSerializer), entityDataSerializer);

            if (entityDataSerializer.Format == SerializerFormats.ConfigToolFormat)
                return;

            // After binary output, the derived data is dropped to free memory. It is rebuilt on
            // the next preparation.
            base.SerializationCompleted(entityDataSerializer);

            BinaryImages = null;
            BinaryStrings = null;
            BinaryFontGroups = null;
            CultureRuntimeData = null;
        }

        /// <summary>
        /// Change the current language to this language in the shown devie
        /// </summary>
        /// <param name="langName">Name of Language</param>
        public void ChangeLanguage(string langName)
        {
            // A name that is not among Languages makes GetLanguage return null. Each string owner
            // is notified so that it redraws in the new language.
            currentLanguage = GetLanguage(langName).Name;

            foreach (StringInstanceSet set in this.ParentConfiguration.CultureConfiguration.GatherAllStrings())
            {
                if (set.Owner != null && set.OwnerEntityProperty != null)
                {
                    //Apply a translation to the object
                    set.Owner.NotifyPropertyChanged(set.OwnerEntityProperty, null, null, null);
                }
            }
        }

        /// <summary>
        /// Add an existing language from to this configuration
        /// </summary>
        /// <param name="newLanguage">Name of Language</param>
        public void AddLanguageToConfiguration(Language newLanguage)
        {
            // A language whose name is already present is not added again. Every string set and
            // font group gets an entry for the new language. New fonts copy the first font name of
            // the default font group.
            if (null != newLanguage && Languages.All(x => x.Name != newLanguage.Name))
            {
                AllLanguages.Remove(newLanguage);
                Languages.Add(newLanguage);

                foreach (StringInstanceSet set in GatherAllStrings())
                {
                    if (set.GetIndexofLang(newLanguage.Name) < 0)
                        set.AddEmptyInstance(newLanguage.Name);
                }

                //add fonts
                foreach (FontGroup fontGroup in this.FontGroups)
                {
                    if (fontGroup.Fonts.All(x => x.Language != newLanguage.Name))
                    {
                        FontGroupFont newFontForLanguage = new FontGroupFont()
                        {
                            Language = newLanguage.Name
                        };

                        if (DefaultFontGroup.Fonts != null)
                            newFontForLanguage.Name = DefaultFontGroup.Fonts[0].Name;

                        fontGroup.Fonts.Add(newFontForLanguage);
                    }
                }
            }

            // The ASCII cache is reset even when nothing was added.
            allAsciiSet = null;
            HasChanged = true;
        }

        /// <summary>
        /// Remove a language from this configuration
        /// </summary>
        /// <param name="removeLanguage">Name of Language</param>
        public void RemoveLangauge(Language removeLanguage)
        {
            // Only languages present in AllLanguages are removed. Their fonts and string instances
            // are dropped by name.
            if (null != removeLanguage && AllLanguages.Contains(removeLanguage))
            {
                AllLanguages.Remove(removeLanguage);

                //remove fonts
                foreach (FontGroup fontGroup in this.FontGroups)
                {
                    foreach (FontGroupFont font in fontGroup.Fonts.ToArray())
                    {
                        if (font.Language == removeLanguage.Name)
                            fontGroup.Fonts.Remove(font);
                    }
                }


                //Remove language from the string sets
                foreach (StringInstanceSet set in ParentConfiguration.CultureConfiguration.GatherAllStrings())
                {
                    int instanceIndex = set.GetIndexofLang(removeLanguage.Name);
                    if (instanceIndex >= 0)
                        set.RemoveInstance(set[instanceIndex]);
                }

                HasChanged = true;
            }
        }

        /// <summary>
        /// Remove Configuration specific Language from this configuration
        /// </summary>
        /// <param name="language">Name of Language</param>
        public void RemoveConfigurationLangauge(Language language)
        {
            Languages.Remove(language);
            AllLanguages.Add(language);
            
            HasChanged = true;
        }

        /// <summary>
        /// Find a local language 
        /// </summary>
        /// <param name="langName">Name of Language</param>
        /// <returns>a language</returns>
        public Language GetLanguage(string langName)
        {
            return Languages.Where(lan => lan.Name == langName).FirstOrDefault();
        }

        /// <summary>
        /// Returns how many fixes were made to the set. Every current language must appear in it,
        /// and the default language must sit at index 0. Missing languages are added as empty
        /// instances.
        /// </summary>
        public int VerifyLanguages(StringInstanceSet set)
        {
            int errors = 0;

            // verfiy that we have the proper number of languages
            foreach (Language language in ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages)
            {
                bool foundLang = false;
                foreach (StringInstance strEntry in set.StringInstances)
                {
                    if (strEntry.Language == language.Name)
                        foundLang = true;
                }

                if (!foundLang)
                {
                    errors++;
                    set.AddEmptyInstance(language.Name);
                }

                // verify that the default language is at index 0
                if(set[0].Language != null && set[0].Language != ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultLanguage)
                {
                    int defaultLanguageIndex = 0;
                    while(defaultLanguageIndex < set.StringInstances.Count && set[defaultLanguageIndex].Language != null && set[defaultLanguageIndex].Language != ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultLanguage)
                    {
                        defaultLanguageIndex++;
                    }

                    if(defaultLanguageIndex < set.StringInstances.Count)
                    {                        
                        errors++;
                        set.SwitchFields(0, defaultLanguageIndex);                                                
                    }
                }
            }

            return errors;
        }

        /// <summary>
        /// Get Unit reference by Name.
        /// </summary>
        /// <param name="name">Name of Unit</param>
        /// <returns>Unit Reference</returns>
        public Unit GetUnitByName(string name)
        {
            return Units.Where(item => item.UnitAbbr == name).FirstOrDefault();
        }

        /// <summary>
        /// Get Unit Conversion by Name.
        /// </summary>
        /// <param name="fromUnitName">From Unit Name</param>
        /// <param name="toUnitName">To Unit Name</param>
        /// <returns>Unit Conversion Reference</returns>
        public UnitConversion GetUnitConversion(string fromUnitName, string toUnitName)
        {
            Unit fromUnit = GetUnitByName(fromUnitName);
            if (null != fromUnit)
            {
                foreach (UnitConversion unit in fromUnit.Conversions)
                {
                    if (null != unit.ToUnit && unit.ToUnit.UnitAbbr == toUnitName)
                        return unit;
                }
            }

            return null;
        }

        /// <summary>
        /// Dispose of configuration specific fonts
        /// </summary>
        public void Dispose()
        {
            if (null != Fonts)
            {
                foreach (ApplicationFont item in Fonts)
                {
                    item.Dispose();
                }
            }

            // Dispose disposes only the fonts. The other collections are left to the garbage
            // collector.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Adds the expressions from the configuration job to the list of strings that need to be localized.
        /// </summary>
        public Dictionary<string, int> GatherExpressions()
        {
            Dictionary<string, int> expressions = new Dictionary<string, int>();

            int offset = 0;

            //Gather RPN expressions for all RPN objects in the configuration
            foreach (ApplicationInformation app in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications)
            {
                foreach (IExpression exp in app.GatherEntities(typeof(IExpression), false))
                {
                    AddExpression(expressions, ref offset, exp);
                }
            }

            foreach (SequentialActivity activity in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Activities)
            {
                if (activity.ActivityType == ActivityType.EmbeddedProgrammingActivity)
                {
                    foreach (IExpression exp in activity.GatherEntities(typeof(IExpression), false))
                    {
                        AddExpression(expressions, ref offset, exp);
                    }
                }
            }


            foreach (ApplicationDataBase appData in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ActionData)
            {
                foreach (IExpression exp in appData.GatherEntities(typeof(IExpression), false))
                {
                    AddExpression(expressions, ref offset, exp);
                }
            }


            //Gather RPN expressions for events
            foreach (ConfigurationEventBase item in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
            {
                if (item is ConfigurationEventPLU) //Check for data bound events
                    AddExpression(expressions, ref offset, item as ConfigurationEventPLU);
            }

            ////Gather RPN expressions for the device configuration
            foreach (IExpression exp in ConfigurationService.CurrentConfiguration.DeviceConfiguration.GatherEntities(typeof(IExpression), false))
            {
                AddExpression(expressions, ref offset, exp);
            }

            return expressions;
        }

        /// <summary>
        /// Adds an expression to the list of available expressions
        /// </summary>
        /// <param name="strings"></param>
        /// <param name="expression"></param>
        private static void AddExpression(Dictionary<string, int> strings, ref int offset, IExpression expression)
        {
            // The RPN string of "\0" is treated as having no expression. Duplicate RPN strings
            // keep their first offset.
            string value = Framework.ExpressionEngine.ExpressionManagement.GetRPNString(expression);
            if (value != "\0" && !strings.ContainsKey(value))
            {
                strings[value] = offset;

                // Offsets are running sums of string lengths in chars. For example, "ab" gets
                // offset 0, the next new string gets offset 2, and a string "xyz" after that gets
                // offset 5.
                offset += value.Length;
            }
        }

        /// <summary>
        /// Returns all strings in the configuration, including all languages.
        /// </summary>
        public StringsList GatherAllStrings()
        {
            // With ElimateDuplicates off, every StringInstanceSet is kept, including repeats. This
            // is what the language rename and removal code relies on to reach every owner.
            StringsList strings = new StringsList() { ElimateDuplicates = false };
            return GatherStringsInternal(strings);
        }

        /// <summary>
        /// Returns all of the strings for the configuration.
        /// </summary>
        public StringsList GatherStrings()
        {
            StringsList strings = new StringsList();
            return GatherStringsInternal(strings);
        }

        private StringsList GatherStringsInternal(StringsList strings)
        {
            int errors = 0;

            // When duplicates are removed, an empty string set is always added first, so it takes
            // the first position in the list.
            if (strings.ElimateDuplicates)
            {
                StringInstanceSet emptyStr = new StringInstanceSet();
                VerifyLanguages(emptyStr);
                strings.Add(emptyStr);
            }

            //Add all text for the ASCII strings.
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
                strings.Add(this.AllAsciiCharacters);

            //Add ScreenApplication strings
            strings.Add(this.ParentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.TimeAMString);
            strings.Add(this.ParentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.TimePMString);
            strings.Add(this.ParentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.TimeSeparatorString);
            strings.Add(this.ParentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.ReservedGlyphsString);

            //Add DeviceConfiguration strings
            foreach (CANPort port in this.ParentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts)
            {
                strings.Add(port.PlugName);

                foreach (DeviceInstance device in port.DeviceInstances)
                {
                    strings.Add(device.DeviceName);
                }
            }

            foreach (DTC dtc in this.ParentConfiguration.DeviceConfiguration.DTCInformation)
            {
                strings.Add(dtc.DTCStringMulti);
                strings.Add(dtc.DTCActionMulti);
            }

            foreach (DiagnosticSPN spn in this.ParentConfiguration.DeviceConfiguration.DiagnosticSPNDescriptions)
                strings.Add(spn.Description);

            foreach (DiagnosticFMI fmi in this.ParentConfiguration.DeviceConfiguration.DiagnosticFMIDescriptions)
                strings.Add(fmi.Description);

            //Add ProgrammingConfiguration strings
            foreach (Variable variable in this.ParentConfiguration.ProgrammingConfiguration.Variables)
            {
                foreach (VariableEnumeration enumeration in variable.Enumerations)
                {
                    strings.Add(enumeration.DisplayValue);
                }
            }

            ////Add screen element strings
            foreach (Layer layer in this.ParentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                if (!layer.IgnoreInBinaryFormats)
                {
                    foreach (Page page in layer.Pages)
                    {
                        GetGaugeStrings(strings, page);
                    }
                }
            }

            //Get application strings
            this.ParentConfiguration.HardwareDefinition.Applications.ForEach(
                        delegate (HardwareApplication application)
                        {
                            //Gather up strings from all applications (except the Menu application if gathering all strings)
                            if (!strings.ElimateDuplicates && application.ApplicationName == ApplicationTypes.Menu.ToString())
                                return;

                            application.GatherStrings(this.ParentConfiguration, strings);
                        });

            //Gather any strings from the Reserved Strings from the configuration
            foreach (ReservedString tempString in this.ParentConfiguration.ProgrammingConfiguration.ReservedStrings)
            {
                strings.Add(tempString.StringInstance);
            }

            errors = 0;

            // VerifyLanguages adds any missing language instances and moves the default language
            // to index 0. Each fix counts as an error.
            foreach (StringInstanceSet set in strings)
            {
                errors += VerifyLanguages(set);
            }

            // If any set needed fixing, the whole list is rebuilt. The second pass finds the sets
            // already repaired, so the recursion ends after one extra pass unless new sets keep
            // appearing.
            if (errors > 0)
            {
                strings.Clear();
                return GatherStringsInternal(strings);
            }

            return strings;
        }

        /// <summary>
        /// Adds strings for the gauge object into the provided StringsList
        /// </summary>
        /// <param name="strings">string list to work with</param>
        /// <param name="gaugeObject">gauge object to get strings for</param>
        public static void GetGaugeStrings(StringsList strings, ScreenObject gaugeObject)
        {
            if (strings == null)
                return;

            if (gaugeObject == null)
                return;

            // When duplicates are removed, all of the gauge's strings are taken. Otherwise text
            // values owned by TextPrimitive are skipped for smart text and rotary gauges, because
            // the primitive pass below adds them.
            if (strings.ElimateDuplicates)
            {
                foreach (StringInstanceSet set in gaugeObject.Strings)
                {
                    strings.Add(set);
                }
            }
            else
            {
                if (gaugeObject is SmartTextGauge)
                {
                    foreach (StringInstanceSet set in gaugeObject.Strings)
                    {   // only need to get the format string here for the smart text gauge because the text value will be handled later
                        if (set.Owner is TextPrimitive)
                        {
                            continue;
                        }
                        strings.Add(set);
                    }
                }
                if (gaugeObject is SmartRotaryGauge)
                {
                    foreach (StringInstanceSet set in gaugeObject.Strings)
                    {   // only need to get the format string here for the smart rotary gauge because the text value will be handled later
                        if (set.Owner is TextPrimitive)
                        {
                            continue;
                        }
                        strings.Add(set);
                    }
                }
                if (gaugeObject is PositionedObject)
                {
                    foreach (ScreenPrimitive prim in ((PositionedObject)gaugeObject).StaticBackgroundPrimitives)
                    {
                        if (prim is TextPrimitive)
                        {
                            strings.Add(((TextPrimitive)prim).TextValue);
                        }
                    }

                    foreach (ScreenPrimitive prim in ((PositionedObject)gaugeObject).StaticForegroundPrimitives)
                    {
                        if (prim is TextPrimitive)
                        {
                            strings.Add(((TextPrimitive)prim).TextValue);
                        }
                    }
                }
                // Every property of type StringInstanceSet that is registered for the
                // ConfigToolFormat is added through reflection, so a new localized property is
                // picked up without a code change. A property holding null adds null.
                IEntity e = gaugeObject;
                {
                    var entityClass = EntityClass.GetEntityClass(gaugeObject.GetType());
                    if (entityClass != null)
                    {
                        foreach (var entityProperty in entityClass.GetEntityProperties(SerializerFormats.ConfigToolFormat).Where(x => x.Value.PropertyType == typeof(StringInstanceSet)))
                        {
                            strings.Add(e.GetValue(entityProperty.Value) as StringInstanceSet);
                        }
                    }
                }
            }

            // List widgets are walked through both their selected and not-selected containers.
            // Other containers are walked through Children.
            if (gaugeObject is ListWidget)
            {
                foreach (ScreenObject obj in ((ListWidget)gaugeObject).SelectedContainerWidget.Children)
                {
                    GetGaugeStrings(strings, obj);
                }
                foreach (ScreenObject obj in ((ListWidget)gaugeObject).NotSelectedContainerWidget.Children)
                {
                    GetGaugeStrings(strings, obj);
                }
            }
            else if (gaugeObject is IScreenObjectContainer)
            {
                foreach (ScreenObject obj in ((IScreenObjectContainer)gaugeObject).Children)
                {
                    GetGaugeStrings(strings, obj);
                }
            }
        }

        /// <summary>
        /// Gathers a collection of all the images associated with the configuration.
        /// </summary>
        /// <returns>List of images.</returns>
        public ImagesList GatherImages()
        {
            ImagesList images = new ImagesList();

            foreach (Layer layer in this.ParentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                if (!layer.IgnoreInBinaryFormats)
                {
                    foreach (Page page in layer.Pages)
                    {
                        // Both the day and the night image of a page are gathered, even when they
                        // point to the same image.
                        images.Add(page.DayImageInstance);
                        images.Add(page.NightImageInstance);

                        GetGaugeImages(images, page);
                    }
                }
            }

            foreach (HardwareApplication app in this.ParentConfiguration.HardwareDefinition.Applications)
            {
                app.GatherImages(this.ParentConfiguration, images);
            }

            return images;
        }

        /// <summary>
        /// internal helper function for collect images from screen object
        /// </summary>
        /// <param name="images"></param>
        /// <param name="gaugeObject"></param>
        private static void GetGaugeImages(ImagesList images, ScreenObject gaugeObject)
        {
            foreach (ImageInstance ii in gaugeObject.Images)
            {
                images.Add(ii);
            }

            if (gaugeObject is IScreenObjectContainer)
            {
                foreach (ScreenObject obj in ((IScreenObjectContainer)gaugeObject).Children)
                {
                    GetGaugeImages(images, obj);
                }
            }

            // This helps us handle the case where a screen object contains a child list object that contains its own children
            PropertyInfo[] properties = gaugeObject.GetType().GetProperties();
            foreach (var prop in properties)
            {
                if (prop.PropertyType == typeof(ContainerWidget))
                {
                    if (prop.GetValue(gaugeObject) is IScreenObjectContainer obj)
                    {
                        foreach (ScreenObject child in obj.Children)
                        {
                            GetGaugeImages(images, child);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers a collection of unique fonts used in the configuration.
        /// </summary>
        /// <returns></returns>
        public FontsList GatherFonts()
        {
            FontsList fonts = new FontsList();

            this.ParentConfiguration.HardwareDefinition.Applications.ForEach(
                        delegate (HardwareApplication application)
                        {
                            application.GatherFonts(this.ParentConfiguration, fonts);
                        });

            //Add fonts for the pages in this class
            foreach (Layer layer in this.ParentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                if (!layer.IgnoreInBinaryFormats)
                {
                    foreach (Page page in layer.Pages)
                    {
                        GetGaugeFonts(fonts, page);
                    }
                }
            }

            return fonts;
        }

        /// <summary>
        /// Helper function for collecting fonts from gauge screen objects
        /// </summary>
        /// <param name="fonts"></param>
        /// <param name="gaugeObject"></param>
        public static void GetGaugeFonts(FontsList fonts, ScreenObject gaugeObject)
        {
            if (gaugeObject == null)
                return;

            if (fonts == null)
                return;

            gaugeObject.AddFonts(fonts);

            if (gaugeObject is IScreenObjectContainer)
            {
                foreach (ScreenObject obj in ((IScreenObjectContainer)gaugeObject).Children)
                {
                    GetGaugeFonts(fonts, obj);
                }
            }
        }

        /// <summary>
        /// Builds a dictionary of the strings that need to be translated 
        /// </summary>
        /// <param name="stringValue">string to break down</param>
        /// <param name="languageStrings">dictionary of collected strings</param>
        public static void GetStrings(StringInstanceSet stringValue, Dictionary<string, string> languageStrings)
        {
            if (stringValue == null)
                return;

            // Text is concatenated per language onto whatever the dictionary already holds. A
            // language whose combined value is only whitespace gets no entry.
            if (languageStrings == null)
                return;

            foreach (Language lang in ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages)
            {
                string value = string.Empty;
                languageStrings.TryGetValue(lang.Name, out value);

                value += stringValue.GetDisplayValue(lang.Name);
                if (!string.IsNullOrEmpty(value.Trim()))
                {
                    languageStrings[lang.Name] = value;
                }
            }
        }

        /// <summary>
        /// Returns one row per set, with exactly one value per language in Languages order. A
        /// language missing from a set, or a null set, gives an empty string.
        /// </summary>
        public LanguageStringCollection GetStringsList(StringsList strings)
        {
            if (strings == null)
                return null;

            LanguageStringCollection returnValue = new LanguageStringCollection();

            foreach (StringInstanceSet set in strings)
            {
                bool result = false;
                List<string> stringList = new List<string>();

                // first case, we have a valid string that is defined within the gauge
                if (set != null)
                {
                    result = true;
                    foreach (Language lang in Languages)
                    {
                        bool resultIn = false;
                        foreach (StringInstance entry in set.StringInstances)
                        {
                            if (lang.Name == entry.Language)
                            {
                                stringList.Add(entry.Value);
                                resultIn = true;
                                break;
                            }
                        }

                        // otherwise we have a string that is invalid

                        if (!resultIn)
                        {
                            string value = string.Empty;
                            stringList.Add(value);
                        }
                    }
                }

                // if we are marking as invalid
                if (!result)
                {
                    foreach (Language lang in Languages)
                    {
                        stringList.Add(string.Empty);
                    }
                }

                returnValue.Add(stringList);
            }

            return returnValue;
        }

        /// <summary>
        /// Return the string lines for a given string based on maximum line width, also provide optional clipping
        /// </summary>
        /// <param name="characterMap">Character map used for measurements</param>
        /// <param name="original">Original string</param>
        /// <param name="rect">Maximum drawing rectangle</param>
        /// <returns>Returns a list of strings, represents each line for a given string</returns>
        public List<GraphemeLine> GetWordWrapped(CharacterMapRenderTransform characterMap, string original, DrawingRect rect, bool wrapText, bool clipText)
        {
            List<GraphemeLine> returnStrings = new List<GraphemeLine>();

            if (original == null || characterMap == null)
                return returnStrings;

            // levels receives one direction level per char from GetGraphemes. Zero means
            // left-to-right. It is indexed in step with the grapheme list, which is why
            // GetGraphemes pads with empty entries.
            byte[] levels = new byte[original.Length];
            List<string> graphemes = GetGraphemes(original, levels);

            List<KeyValuePair<string, bool>> graphemeData = new List<KeyValuePair<string, bool>>();

            // Direction-aware ordering is used only when wrapping or clipping, and never on
            // platforms whose serializer format is the small device format. Otherwise every
            // grapheme is treated as left-to-right in its given order.
            if ((wrapText || clipText) && ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat != SerializerFormats.SmallDeviceFormat)
            {
                int index = 0;

                int insertionPosition = 0;
                foreach (string graphemeCharacters in graphemes)
                {
                    // The empty padding entries from GetGraphemes are dropped here, but index
                    // still advances so that levels stays aligned.
                    if (graphemeCharacters != string.Empty)
                    {
                        if (levels[index] == 0)
                        {
                            graphemeData.Add(new KeyValuePair<string, bool>(graphemeCharacters, levels[index] != 0)); //Add at the end of the list
                            insertionPosition++;
                        }
                        else //(rtl string)
                        {
                            graphemeData.Insert(insertionPosition, new KeyValuePair<string, bool>(graphemeCharacters, levels[index] != 0));
                        }
                    }

                    index++;
                }
            }
            else
            {
                foreach (string graphemeCharacters in graphemes)
                {
                    graphemeData.Add(new KeyValuePair<string, bool>(graphemeCharacters, false)); 
                }
            }

            GraphemeLine returnString = new GraphemeLine();
            int logicalIndex = 0;

            for (int i = 0; i < graphemeData.Count; ++i)
            {
                KeyValuePair<string, bool> graphemePair = graphemeData[i];

                if (wrapText) //Wrap the string (clipping will be done later)
                {
                    // A line breaks when adding the next grapheme would exceed the rectangle
                    // width. A single grapheme wider than the rectangle still ends up alone on a
                    // line.
                    if (characterMap.MeasureString(returnString).Width + characterMap.MeasureString(graphemePair.Key).Width > rect.Width)
                    {
                        // If the line holds a space, the graphemes after the last space are taken
                        // back off the line and i steps back, so they are reprocessed as the start
                        // of the next line.
                        if (returnString.Contains(" ")) //Look for space to wrap at before clipping
                        {
                            if (graphemePair.Value)
                            {
                                while (graphemeData[i].Value && graphemeData[i].Key != " " && returnString.Count > logicalIndex)
                                {
                                    returnString.RemoveAt(logicalIndex);
                                    --i;
                                }
                            }
                            else
                            {
                                while (!graphemeData[i].Value && graphemeData[i].Key != " ")
                                {
                                    returnString.RemoveAt(returnString.Count - 1);
                                    --i;
                                }
                            }
                        }

                        // always trim end of the returnstring before adding
                        returnString.TrimRight();
                        returnStrings.Add(returnString);

                        // process our own spaces - we don't render at the start of a line
                        returnString = new GraphemeLine();
                        logicalIndex = 0;

                        // Leading spaces are skipped on a new line, so no line starts with a
                        // space.
                        do
                        {
                            graphemePair = graphemeData[i];

                            if (graphemePair.Key != " ")
                                break;

                            ++i;

                        } while (i < graphemeData.Count);
                    }

                }

                // i can reach the end after leading spaces have been skipped. In that case nothing
                // is added.
                if (i < graphemeData.Count)
                {
                    // Right-to-left graphemes are inserted at logicalIndex, which stays at the end
                    // of the last left-to-right run. Right-to-left text therefore builds leftward
                    // from that point.
                    if (graphemePair.Value)
                    {
                        returnString.IsRightToLeft = true;
                        returnString.Insert(logicalIndex, graphemePair.Key);
                    }
                    else
                    {
                        returnString.IsRightToLeft = false;
                        returnString.Add(graphemePair.Key);
                        logicalIndex = returnString.Count;
                    }
                }
            }

            // always trim end of the returnstring before adding
            returnString.TrimRight();
            returnStrings.Add(returnString);

            if (clipText)
            {
                ClipLines(characterMap, rect, returnStrings, wrapText);
            }

            return returnStrings;
        }

        /// <summary>
        /// Keeps only the lines that fit in the rectangle and marks truncation with "..." on the
        /// last kept line.
        /// </summary>
        private static void ClipLines(CharacterMapRenderTransform characterMap, DrawingRect rect, List<GraphemeLine> returnStrings, bool wrapText)
        {
            //Clip to the available lines
            int availableLines = (int)Math.Floor(rect.Height / characterMap.LineHeight);

            // Without wrapping, at most one line is kept, whatever the height.
            if (!wrapText)
                availableLines = 1;

            bool truncate = returnStrings.Count > availableLines;

            //Remove extraneous lines
            if (truncate)
                returnStrings.RemoveRange(availableLines, returnStrings.Count - availableLines);

            // With no room for any line, the list is left empty and no ellipsis is added.
            if (availableLines == 0)
                return;

            //Calculate if we need to apply an ellipse and clip any strings
            GraphemeLine lastString = returnStrings.Last();
            float ellipseWidth = characterMap.MeasureString("...").Width;
            // The ellipsis is added only when the last line has more than 3 graphemes and either
            // lines were dropped or the line fills the width.
            if (lastString.Count > 3 && (truncate || characterMap.MeasureString(lastString).Width >= rect.Width))
            {
                lastString.TrimRight();

                //If the ellipse takes up space trucate to make room
                if (characterMap.MeasureString(lastString).Width + ellipseWidth >= rect.Width)
                {
                    while (characterMap.MeasureString(lastString).Width >= rect.Width) // trim to available width
                    {
                        lastString.RemoveAt(lastString.IsRightToLeft ? 0 : lastString.Count - 1);
                    }

                    int removeCount = Math.Min(3, lastString.Count); // trim 3 more for the ellipse
                    lastString.RemoveRange(lastString.IsRightToLeft ? 0 : lastString.Count - removeCount, removeCount);

                    lastString.TrimRight();
                }

                if (lastString.IsRightToLeft)
                    lastString.Insert(0, "...");
                else
                    lastString.Add("...");
            }
        }

        /// <summary>
        /// break strings down into graphemes
        /// </summary>
        /// <param name="logicalOrder"></param>
        /// <param name="levels">encoding direction for use in word wrap</param>
        /// <returns></returns>
        public List<string> GetGraphemes(string logicalOrder, byte[] levels = null)
        {
            // A null string yields an empty list. Otherwise the list has one entry per char: a
            // multi-char grapheme is followed by empty strings, so index positions match the
            // source.
            if (logicalOrder == null)
            {
                return new List<string>();
            }

            if (levels == null)
                levels = new byte[logicalOrder.Length];

            // Strings containing U+200F or Arabic or Hebrew block characters are converted to
            // visual order, and levels is filled in. Other strings keep their order with all
            // levels at zero.
            if (Regex.IsMatch(logicalOrder, @"\u200f|\p{IsArabic}|\p{IsHebrew}"))
            {
                logicalOrder = IxtaTix.ObjectModel.DrawingEngine.DrawingServices.Builders.ConvertLogicalToVisual(logicalOrder, levels);
            }

            List<string> graphemeCharacters;

            // work this over to show non-spacing characters
            for (int i = 0; i < logicalOrder.Length; i++)
            {
                int charUtf32 = Char.ConvertToUtf32(logicalOrder, i);
                if (Char.GetUnicodeCategory(logicalOrder, i) == System.Globalization.UnicodeCategory.NonSpacingMark)
                    if (!NonSpacingCharacters.Contains(charUtf32))
                        NonSpacingCharacters.Add(charUtf32);
                if (Char.GetUnicodeCategory(logicalOrder, i) == System.Globalization.UnicodeCategory.SpacingCombiningMark)
                    if (!SpacingCombiningCharacters.Contains(charUtf32))
                        SpacingCombiningCharacters.Add(charUtf32);

                // Code points above 0xFFFF take two chars, so the low surrogate is skipped.
                if (charUtf32 > 0xffff)
                {
                    //High surrogate
                    i += 1;
                }
            }

            //Get the graphemes for this character
            graphemeCharacters = new List<string>();




            int index = 0; //Index in the logicalOrder string
            int graphemeBreakIndex = 0;

            StringBuilder graphemeString = new StringBuilder();
            while (index < logicalOrder.Length)
            {
                // The direction is read before index advances, so it belongs to the previous
                // position.
                bool isLtr = levels[index] == 0;

                //Get the next grapheme
                index += graphemeBreakIndex;
                graphemeBreakIndex = GetNextGraphemeBreak(logicalOrder, index);

                string grapheme = logicalOrder.Substring(index, graphemeBreakIndex);
                // Graphemes whose first char falls inside the range tested by
                // IsLeftToRightCharacter are reversed char by char.
                if (IsLeftToRightCharacter(grapheme, 0))
                {
                    char[] charArray = grapheme.ToCharArray();
                    Array.Reverse(charArray);
                    grapheme = new string(charArray);
                }

                // A space or an empty piece flushes any pending multi-char cluster first, so marks
                // are never carried across a space.
                if (grapheme == " " || string.IsNullOrEmpty(grapheme))
                {
                    if (graphemeString.Length > 1)
                    {
                        graphemeCharacters.Add(graphemeString.ToString());
                        for (int graphemeIndex = 1; graphemeIndex < graphemeString.Length; ++graphemeIndex)
                            graphemeCharacters.Add(string.Empty);
                        graphemeString = new StringBuilder();
                    }
                }

                if (isLtr)
                    graphemeString.Append(grapheme);
                else
                    graphemeString.Insert(0, grapheme);

                // A single char is emitted at once. A longer cluster is emitted unless it ends in
                // a non-spacing mark, in which case it waits for more characters.
                if (graphemeString.Length == 1)
                {
                    graphemeCharacters.Add(graphemeString.ToString());
                    graphemeString = new StringBuilder();
                }
                else if (graphemeString.Length > 1 && !IsNonSpaceMark(graphemeString[graphemeString.Length - 1]))
                {
                    graphemeCharacters.Add(graphemeString.ToString());
                    for (int graphemeIndex = 1; graphemeIndex < graphemeString.Length; ++graphemeIndex)
                        graphemeCharacters.Add(string.Empty);
                    graphemeString = new StringBuilder();
                }
            }


            return graphemeCharacters;
        }

        /// <summary>
        /// Get next character in string as a logical character set
        /// </summary>
        /// <param name="value"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        private int GetNextGraphemeBreak(string value, int startIndex)
        {
            if (value == null)
                throw new System.ArgumentNullException("value");

            if (startIndex >= value.Length || startIndex < 0)
                return 0;

            int inc = 1;

            // Is a surrogate pair
            if (char.ConvertToUtf32(value, startIndex) > 0xffff)
                return 2;

            if (IsLeftToRightCharacter(value, startIndex))
            {
                while (startIndex + inc < value.Length)
                {
                    if (!IsLeftToRightCharacter(value, startIndex + inc))
                        break;

                    inc++;
                }
            }

            // A cluster grows only while the next chars are recorded combining marks. The result
            // therefore depends on marks seen earlier in GetGraphemes.
            if (!IsContinueCharacter(value[startIndex]))
            {
                while (startIndex + inc < value.Length)
                {
                    if (!IsContinueCharacter(value[startIndex + inc]))
                        break;

                    inc++;
                }
            }

            return inc;
        }

        private static bool IsLeftToRightCharacter(string value, int startIndex)
        {
            return ((value.Length - 1 >= startIndex) && ((value[startIndex] >= 0x0590) && (value[startIndex] <= 0x6ff)));
        }

        private bool IsNonSpaceMark(char value)
        {
            return NonSpacingCharacters.Contains(value);
        }

        private bool IsContinueCharacter(char ch)
        {
            return NonSpacingCharacters.Contains(ch) || SpacingCombiningCharacters.Contains(ch);
        }

        /// <summary>
        /// Gets the character map associated with the specified font name.
        /// </summary>
        /// <param name="fontGroup"></param>
        /// <param name="fontSize"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public static CharacterMapRenderTransform GetCharacterMap(string fontGroup, int fontSize, string language)
        {
            // Font sizes below 4 are raised to 4.
            if (fontSize < 4)
                fontSize = 4;

            // An unknown font group name falls back to the default font group.
            FontGroup group = ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.FindByKey(fontGroup) as FontGroup ?? ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup;
            ApplicationFont font = group.GetFontForLanguage(language).AppFont;

            return font.GetCharacterMap(fontSize);
        }

        /// <summary>
        /// Helper to add font to list
        /// </summary>
        /// <param name="fontData">Font Data</param>
        /// <param name="fontName">Name of font</param>
        private void AddFont(byte[] fontData, string fontName)
        {
            // A font that already exists keeps its entry but takes the resource data. A new name
            // adds a font.
            foreach (ApplicationFont font in Fonts)
            {
                if (font.Name == fontName)
                {
                    if (!font.FontUseResource)
                        font.FontUseResource = true;

                    font.FontData = fontData;
                    return;
                }

            }

            ApplicationFont newFont = new ApplicationFont()
            {
                Name = fontName,
                FontUseResource = true,
                FontData = fontData
            };

            Fonts.Add(newFont);
        }

        /// <summary>
        /// Get the current Font Group by its name.
        /// </summary>
        /// <param name="name">Name of Font Group</param>
        public FontGroup GetFontGroupByName(string name)
        {
            foreach (FontGroup group in FontGroups)
            {
                if (group.Name == name)
                    return group;
            }

            return null;
        }

        /// <summary>
        /// Helper to add all ascii character for title page and other text customizations
        /// </summary>
        /// <param name="charactersForTitle">
        /// string list to append to 
        /// </param>
        public static void AddAsciiCharacters(Dictionary<string, string> charactersForTitle)
        {
            Arg.ValidateNotNull(nameof(charactersForTitle), charactersForTitle);

            foreach (Language lang in ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages)
            {
                StringBuilder allChracters = new StringBuilder();
                allChracters.Append('\t'.ToString());
                allChracters.Append('£');

                // The set holds the printable codes 32 to 126 inclusive, plus a tab and '£': 97
                // chars per language.
                for (int i = 32; i < 127; i++)
                {
                    allChracters.Append(((char)i).ToString());
                }

                charactersForTitle[lang.Name] = allChracters.ToString();
            }
        }

        /// <summary>
        /// Gets the resource information for this <see cref="CultureConfiguration"/>
        /// </summary>
        /// <returns></returns>
        public ResourceData GetResourceInformation()
        {
            // Fix any screen objects. This may not have been done yet due to process errors or other reasons.
            ConfigurationService.CurrentConfiguration.GatherEntities<Gauge>(true, false);

            ResourceData data = new ResourceData();

            //Calculate the total amount of reserve space in bytes
            data.TotalAvailableBytes = (long)ConfigurationService.CurrentConfiguration.HardwareDefinition.SystemCapabilities.UserDiskLimit * 1024;

            EntityDataSerializer serializer = new EntityDataSerializer(ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat, true);

            //Calculate the total sizes used by the collatoral in the system:

            ConfigurationService.DisplayStatus(10, "Serializing Configuration");
            using (MemoryStream ms = serializer.SerializeEntity(ConfigurationService.CurrentConfiguration))
            {
                // 4 bytes are added for the root configuration header.
                data.ConfigSizeBytes = ms.Length + 0x04; //Include the root configuration header
            }
            ConfigurationService.DisplayStatus(20, "Serializing Programming");
            using (MemoryStream ms = serializer.SerializeEntity(ConfigurationService.CurrentConfiguration.ProgrammingConfiguration))
            {
                data.ProgrammingDataBytes = ms.Length - serializer.HeaderSize; //Remove the xml header
            }

            foreach (Script scr in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts)
            {
                data.ProgrammingDataBytes += scr.ScriptTextWithoutComments.Length;
            }

            ConfigurationService.DisplayStatus(30, "Serializing Screen");
            using (MemoryStream ms = serializer.SerializeEntity(ConfigurationService.CurrentConfiguration.GaugeAppConfiguration))
            {
                data.ScreenDataBytes = ms.Length - serializer.HeaderSize; // Remove the binary/xml header
            }
            ConfigurationService.DisplayStatus(40, "Serializing Device");
            using (MemoryStream ms = serializer.SerializeEntity(ConfigurationService.CurrentConfiguration.DeviceConfiguration))
            {
                data.DeviceDataBytes = ms.Length;
            }
            ConfigurationService.DisplayStatus(45, "Serializing Culture");
            using (MemoryStream ms = serializer.SerializeEntity(ConfigurationService.CurrentConfiguration.CultureConfiguration))
            {
                data.CultureDataBytes = ms.Length;
            }
            ConfigurationService.DisplayStatus(50, "Gathering Images");
            foreach (ImageInstance img in serializer.GetImagesListCache())
            {
                data.ImageDataBytes += img.GetProcessedImageData().Length;
            }
            ConfigurationService.DisplayStatus(80, "Gathering Strings");
            StringsList strings = serializer.GetStringsCache();
            PrepareBinaryStrings(strings, serializer);

            // The large device format reports the number of strings rather than bytes. Packed
            // formats add the packed string, encoder and expression sizes.
            if (serializer.Format == SerializerFormats.LargeDeviceFormat)
                data.StringDataBytes = BinaryStrings.Count;
            else
            {
                // packed data
                data.StringDataBytes = BinaryStringsPacked.Length + EncoderData.Length + BinaryExpressionsPacked.Length;
                //save some memory
                BinaryStringsPacked = EncoderData = null;
            }

            ConfigurationService.DisplayStatus(90, "Gathering Fonts");
            foreach (ApplicationFont app in this.Fonts)
            {
                if (!app.IgnoreInBinaryFormats)
                {
                    foreach (CharacterMap map in app.CharacterMaps)
                    {
                        if (!map.IgnoreInBinaryFormats)
                        {
                            foreach (CharacterMapGlyph glyph in map.CharacterGlyphs)
                            {
                                if (!glyph.IgnoreInBinaryFormats)
                                {
                                    data.FontDataBytes += ((byte[])CharacterMapGlyph.CharacterDataProperty.GetValue(glyph, serializer)).Length;
                                }
                            }
                        }
                    }
                }
            }

            // Images count toward the configuration size only on platforms without the small
            // device format.
            if (!ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.SmallDeviceFormat))
            {
                data.ConfigSizeBytes += data.ImageDataBytes;
            }

            ConfigurationService.DisplayStatus(100, "Gathering Complete");
            return data;
        }

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            #region Image Size Validation
            // Images larger than 2048 px in either dimension are reported as errors. Empty
            // extension files are reported too.
            int maxWidth = 2048;
            int maxHeight = 2048;

            IEnumerable<ImageInstance> images = GatherImages();
            foreach (ImageInstance image in images)
            {
                if (image.Width > maxWidth || image.Height > maxHeight)
                    validationItems.Add(new ValidationError("The image \"" + image.ImageTitle + "\" used in the configuration is too large (maximum size is " + maxWidth + "x" + maxHeight + "px).", "Image", ErrorLevel.Error));
            }

            #endregion

            #region Customer Extension Validation
            foreach (CustomerExtension item in this.CustomerExtensions)
            {
                if (item.FileData == null || item.FileData.Length == 0)
                    validationItems.Add(new ValidationError("The Customer Extensions file \"" + item.Name + "\" is empty.", "Customer Extensions", ErrorLevel.Error, item));
            }
            #endregion

        }

        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, System.Xml.Linq.XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);

            // Only text deserialization marks the image cache as loaded.
            if (entityDataSerializer.Format == SerializerFormats.ConfigToolFormat)
                ImageCache.LoadComplete = true;
        }
        #endregion

        /// <summary>
        /// These characters are added to every font size, so numbers, signs and spacing can always
        /// be drawn.
        /// </summary>
        internal static List<string> NumericCharacters = new List<string>() { '\t'.ToString(), " ", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", ".", "-" };
    }
}
