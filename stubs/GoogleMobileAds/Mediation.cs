// Stand-in for the AdMob mediation packages' namespaces (Mediation, AdMobMediationTest): src only
// imports them, nothing of them is used.
namespace Mediation
{
    internal static class MediationNamespace
    {
    }
}

namespace AdMobMediationTest
{
    internal static class MediationTestNamespace
    {
    }
}
