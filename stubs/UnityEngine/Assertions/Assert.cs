// Stand-in for the Unity engine's UnityEngine.Assertions.Assert: a failed assertion is logged, as
// in a development player.
// src only imports the namespace; nothing of it is called.
namespace UnityEngine.Assertions
{
    internal static class AssertionsNamespace { }
}
