using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// One text in every language of the configuration: a StringInstance per language, the
    /// default language first. The configuration file holds it as the element text written by
    /// GetData; device images hold its id in the serializer's strings list.
    /// </summary>
    public class StringInstanceSet : IEntityOwner, ICustomSerializerData
    {
        private const string SetElementName = "Strings";
        private const string InstanceElementName = "String";
        private const string LanguageAttributeName = "Language";

        public StringInstanceSet()
        {
            this.StringInstances = new List<StringInstance>();
        }

        /// <summary>
        /// Copies the texts of another set; owner and owning property are not copied.
        /// </summary>
        public StringInstanceSet(StringInstanceSet other)
            : this()
        {
            if (other == null)
                return;

            foreach (StringInstance instance in other.StringInstances)
                this.StringInstances.Add(new StringInstance(instance.Language, instance.Value));

            this.IgnoreInBinaryFormats = other.IgnoreInBinaryFormats;
        }

        public List<StringInstance> StringInstances { get; private set; }

        public bool IgnoreInBinaryFormats { get; set; }

        public EntityBase Owner { get; set; }

        public EntityProperty OwnerEntityProperty { get; set; }

        public StringInstance this[int index]
        {
            get { return this.StringInstances[index]; }
        }

        /// <summary>
        /// The instance of a language; one is added, empty, when the set has none.
        /// </summary>
        public StringInstance this[string language]
        {
            get
            {
                int index = this.GetIndexofLang(language);
                if (index < 0)
                {
                    this.AddEmptyInstance(language);
                    index = this.StringInstances.Count - 1;
                }

                return this.StringInstances[index];
            }
        }

        public int GetIndexofLang(string language)
        {
            return this.StringInstances.FindIndex(instance => instance.Language == language);
        }

        /// <summary>
        /// The text in a language; a language the set lacks reads as the first (default
        /// language) text, and an empty set as an empty string.
        /// </summary>
        public string GetDisplayValue(string language)
        {
            int index = this.GetIndexofLang(language);
            if (index >= 0)
                return this.StringInstances[index].Value ?? string.Empty;

            if (this.StringInstances.Count > 0)
                return this.StringInstances[0].Value ?? string.Empty;

            return string.Empty;
        }

        public void SetDisplayValue(string language, string value)
        {
            this[language].Value = value;
        }

        public void AddEmptyInstance(string language)
        {
            this.StringInstances.Add(new StringInstance(language, string.Empty));
        }

        public void RemoveInstance(StringInstance instance)
        {
            this.StringInstances.Remove(instance);
        }

        public void SwitchFields(int first, int second)
        {
            StringInstance swap = this.StringInstances[first];
            this.StringInstances[first] = this.StringInstances[second];
            this.StringInstances[second] = swap;
        }

        /// <summary>
        /// True when both sets hold the same texts for the same languages in the same order.
        /// </summary>
        public bool HasSameText(StringInstanceSet other)
        {
            if (other == null || other.StringInstances.Count != this.StringInstances.Count)
                return false;

            for (int i = 0; i < this.StringInstances.Count; i++)
            {
                if (this.StringInstances[i].Language != other.StringInstances[i].Language ||
                    (this.StringInstances[i].Value ?? string.Empty) != (other.StringInstances[i].Value ?? string.Empty))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The texts as one XML fragment, e.g. &lt;Strings&gt;&lt;String Language="English"&gt;Speed&lt;/String&gt;&lt;/Strings&gt;.
        /// </summary>
        public string GetData()
        {
            var root = new XElement(SetElementName);
            foreach (StringInstance instance in this.StringInstances)
                root.Add(new XElement(InstanceElementName, new XAttribute(LanguageAttributeName, instance.Language ?? string.Empty), instance.Value ?? string.Empty));

            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Reads what GetData writes; any other text is taken as the text of the default
        /// language.
        /// </summary>
        public void SetData(string customData)
        {
            this.StringInstances.Clear();
            if (string.IsNullOrEmpty(customData))
                return;

            XElement root = null;
            if (customData.TrimStart().StartsWith("<" + SetElementName, StringComparison.Ordinal))
            {
                try
                {
                    root = XElement.Parse(customData);
                }
                catch (System.Xml.XmlException)
                {
                    root = null;
                }
            }

            if (root != null && root.Name.LocalName == SetElementName)
            {
                foreach (XElement element in root.Elements(InstanceElementName))
                    this.StringInstances.Add(new StringInstance((string)element.Attribute(LanguageAttributeName), element.Value));
            }
            else
            {
                string language = ConfigurationService.CurrentConfiguration?.CultureConfiguration?.DefaultLanguage;
                this.StringInstances.Add(new StringInstance(language, customData));
            }
        }

        public override string ToString()
        {
            return this.StringInstances.Count > 0 ? this.StringInstances[0].Value : string.Empty;
        }
    }

    /// <summary>
    /// The text of a StringInstanceSet in one language.
    /// </summary>
    public class StringInstance
    {
        public StringInstance()
        {
        }

        public StringInstance(string language, string value)
        {
            this.Language = language;
            this.Value = value;
        }

        public string Language { get; set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return this.Value;
        }
    }

    /// <summary>
    /// The strings gathered from a configuration. With ElimateDuplicates (the default) a set
    /// whose texts equal one already listed is not added again, and its id is that of the first;
    /// the id of a set is its position in the list.
    /// </summary>
    public class StringsList : List<StringInstanceSet>
    {
        public bool ElimateDuplicates { get; set; } = true;

        public new void Add(StringInstanceSet set)
        {
            if (set == null)
                return;

            if (this.ElimateDuplicates && (this.Contains(set) || this.Any(item => item.HasSameText(set))))
                return;

            base.Add(set);
        }

        /// <summary>
        /// The position of the set, or of an equal one, in the list; 0 (the first entry) for a
        /// set that is not listed.
        /// </summary>
        public int GetStringID(StringInstanceSet set)
        {
            if (set == null)
                return 0;

            int index = this.IndexOf(set);
            if (index < 0)
                index = this.FindIndex(item => item.HasSameText(set));

            return index < 0 ? 0 : index;
        }
    }
}
