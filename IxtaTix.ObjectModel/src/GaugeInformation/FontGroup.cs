/*
 * Models a named group of fonts, one entry per language, and resolves which font to use for a
 * given language, falling back to the configuration's default group. Each FontGroupFont names an
 * application font and a language. Its AppFont and Order are looked up in the current
 * configuration's culture settings on every read, so they follow later configuration changes and
 * expect a current configuration to exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class FontGroup : EntityBase, IHasName, ICacheable
    {
        public static readonly EntityClass FontGroupClass = new EntityClass("FontGroup")
        {
            LegacyName = "FontGroup"
        };

        public static readonly EntityProperty NameProperty = new EntityProperty(102, "Name");
        public static readonly EntityProperty IsDefaultProperty = new EntityProperty(103, "IsDefault");
        public static readonly EntityProperty FontsProperty = new EntityProperty(104, "Fonts");

        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public bool IsDefault
        {
            get { return GetValue<bool>(IsDefaultProperty); }
            set { SetValue(IsDefaultProperty, value); }
        }

        public EntityCollection<FontGroupFont> Fonts
        {
            get { return GetValue<EntityCollection<FontGroupFont>>(FontsProperty); }
            set { SetValue(FontsProperty, value); }
        }

        /// <summary>
        /// Sorting by Order follows the position of each font's language in the configuration's
        /// language list. OrderBy is stable, so fonts with equal Order keep their sequence from
        /// Fonts.
        /// </summary>
        public IList<FontGroupFont> SortedFonts
        {
            get
            {
                return this.Fonts.OrderBy(x => x.Order).ToList();
            }
        }

        public FontGroup()
        {
            // Starting with an empty collection keeps Fonts non-null, which SortedFonts and
            // GetFontForLanguage rely on.
            this.Fonts = new EntityCollection<FontGroupFont>();
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Resolves in this order: an exact, case-sensitive language match in this group; then, for
        /// a non-default group, a match in the configuration's default group; then this group's
        /// first font; otherwise null. For example, a group holding en and de that is asked for fr
        /// returns the default group's fr font if there is one, and otherwise returns en.
        /// </summary>
        public FontGroupFont GetFontForLanguage(string language)
        {
            foreach (var font in this.Fonts)
            {
                if (font.Language == language) return font;
            }

            if (!IsDefault)
            {
                foreach (var font in ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.Fonts)
                {
                    if (font.Language == language) return font;
                }
            }

            if (this.Fonts.Count > 0) return this.Fonts[0];

            return null;
        }

    }

    public class FontGroupFont : EntityBase
    {
        public static readonly EntityClass FontGroupFontClass = new EntityClass("FontGroupFont")
        {
            LegacyName = "FontGroupFont"
        };

        public static readonly EntityProperty NameProperty = new EntityProperty(102, "Name", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        public static readonly EntityProperty LanguageProperty = new EntityProperty(103, "Language");
        public static readonly EntityProperty IsFontInternalProperty = new EntityProperty(104, "IsFontInternal");

        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string Language
        {
            get { return GetValue<string>(LanguageProperty); }
            set { SetValue(LanguageProperty, value); }
        }

        public bool IsFontInternal
        {
            get { return GetValue<bool>(IsFontInternalProperty); }
            set { SetValue(IsFontInternalProperty, value); }
        }

        public ApplicationFont AppFont
        {
            get
            {
                // Matches the application font by exact name. When no name matches, the first
                // configured font is returned, and null is returned only when no fonts are
                // configured.
                foreach(var font in ConfigurationService.CurrentConfiguration.CultureConfiguration.Fonts)
                {
                    if (font.Name == this.Name) return font;
                }

                if (ConfigurationService.CurrentConfiguration.CultureConfiguration.Fonts.Count > 0)
                    return ConfigurationService.CurrentConfiguration.CultureConfiguration.Fonts[0];

                return null;
            }
        }

        public int Order
        {
            get
            {
                // Order is the index of the first language whose Name equals this font's Language.
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages.IndexOf(ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages.FirstOrDefault(x => x.Name == Language));
            }
        }

        public FontGroupFont()
        {
            this.IsFontInternal = false;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
