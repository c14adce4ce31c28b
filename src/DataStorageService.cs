/*
 * Holds the one storage backend chosen by Policy and forwards load and save calls to it. Load must
 * run first: it creates the storage and fills GameData. Until then IsLoaded is false, Save and
 * SaveAsync only log a warning, and SetUploadDirty does nothing.
 */
using DorroNo;

public class DataStorageService : ServiceBase<DataStorageService>
{
    public static readonly DataStoragePolicy Policy = DataStoragePolicy.PlayFab;        

    public DataStorageService()
    {
    }

    public IDataStorage Storage { get; private set; }
    public bool IsLoaded
    {
        get { return (Storage != null); }
    }

    public void Reset()
    {
        Log.Warning("Not implement yet!");
    }

    /// <summary>
    /// Under the PlayFab policy, each call builds a new RemoteDataStorage that replaces any earlier
    /// one, then returns the GameData its Load filled.
    /// </summary>
    public PlayerData Load(object param)
    {
        if(Policy == DataStoragePolicy.PlayFab)
        {
            Storage = new RemoteDataStorage();
        }
        else
        {
            Log.Error("Unexpected processing flow.");
        }

        Storage.Load(param);
        return Storage.GameData;
    }

    public void SetUploadDirty()
    {
        if (Storage == null)
            return;

        // Only the remote backend has an upload dirty flag, so other storage types are skipped.
        var remote = this.Storage as RemoteDataStorage;
        if (remote != null)
        {
            remote.SetUploadDirty();
        }
    }

    public void Save()
    {
        if (Storage == null)
        {
            Log.Warning("Storage not exist. Load required.");
            return;
        }

        Storage.Save();
    }

    public System.Collections.IEnumerator SaveAsync()
    {
        if (Storage == null)
        {
            Log.Warning("Storage not exist. Load required.");
            yield break;
        }

        yield return Storage.SaveAsync();
    }

    public override void Initialize()
    {
    }

    public override void Release()
    {
    }

    public override void Update()
    {
    }
}
