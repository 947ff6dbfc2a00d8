using System.Text.Json;
using System.Text.Json.Serialization;

namespace RenlavioJSON
{
    // JSON of objects with public fields, lists and dictionaries (also with int or enum keys); enums as numbers.
    public static class Json
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };

        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), options);
        }

        // default(T) when the text is not JSON of a T.
        public static T Deserialize<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }
    }
}
