/*
 * Json.NET converter for DateTime values kept as strings: reading parses the text and converts it
 * to UTC, writing emits the local time as text.
 */
using Newtonsoft.Json;
using System;


/// <summary>
/// 문자열을 UTC DateTime 으로 변환하는 Converter.
/// </summary>
public class DateTimeConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(DateTime).IsAssignableFrom(objectType);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        DateTime result;
        // A null token or text that does not parse becomes DateTime.MaxValue instead of raising an
        // error.
        if (reader.Value == null || !DateTime.TryParse(reader.Value.ToString(), out result))
            result = DateTime.MaxValue;
        return result.ToUniversalTime();
    }
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        // Serialized as a JSON string in the current culture's default DateTime format, the same
        // culture TryParse uses on read.
        serializer.Serialize(writer, ((DateTime)value).ToLocalTime().ToString());
    }
}
