/*
 * Holds, for one font size, an all-text flag and strings collected by key.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.CultureInformation;

public class FontSizeData
{
    public bool IncludAllText { get; set; }
    public Dictionary<string, string> LanguageStrings { get; set; }
}
