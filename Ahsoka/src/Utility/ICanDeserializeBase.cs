using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ahsoka.Utility;

/// <summary>
/// Base of the types that read themselves from JSON property by property (see JsonUtility):
/// each plain value goes to SetProperty, each nested object (or each object in an array) to the
/// object CreatePropertyObject returns for it, and ParseComplete runs when the object is done.
/// </summary>
public abstract class ICanDeserializeBase
{
    /// <summary>
    /// Sets a plain value (given as text). By default it fills the public (or [JsonProperty])
    /// writable property of that name, ignoring case; unknown names are ignored.
    /// </summary>
    internal virtual void SetProperty(string propertyName, string value)
    {
        var property = FindProperty(propertyName);
        if (property == null || value == null)
            return;
        var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
        object converted;
        if (type == typeof(string))
            converted = value;
        else if (type.IsEnum)
            converted = Enum.Parse(type, value, true);
        else if (type == typeof(Guid))
            converted = Guid.Parse(value);
        else if (type.IsPrimitive || type == typeof(decimal))
            converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        else
            return;
        property.SetValue(this, converted);
    }

    /// <summary>
    /// Returns the object that a nested JSON object of this name fills, or null to let the
    /// default reader set the property of that name.
    /// </summary>
    internal virtual ICanDeserializeBase CreatePropertyObject(string propertyName)
    {
        return null;
    }

    /// <summary>Called once all properties of this object were read.</summary>
    internal virtual void ParseComplete()
    {
    }

    internal PropertyInfo FindProperty(string propertyName)
    {
        foreach (var property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (!string.Equals(property.Name, propertyName, StringComparison.OrdinalIgnoreCase))
                continue;
            if (property.GetMethod?.IsPublic != true && property.GetCustomAttribute<JsonPropertyAttribute>() == null)
                continue;
            if (property.GetCustomAttribute<JsonIgnoreAttribute>() != null || property.SetMethod == null)
                return null;
            return property;
        }
        return null;
    }

    /// <summary>Fills this object from a JSON object through the hooks above.</summary>
    internal void ReadFrom(JObject json, JsonSerializer serializer)
    {
        foreach (var jsonProperty in json.Properties())
        {
            var token = jsonProperty.Value;
            if (token is JObject child)
            {
                var target = CreatePropertyObject(jsonProperty.Name);
                if (target != null)
                    target.ReadFrom(child, serializer);
                else
                    SetDefault(jsonProperty.Name, token, serializer);
            }
            else if (token is JArray array)
            {
                bool handled = false;
                foreach (var element in array.OfType<JObject>())
                {
                    var target = CreatePropertyObject(jsonProperty.Name);
                    if (target == null)
                        break;
                    handled = true;
                    target.ReadFrom(element, serializer);
                }
                if (!handled)
                    SetDefault(jsonProperty.Name, token, serializer);
            }
            else if (token.Type != JTokenType.Null && token.Type != JTokenType.Undefined)
            {
                var value = token is JValue jsonValue ? Convert.ToString(jsonValue.Value, CultureInfo.InvariantCulture) : token.ToString();
                if (token.Type == JTokenType.Boolean)
                    value = value.ToLowerInvariant();
                SetProperty(jsonProperty.Name, value);
            }
        }
        ParseComplete();
    }

    private void SetDefault(string propertyName, JToken token, JsonSerializer serializer)
    {
        var property = FindProperty(propertyName);
        if (property != null)
            property.SetValue(this, token.ToObject(property.PropertyType, serializer));
    }
}
