/*
 * Gives a name to a list of string lists and adds no members.
 */
using System;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.CultureInformation;

public class LanguageStringCollection : List<List<String>>
{
}
