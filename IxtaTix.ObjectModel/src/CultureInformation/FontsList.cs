/*
 * Collects the font groups, the distinct application fonts and the size needs of each font, so
 * that each can later be given an index and its glyph needs read back. Add registers a group, then
 * for every configured language resolves that group's font and merges the size request into
 * fontSizeList. A size entry either asks for all text or gathers strings by key. Once all text is
 * asked for, later strings at that size are ignored. GetFontGroupID and GetFontID return list
 * positions, so ids follow the order in which fonts were first added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.Core.Framework;

#nullable disable

namespace IxtaTix.ObjectModel.CultureInformation;

public class FontsList : IEnumerable<FontGroup>
{
    /// <summary>
    /// Distinct fonts in first-seen order; a font's index here is the id GetFontID returns.
    /// </summary>
    List<ApplicationFont> fontFaceList = new List<ApplicationFont>();
    List<FontGroup> fontList = new List<FontGroup>();
    /// <summary>
    /// For each font, maps point size to the text that must be covered at that size.
    /// </summary>
    Dictionary<ApplicationFont, Dictionary<int, FontSizeData>> fontSizeList = new Dictionary<ApplicationFont, Dictionary<int, FontSizeData>>();

    public void Add(FontGroup fontGroup, int size, bool allText, Dictionary<string, string> usedCharacters)
    {
        if (fontGroup == null)
        {
            // A null group falls back to the configured default group.
            fontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup;
        }

        if (usedCharacters == null)
        {
            usedCharacters = new Dictionary<string, string>();
        }

        // Sizes below 4 are raised to 4, so a request for size 2 is stored under 4 and merges with
        // any size-4 entry.
        if (size < 4)
        {
            size = 4;
        }


        // The list's equality check keeps each group once, at the index it got when first added.
        if (!fontList.Contains(fontGroup))
        {
            fontList.Add(fontGroup);
        }

        foreach (var language in ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages)
        {
            // Several languages can resolve to the same font; the checks below merge those
            // requests into one entry.
            var appFont = fontGroup.GetFontForLanguage(language.Name);

            if (!fontFaceList.Contains(appFont.AppFont))
            {
                fontFaceList.Add(appFont.AppFont);
            }

            if (!fontSizeList.ContainsKey(appFont.AppFont))
            {
                //need to add everything.

                var newDict = new Dictionary<int, FontSizeData>
                {
                    { size, new FontSizeData{ IncludAllText = allText, LanguageStrings = new Dictionary<string, string>(usedCharacters) } }
                };

                // The caller's strings are copied into a new dictionary, so later merges leave the
                // caller's dictionary unchanged.
                fontSizeList[appFont.AppFont] = newDict;
            }
            else
            {
                var existingList = fontSizeList[appFont.AppFont];

                if (!existingList.ContainsKey(size))
                {
                    //need to add everything, not seen at this size yet.
                    existingList[size] = new FontSizeData { IncludAllText = allText, LanguageStrings = new Dictionary<string, string>(usedCharacters) };
                }
                else
                {
                    var existingFull = existingList[size];

                    // Moving to all text clears the collected strings, because the whole text now
                    // covers them.
                    if (!existingFull.IncludAllText && allText)
                    {
                        existingFull.IncludAllText = allText;
                        existingFull.LanguageStrings.Clear();
                    }
                    else if (!existingFull.IncludAllText)
                    {
                        //existing
                        if (existingFull.LanguageStrings == null)
                        {
                            existingFull.LanguageStrings = new Dictionary<string, string>(usedCharacters);
                        }
                        else
                        {
                            if(usedCharacters != null)
                                foreach (var currKvp in usedCharacters)
                                {
                                    if (existingFull.LanguageStrings.TryGetValue(currKvp.Key, out var value))
                                    {
                                        // This Contains is a substring test on the stored text:
                                        // with stored "ab cd", a new "cd" adds nothing and a new
                                        // "ef" makes the value "ab cd ef".
                                        if (!existingFull.LanguageStrings[currKvp.Key].Contains(currKvp.Value))
                                        {
                                            existingFull.LanguageStrings[currKvp.Key] = value + " " + currKvp.Value;
                                        }
                                    }
                                    else
                                    {
                                        existingFull.LanguageStrings[currKvp.Key] = currKvp.Value;
                                    }
                                }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns -1 for a group that was never added.
    /// </summary>
    public int GetFontGroupID(FontGroup set)
    {
        return fontList.IndexOf(set);
    }

    public int GetFontID(ApplicationFont set)
    {
        return fontFaceList.IndexOf(set);
    }

    /// <summary>
    /// Returns the live list, so a caller's changes to it change the ids GetFontID gives.
    /// </summary>
    public List<ApplicationFont> GetApplicationFonts()
    {
        return fontFaceList;
    }

    public Dictionary<int, FontSizeData> GetFontSizes(ApplicationFont appFont)
    {
        // Throws KeyNotFoundException for a font that never went through Add.
        return fontSizeList[appFont];
    }

    public IEnumerator<FontGroup> GetEnumerator()
    {
        return fontList.GetEnumerator();
    }

    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        return fontList.GetEnumerator();
    }

    public int Count
    {
        get
        {
            return fontList.Count;
        }
    }
}
