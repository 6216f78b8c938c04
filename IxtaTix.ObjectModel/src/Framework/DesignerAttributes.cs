using System;
using System.ComponentModel;
using System.Globalization;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// The text shown for an enumeration value, and the help topic it belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class CaptionValueAttribute : Attribute
    {
        public CaptionValueAttribute(string caption, string helpKey)
        {
            this.Caption = caption;
            this.HelpKey = helpKey;
        }

        public string Caption { get; private set; }

        public string HelpKey { get; private set; }
    }

    /// <summary>
    /// The group and label a property is shown under in the configuration editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ConfigurationDisplayAttribute : Attribute
    {
        public ConfigurationDisplayAttribute(string group, string label)
        {
            this.Group = group;
            this.Label = label;
        }

        public string Group { get; private set; }

        public string Label { get; private set; }
    }

    /// <summary>
    /// Label and help text for a property edited in a configuration editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ConfigEditorAttribute : Attribute
    {
        public string Label { get; set; }

        public string Help { get; set; }
    }

    /// <summary>
    /// Names the EntityClass field of an entity type and the order its properties are listed in
    /// when no other order is given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class EntityMapAttribute : Attribute
    {
        public string Class { get; set; }

        public string[] DefaultPropertyOrder { get; set; }
    }

    /// <summary>
    /// Describes how an editor treats an entity property, e.g. as a collection of entities.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class EntityPropertyClassAttribute : Attribute
    {
        public bool IsCollection { get; set; }
    }

    /// <summary>
    /// Display name looked up by key in the object model's resources; the key itself when there
    /// is no such text.
    /// </summary>
    public sealed class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizableDisplayNameAttribute(string resourceKey)
            : base(LocalizedText.Get(resourceKey))
        {
        }
    }

    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string resourceKey)
            : base(LocalizedText.Get(resourceKey))
        {
        }
    }

    public sealed class LocalizableCategoryAttribute : CategoryAttribute
    {
        public LocalizableCategoryAttribute(string resourceKey)
            : base(LocalizedText.Get(resourceKey))
        {
        }
    }

    internal static class LocalizedText
    {
        public static string Get(string resourceKey)
        {
            try
            {
                return IxtaTix.ObjectModel.Properties.Resources.ResourceManager.GetString(resourceKey, IxtaTix.ObjectModel.Properties.Resources.Culture) ?? resourceKey;
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                return resourceKey;
            }
        }
    }

    /// <summary>
    /// Shows an entity held by a property as its name.
    /// </summary>
    public class EntityTypeConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is IHasName named)
                    return named.Name;

                return value == null ? string.Empty : value.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Shows an image id (the image's GUID) as the image's title from the current configuration's
    /// image cache.
    /// </summary>
    public class ImageIdTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var cache = ConfigurationService.CurrentConfiguration?.CultureConfiguration?.ImageCache;
                string imageId = value as string;
                if (cache != null && imageId != null && cache.ContainsKey(imageId))
                    return cache[imageId].ImageTitle;

                return imageId ?? string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
