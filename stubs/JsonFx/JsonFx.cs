// Stands in for the JsonFx library (JsonFx.Json): reads and writes JSON through Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    /// <summary>
    /// Reads public fields by name. The text "null" reads as null.
    /// </summary>
    public class JsonReader
    {
        public T Read<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }

    /// <summary>
    /// Writes public fields by name.
    /// </summary>
    public class JsonWriter
    {
        public string Write(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
