/*
 * Pairs a string key and its location with a translation dictionary that starts empty; the key and
 * the dictionary instance can't be replaced.
 */
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.CultureInformation;

public class StringTranslation
{
    public StringTranslation(string key, string location)
    {
        this.Location = location;
        this.StringKey = key;
        this.Translations = new Dictionary<string, string>();
    }

    public string StringKey { get; private set; }

    public string Location { get; set; }

    public Dictionary<string, string> Translations { get; private set; }
}
