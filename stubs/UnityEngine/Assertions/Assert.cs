// Stand-in for the Unity engine's UnityEngine.Assertions namespace (src only imports it).
namespace UnityEngine.Assertions
{
    internal static class AssertionsNamespace { }
}
