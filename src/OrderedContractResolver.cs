/*
 * Makes Json.NET write and read object properties sorted by property name rather than in
 * declaration order.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public class OrderedContractResolver : DefaultContractResolver
{
    protected override System.Collections.Generic.IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
    {
        return base.CreateProperties(type, memberSerialization).OrderBy(p => p.PropertyName).ToList();
    }
}
