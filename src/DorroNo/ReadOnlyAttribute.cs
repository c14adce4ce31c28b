using UnityEngine;

namespace DorroNo
{
    /// <summary>
    /// Marker attribute with no members; any behaviour comes from a drawer that targets it.
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute { }
}
