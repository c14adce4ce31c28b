/*
 * Float counterpart of Range: FromString reads a min/max pair from the text "min,max",
 * RangeFConverter reads and writes that form in JSON, and RandomPick draws a float between the
 * bounds.
 */
using UnityEngine;
using DorroNo;


public class RangeF
{
    public RangeF() { }
    public float Min { get; private set; }
    public float Max { get; private set; }


    public static RangeF FromString(string value)
    {
        string[] tokens = value.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

        // Anything but exactly two non-empty parts is logged and yields null; "0.5,2" gives Min
        // 0.5 and Max 2.
        if (tokens.Length != 2)
        {
            Log.Error("tokens.Length != 2, {0}", value);
            return null;
        }
        var r = new RangeF();
        r.Min = float.Parse(tokens[0]);
        r.Max = float.Parse(tokens[1]);
        return r;
    }

    public float RandomPick()
    {
        // The float overload of Random.Range includes both ends, so unlike Range no adjustment to
        // Max is needed.
        return UnityEngine.Random.Range(Min, Max);
    }
}


public class RangeFConverter : Newtonsoft.Json.JsonConverter
{
    public override bool CanConvert(System.Type objectType)
    {
        return typeof(RangeF).IsAssignableFrom(objectType);
    }

    public override object ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        return RangeF.FromString(reader.Value.ToString());
    }

    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
    {
        // Writes the same "min,max" text that FromString splits on the comma.
        var text = string.Format("{0},{1}", ((RangeF)value).Min, ((RangeF)value).Max);
        serializer.Serialize(writer, text);
    }
}
