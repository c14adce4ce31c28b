// Stand-in for HellTap's PlayFab sample namespace (HellTap.PlayFabSample): src only imports it,
// nothing of it is used.
namespace HellTap.PlayFabSample
{
    internal static class PlayFabSampleNamespace
    {
    }
}
