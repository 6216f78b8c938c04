/*
 * A language entity whose name defaults to New Language and is also its display text. FileName
 * lower-cases the name and strips spaces, so New Language becomes newlanguage.
 */
using System;


namespace IxtaTix.ObjectModel.Framework;

public class Language: EntityBase, IHasName
{
    public static readonly EntityClass LanguageClass = new EntityClass("Language");

    public static readonly EntityProperty NameProperty = new EntityProperty(101, "Name");

    public Language()
    {
        this.Name = "New Language";
    }

    public string Name
    {
        get { return GetValue<string>(NameProperty); }
        set { SetValue(NameProperty, value, false); }
    }

    public string FileName
    {
        get { return this.Name.ToLower().Replace(" ",""); }
    }

    public override string ToString()
    {
        return Name;
    }
}
