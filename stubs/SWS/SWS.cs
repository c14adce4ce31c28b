// Stand-in for Simple Waypoint System's namespace (SWS): src only imports it, nothing of it is used.
namespace SWS
{
    internal static class SwsNamespace
    {
    }
}
