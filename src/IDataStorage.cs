using System.Collections;

/// <summary>
/// Where PlayerData is loaded from and saved to.
/// </summary>
public interface IDataStorage
{
    PlayerData GameData { get; }

    void Load(object param);
    IEnumerator SaveAsync();
    void Save();
}
