// Stand-in for the Facebook SDK's Facebook.MiniJSON namespace: src only imports it, nothing of it is used.
namespace Facebook.MiniJSON
{
    internal static class MiniJsonNamespace
    {
    }
}
