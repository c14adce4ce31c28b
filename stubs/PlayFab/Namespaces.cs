// Stand-in for namespaces of the PlayFab SDK that the game only imports (PageOption.cs): nothing from them
// is used; each holds one internal placeholder so that the namespace exists for the using directives.
namespace PlayFab.ServerModels
{
    internal static class ServerModelsNamespace
    {
    }
}

namespace PlayFab.DataModels
{
    internal static class DataModelsNamespace
    {
    }
}
