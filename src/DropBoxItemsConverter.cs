/*
 * Json.NET converter that turns a DropBoxItems string into a table through FromString and writes a
 * table back as the text its ToString produces.
 */
using Newtonsoft.Json;
using System;

public class DropBoxItemsConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(DropBoxItems).IsAssignableFrom(objectType);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // An empty string token gives null from FromString.
        return DropBoxItems.FromString(reader.Value.ToString());
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        serializer.Serialize(writer, value.ToString());
    }
}
