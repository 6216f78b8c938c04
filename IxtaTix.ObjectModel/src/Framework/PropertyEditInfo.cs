using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// One row of a property editor: how to show a property (label, group, limits, drop-down
    /// values) and the entities it edits. PropertyValue reads and writes the CLR property named
    /// PropertyName on those entities, so the change runs through the entity's own setter.
    /// </summary>
    public class PropertyEditInfo : INotifyPropertyChanged
    {
        public PropertyEditInfo()
        {
            this.Entities = new List<EntityBase>();
            this.DropDownData = new ConfigListItemCollection();
            this.DependentProperties = new Dictionary<PropertyEditInfo, object>();
            this.MaxValue = int.MaxValue;
            this.MinValue = int.MinValue;
            this.SupportsMultiEdit = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string PropertyName { get; set; }

        public string PropertyLabel { get; set; }

        public string PropertyGroup { get; set; }

        public Type PropertyType { get; set; }

        public int Ordinal { get; set; }

        public bool IsAdvanced { get; set; }

        public string HelpText { get; set; }

        public decimal MinValue { get; set; }

        public decimal MaxValue { get; set; }

        public int DecimalPlaces { get; set; }

        public string EditMask { get; set; }

        /// <summary>
        /// Shown as a link that opens an editor of its own rather than as an edit box.
        /// </summary>
        public bool Hyperlink { get; set; }

        /// <summary>
        /// A change to this property can change which other properties are shown.
        /// </summary>
        public bool RefreshGridOnChange { get; set; }

        public bool SupportsMultiEdit { get; set; }

        /// <summary>
        /// The entities being edited; with several, the editor changes them all.
        /// </summary>
        public List<EntityBase> Entities { get; set; }

        /// <summary>
        /// The choices for a drop-down editor; empty for a free edit.
        /// </summary>
        public ConfigListItemCollection DropDownData { get; private set; }

        /// <summary>
        /// Properties shown only while this property holds the paired value.
        /// </summary>
        public Dictionary<PropertyEditInfo, object> DependentProperties { get; private set; }

        public void UpdateDropDownValues(ConfigListItemCollection dropDownValues)
        {
            this.DropDownData = dropDownValues ?? new ConfigListItemCollection();
            this.RaisePropertyChanged(nameof(this.DropDownData));
        }

        /// <summary>
        /// The value of the first entity, or null when the edited entities hold different values.
        /// Setting writes the value to every entity.
        /// </summary>
        public virtual object PropertyValue
        {
            get
            {
                if (this.Entities == null || this.Entities.Count == 0)
                    return null;

                object value = this.GetEntityValue(this.Entities[0]);
                for (int i = 1; i < this.Entities.Count; i++)
                {
                    if (!object.Equals(value, this.GetEntityValue(this.Entities[i])))
                        return null;
                }

                return value;
            }

            set
            {
                if (this.Entities == null)
                    return;

                foreach (EntityBase entity in this.Entities)
                {
                    PropertyInfo info = entity?.GetType().GetProperty(this.PropertyName);
                    if (info == null || !info.CanWrite)
                        continue;

                    info.SetValue(entity, ConvertValue(value, info.PropertyType));
                }

                this.RaisePropertyChanged(nameof(this.PropertyValue));
            }
        }

        private object GetEntityValue(EntityBase entity)
        {
            PropertyInfo info = entity?.GetType().GetProperty(this.PropertyName);
            return info != null && info.CanRead ? info.GetValue(entity) : null;
        }

        private static object ConvertValue(object value, Type targetType)
        {
            if (value == null || targetType.IsInstanceOfType(value))
                return value;

            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type.IsEnum)
                return value is string text ? Enum.Parse(type, text) : Enum.ToObject(type, value);

            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);

            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(value.GetType()))
                return converter.ConvertFrom(value);

            return value;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            return this.PropertyLabel ?? this.PropertyName;
        }
    }
}
