using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// One choice of a drop-down list: the text shown, the script identifier, the value stored in
    /// the configuration (KeyValue) and the value sent to the device (EmbeddedKeyValue).
    /// </summary>
    public class ConfigListItem
    {
        public ConfigListItem()
        {
        }

        public ConfigListItem(string displayValue, object keyValue)
            : this(displayValue, keyValue, keyValue)
        {
        }

        public ConfigListItem(string displayValue, object keyValue, object embeddedKeyValue)
            : this(displayValue, displayValue, keyValue, embeddedKeyValue)
        {
        }

        public ConfigListItem(string displayValue, string identifierValue, object keyValue, object embeddedKeyValue)
        {
            this.DisplayValue = displayValue;
            this.IdentifierValue = identifierValue;
            this.KeyValue = keyValue;
            this.EmbeddedKeyValue = embeddedKeyValue;
        }

        public string DisplayValue { get; set; }

        public string IdentifierValue { get; set; }

        public object KeyValue { get; set; }

        public object EmbeddedKeyValue { get; set; }

        /// <summary>
        /// The object the choice stands for, when there is one.
        /// </summary>
        public object Tag { get; set; }

        public override string ToString()
        {
            return this.DisplayValue;
        }
    }

    public class ConfigListItemCollection : List<ConfigListItem>
    {
        /// <summary>
        /// Whether an editor should sort the choices by their text before showing them.
        /// </summary>
        public bool NeedsSort { get; set; } = true;

        /// <summary>
        /// Adds a choice whose text is also its value.
        /// </summary>
        public void Add(string value)
        {
            this.Add(new ConfigListItem(value, value));
        }

        public void Add(string displayValue, object keyValue)
        {
            this.Add(new ConfigListItem(displayValue, keyValue));
        }

        public void Add(string displayValue, object keyValue, object embeddedKeyValue)
        {
            this.Add(new ConfigListItem(displayValue, keyValue, embeddedKeyValue));
        }

        public void Add(string displayValue, string identifierValue, object keyValue, object embeddedKeyValue)
        {
            this.Add(new ConfigListItem(displayValue, identifierValue, keyValue, embeddedKeyValue));
        }

        /// <summary>
        /// True when a choice shows this text or stores this value.
        /// </summary>
        public bool Contains(string value)
        {
            return this.Any(item => item.DisplayValue == value || (item.KeyValue != null && item.KeyValue.ToString() == value));
        }

        public ConfigListItem FindByKeyValue(object keyValue)
        {
            return this.FirstOrDefault(item => object.Equals(item.KeyValue, keyValue)
                || (item.KeyValue != null && keyValue != null && item.KeyValue.ToString() == keyValue.ToString()));
        }

        public ConfigListItem FindByIdentifierValue(string identifierValue)
        {
            return this.FirstOrDefault(item => item.IdentifierValue == identifierValue);
        }

        public ConfigListItem FindByDisplayValue(string displayValue)
        {
            return this.FirstOrDefault(item => item.DisplayValue == displayValue);
        }

        /// <summary>
        /// Orders the choices by their text.
        /// </summary>
        public new void Sort()
        {
            base.Sort((x, y) => string.Compare(x.DisplayValue, y.DisplayValue, StringComparison.CurrentCulture));
        }
    }
}
