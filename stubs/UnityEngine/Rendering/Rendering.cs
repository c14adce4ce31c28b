// Stand-in for the Unity engine's UnityEngine.Rendering namespace (src only imports it).
namespace UnityEngine.Rendering
{
    internal static class RenderingNamespace { }
}
