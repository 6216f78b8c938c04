using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Ahsoka.Utility;

/// <summary>
/// JSON as Ahsoka's files use it: camelCase names, enums by name, indented. Types derived from
/// ICanDeserializeBase are read through their own hooks.
/// </summary>
public static class JsonUtility
{
    private static readonly JsonSerializerSettings settings = new()
    {
        ContractResolver = new CamelCasePropertyNamesContractResolver(),
        Converters = { new StringEnumConverter(), new DeserializeBaseConverter() },
        Formatting = Formatting.Indented,
    };

    public static string Serialize(object value)
    {
        return JsonConvert.SerializeObject(value, settings);
    }

    public static T Deserialize<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json, settings);
    }

    /// <summary>Reads ICanDeserializeBase types through their hooks; writes them as usual.</summary>
    private class DeserializeBaseConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => typeof(ICanDeserializeBase).IsAssignableFrom(objectType) && !objectType.IsAbstract;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var json = JObject.Load(reader);
            var result = existingValue as ICanDeserializeBase ?? (ICanDeserializeBase)Activator.CreateInstance(objectType, true);
            result.ReadFrom(json, serializer);
            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
