// Stands in for JsonFx.Json (JsonFx 1.x): reader, writer, their settings and type converters.
// The work is handed on to System.Text.Json: public fields and properties, and each registered
// JsonConverter handles its types as a JSON object (a Dictionary<string, object>).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using Stj = System.Text.Json.Serialization;

namespace JsonFx.Json
{
    /// <summary>Converts one type to and from a JSON object. In ReadJson the values are plain:
    /// string, long (whole numbers) or double, bool, null, List&lt;object&gt; or Dictionary.</summary>
    public abstract class JsonConverter
    {
        public abstract bool CanConvert(Type t);
        public abstract Dictionary<string, object> WriteJson(Type type, object value);
        public abstract object ReadJson(Type type, Dictionary<string, object> value);
    }

    public class JsonReaderSettings
    {
        internal readonly JsonSerializerOptions options = JsonSettings.Create();

        public void AddTypeConverter(JsonConverter converter)
        {
            options.Converters.Add(new JsonSettings.Factory(converter));
        }
    }

    public class JsonWriterSettings
    {
        /// <summary>
        /// Only type converters can be added here, whereas JsonFx's JsonWriterSettings also has
        /// options such as PrettyPrint.
        /// </summary>
        internal readonly JsonSerializerOptions options = JsonSettings.Create();

        public void AddTypeConverter(JsonConverter converter)
        {
            options.Converters.Add(new JsonSettings.Factory(converter));
        }
    }

    public class JsonReader
    {
        private readonly string _input;
        private readonly JsonReaderSettings _settings;

        public JsonReader(string input, JsonReaderSettings settings)
        {
            _input = input;
            _settings = settings;
        }

        public T Deserialize<T>()
        {
            // Malformed input throws System.Text.Json's JsonException here, not JsonFx's
            // JsonDeserializationException.
            return JsonSerializer.Deserialize<T>(_input, _settings.options);
        }
    }

    public class JsonWriter
    {
        private readonly StringBuilder _output;
        private readonly JsonWriterSettings _settings;

        public JsonWriter(StringBuilder output, JsonWriterSettings settings)
        {
            _output = output;
            _settings = settings;
        }

        public void Write(object value)
        {
            _output.Append(JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), _settings.options));
        }
    }

    internal static class JsonSettings
    {
        internal static JsonSerializerOptions Create()
        {
            return new JsonSerializerOptions { IncludeFields = true };
        }

        /// <summary>Wraps a JsonFx converter as a System.Text.Json converter for the types it takes.</summary>
        internal class Factory : Stj.JsonConverterFactory
        {
            private readonly JsonConverter _converter;

            public Factory(JsonConverter converter)
            {
                _converter = converter;
            }

            public override bool CanConvert(Type typeToConvert)
            {
                return _converter.CanConvert(typeToConvert);
            }

            public override Stj.JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
            {
                return (Stj.JsonConverter)Activator.CreateInstance(typeof(Adapter<>).MakeGenericType(typeToConvert), _converter);
            }
        }

        internal class Adapter<T> : Stj.JsonConverter<T>
        {
            private readonly JsonConverter _converter;

            public Adapter(JsonConverter converter)
            {
                _converter = converter;
            }

            public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
                {
                    return (T)_converter.ReadJson(typeToConvert, Plain(doc.RootElement) as Dictionary<string, object>);
                }
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                JsonSerializer.Serialize(writer, _converter.WriteJson(typeof(T), value), options);
            }
        }

        private static object Plain(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Plain(p.Value);
                    return d;
                case JsonValueKind.Array:
                    List<object> l = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) l.Add(Plain(item));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
