/*
 * Integer min/max pair stored in JSON as the text "min,max": RangeConverter reads that text into a
 * Range through FromString and writes it back in the same form, and RandomPick returns a whole
 * number from the inclusive range.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using DorroNo;


public class Range
{
    public Range() { }
    public Range(int min, int max)
    {
        Min = min;
        Max = max;
    }
    public int Min { get; private set; }
    public int Max { get; private set; }


    public static Range FromString(string value)
    {
        string[] tokens = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        // Anything but exactly two non-empty parts is logged and yields null; "3,7" gives Min 3
        // and Max 7.
        if (tokens.Length != 2)
        {
            Log.Error("tokens.Length != 2, {0}", value);
            return null;
        }

        var r = new Range();
        r.Min = int.Parse(tokens[0]);
        r.Max = int.Parse(tokens[1]);
        return r;
    }

    public float RandomPick()
    {
        // Max + 1 because the int overload of Random.Range excludes its upper bound, so "3,7"
        // yields 3 through 7.
        return UnityEngine.Random.Range(Min, Max + 1);
    }
}


public class RangeConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(Range).IsAssignableFrom(objectType);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        return Range.FromString(reader.Value.ToString());
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        // Writes the same "min,max" text that FromString reads.
        var text = string.Format("{0},{1}", ((Range)value).Min, ((Range)value).Max);
        serializer.Serialize(writer, text);
    }
}
