// Stand-in for the Unity engine's UnityEngine.Assertions.Assert: a failed assertion is logged, as
// in a development player.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) Debug.LogError("Assertion failed. " + message); }
    }
}
