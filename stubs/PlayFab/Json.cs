// Stand-in for the PlayFab SDK's PlayFab.Json (SimpleJson and its wrapper): JsonObject/JsonArray are the
// parsed JSON shapes a CloudScript FunctionResult arrives in; serialization is done with Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace PlayFab.Json
{
    /// <summary>A parsed JSON object; ToString() gives its JSON text.</summary>
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>A parsed JSON array; ToString() gives its JSON text.</summary>
    public class JsonArray : List<object>
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public static class PlayFabSimpleJson
    {
        public static string SerializeObject(object json)
        {
            return JsonConvert.SerializeObject(json);
        }

        /// <summary>
        /// Parses JSON text into JsonObject / JsonArray / string / long / double / bool / null.
        /// Dates stay strings, as they travel on the wire.
        /// </summary>
        public static object DeserializeObject(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                if (!reader.Read())
                    return null;
                return ReadValue(reader);
            }
        }

        private static object ReadValue(JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    var obj = new JsonObject();
                    while (reader.Read() && reader.TokenType != JsonToken.EndObject)
                    {
                        var name = (string)reader.Value;
                        reader.Read();
                        obj[name] = ReadValue(reader);
                    }
                    return obj;
                case JsonToken.StartArray:
                    var arr = new JsonArray();
                    while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                        arr.Add(ReadValue(reader));
                    return arr;
                case JsonToken.Integer:
                    return System.Convert.ToInt64(reader.Value);
                case JsonToken.Float:
                    return System.Convert.ToDouble(reader.Value);
                default:
                    return reader.Value;
            }
        }
    }

    public static class JsonWrapper
    {
        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
