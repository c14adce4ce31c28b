// Stand-in for namespaces of the PlayFab SDK that the game only imports (PageOption.cs and others):
// nothing from them is used, they only have to exist for the using directives.
namespace PlayFab.ServerModels { }
namespace PlayFab.DataModels { }
