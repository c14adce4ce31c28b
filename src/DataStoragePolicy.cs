/// <summary>
/// Storage choice; None is zero and therefore the default value.
/// </summary>
public enum DataStoragePolicy
{
    None, PlayFab
}
