/*
 * Parses a shop bundle from the text "tid:count,tid:count" into a ShopBundle, and
 * ShopBundleConverter writes it back in the same form. Each BundleItem holds one item TID and its
 * count, in the order they appear in the text.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using DorroNo;


public class BundleItem
{
    public int itemTid;
    public int itemCount;
}

public class ShopBundle
{
    private List<BundleItem> m_items = new List<BundleItem>();

    /// <summary>
    /// Each read builds a new array, so changing it leaves the bundle's own list as it was.
    /// </summary>
    public BundleItem[] Items { get { return m_items.ToArray(); } }

    public static ShopBundle FromString(string value)
    {
        // Only null returns null; an empty string gives a bundle with no items.
        if (value == null)
            return null;

        ShopBundle r = new ShopBundle();

        string[] bundleTokens = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var bundle in bundleTokens)
        {
            // Each entry needs both parts; a token without ':' or with a non-numeric part throws
            // from indexing or int.Parse.
            string[] tokens = bundle.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            int itemTID = int.Parse(tokens[0]);
            int itemCount = int.Parse(tokens[1]);

            r.m_items.Add(new BundleItem
            {
                itemTid = itemTID,
                itemCount = itemCount
            });
        }
        return r;
    }
}



public class ShopBundleConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return typeof(ShopBundle).IsAssignableFrom(objectType);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        return ShopBundle.FromString(reader.Value.ToString());
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var parts = new List<string>();
        // Rebuilds the "tid:count" entries joined by commas, the form FromString parses.
        foreach (var item in ((ShopBundle)value).Items)
            parts.Add(item.itemTid + ":" + item.itemCount);
        var text = string.Join(",", parts.ToArray());
        serializer.Serialize(writer, text);
    }
}
