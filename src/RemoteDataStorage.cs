/*
 * Keeps PlayerData in PlayFab user data under one key, with an AES-encrypted file in the temporary
 * cache as a local copy. Load prefers that file, then the server copy from the login payload, and
 * otherwise creates defaults. SaveAsync rewrites the file when the data changed and uploads it
 * unless a 5-second cooldown after the last success is active. It deletes the file once the server
 * accepts it. Save steps SaveAsync's enumerator on the calling thread with a shorter request
 * timeout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

using PlayFab;
using PlayFab.ClientModels;

using DorroNo;
using DorroNo.Cipher;

using Newtonsoft.Json;

public class RemoteDataStorage : XDataStorage
{
    /// <summary>
    /// PlayFab request timeouts; the shorter one is applied only while Save runs.
    /// </summary>
    private const int DefaultTimeout = 10000;
    private const int SynchronousTimeout = 3000;

    private const string PlayerDataKey = "PlayerData";

    /// <summary>
    /// The last JSON known to match the server; an identical serialization counts as unchanged.
    /// </summary>
    private string m_storedChunk;
    /// <summary>
    /// Uploads are skipped until this time, which is set 5 seconds ahead after each successful
    /// upload.
    /// </summary>
    private DateTime m_enableUploadTime;
    private JsonSerializerSettings m_serializeSettings = new JsonSerializerSettings { ContractResolver = new OrderedContractResolver() };
    private JsonSerializerSettings m_deserializeSettings = new JsonSerializerSettings { ContractResolver = new PrivateSetterContractResolver() };
    /// <summary>
    /// Password for the local file, derived by encrypting the device identifier.
    /// </summary>
    private string m_publicKey = AES.Encrypt(XGameApp.DeviceUniqueIdentifier, "pub");

    public RemoteDataStorage()
    {
        LocalLoad();
    }

    public static string SaveFilePath
    {
        get { return $"{Application.temporaryCachePath}/Temp.dat"; }
    }

    /// <summary>
    /// Clearing the cooldown lets the next save upload immediately.
    /// </summary>
    public void SetUploadDirty()
    {
        m_enableUploadTime = DateTime.MinValue;
    }

    #region IDataStorage
    public override void Load(object param)
    {
        if (param == null)
        {
            Log.Error("Remote storage parameter is null.");
            return;
        }
        if (param is LoginResult == false)
        {
            Log.Error("Remote storage parameter type invalid. ({0})", param.GetType());
            return;
        }

        var login = param as LoginResult;
        PlayerData playerData = null;
        string chunk = null;
        bool trustLocalData = true;

        if (login.InfoResultPayload.UserData.ContainsKey(PlayerDataKey))
        {
            var result = login.InfoResultPayload.UserData[PlayerDataKey];
            chunk = result.Value;
            playerData = JsonConvert.DeserializeObject<PlayerData>(chunk, m_deserializeSettings);

            // 서버와 통신할 때 로컬 저장소의 데이터를 파기해야 할 경우 대비
            if (playerData.TriggerDeleteLocalData)
            {
                DeleteLocalSave();
                trustLocalData = false;
                playerData.TriggerDeleteLocalData = false;
            }
        }


        // Every branch then refreshes PlayFabId and the server data from the login.
        PlayerData localData = (trustLocalData && File.Exists(SaveFilePath)) ? LocalLoad() : null;
        if (localData != null)
        {
            GameData = null;
            // LocalLoad returns null on a read or decrypt error, in which case server data or
            // defaults are used instead.
            GameData = localData;
            Lw.Trace("User data loaded.(Local used)");           
            GameData.PlayFabId = login.PlayFabId;
            GameData.ServerData.UpdateFromLoginResult(login);
        }
        else if (playerData != null)
        {
            GameData = null;
            GameData = playerData;
            // Only this branch records the chunk, so data from the local file or from defaults
            // counts as changed at the first save.
            m_storedChunk = chunk;
            Lw.Trace("User data loaded.");
            GameData.PlayFabId = login.PlayFabId;
            GameData.ServerData.UpdateFromLoginResult(login);
        }
        else
        {
            GameData = null;
            GameData = PlayerData.CreateDefault();
            Lw.Trace("New User data generated.");
            GameData.PlayFabId = login.PlayFabId;
            GameData.ServerData.UpdateFromLoginResult(login);
        }
    }

    /// <summary>
    /// Returns the JSON to upload, or null when it matches m_storedChunk or the cooldown is active;
    /// during the cooldown the file is still rewritten.
    /// </summary>
    private string LocalSave()
    {
        PlayerPrefs.Save();

        var chunk = JsonConvert.SerializeObject(GameData, Formatting.None, m_serializeSettings);
        if (m_storedChunk == chunk)
        {
            Log.Trace("User data not dirty. No update.");
            return null;
        }
        File.WriteAllText(SaveFilePath, AES.Encrypt(chunk, m_publicKey));
        if (DateTime.Now < m_enableUploadTime)
        {
            Log.Trace("User data can't upload now.");
            return null;
        }
        return chunk;
    }

    public static void DeleteLocalSave()
    {
        if (File.Exists(SaveFilePath))
        {
            File.Delete(SaveFilePath);
        }
    }

    private PlayerData LocalLoad()
    {
        try
        {
            if (File.Exists(SaveFilePath))
            {
                string data = File.ReadAllText(SaveFilePath);
                PlayerData localData = JsonConvert.DeserializeObject<PlayerData>(AES.Decrypt(data, m_publicKey), m_deserializeSettings);
                Log.Trace("Local save loaded.");
                return localData;
            }
            else
            {
                Log.Trace("Local saved not exist.");
            }
        }
        catch (Exception err)
        {
            Log.Warning("Local load error, {0}", err.Message);
        }
        return null;
    }

    /// <summary>
    /// Calls MoveNext on SaveAsync in a loop rather than running it as a coroutine, using
    /// HttpWebRequest and the 3000 timeout, then restores the default timeout.
    /// </summary>
    public override void Save()
    {
        var startTime = DateTime.Now;

        // Returns before any local or remote write when no PlayFabHttp object is found.
        var httpClient = UnityEngine.Object.FindObjectOfType<PlayFab.Internal.PlayFabHttp>();
        if (httpClient == null)
        {
            Log.Warning("Can't save file because PlayFabHttp not found.");
            return;
        }

        PlayFab.PlayFabSettings.RequestType = WebRequestType.HttpWebRequest;
        PlayFab.PlayFabSettings.RequestTimeout = SynchronousTimeout;

        var asyncProc = SaveAsync();
        var span = TimeSpan.MinValue;
        while (asyncProc.MoveNext())
        {
            span = DateTime.Now - startTime;
            if (span.TotalSeconds > SynchronousTimeout + 1)
            {
                Log.Warning("Synchronous save loop timeout error.");
                break;
            }
        }
        PlayFab.PlayFabSettings.RequestTimeout = DefaultTimeout;

        span = DateTime.Now - startTime;
        Log.Trace("Synchronous save data finished. ({0} ms)", span.TotalMilliseconds);
    }

    /// <summary>
    /// On success it stores the server DataVersion, marks the chunk as synced, starts the 5-second
    /// cooldown and deletes the local file. On error the file stays for the next load.
    /// </summary>
    public override IEnumerator SaveAsync()
    {
        var startTime = DateTime.Now;
        string chunk = LocalSave();
        if (chunk == null)
        {
            yield break;
        }

        var req = new UpdateUserDataRequest
        {
            Data = new System.Collections.Generic.Dictionary<string, string>
            {
                {PlayerDataKey, chunk }
            }
        };

        bool keepWaiting = true;

        PlayFabClientAPI.UpdateUserData(req, (result) =>
        {
            GameData.DataVersion = result.DataVersion;
            m_storedChunk = chunk;

            m_enableUploadTime = DateTime.Now + new TimeSpan(0, 0, 5);
            DeleteLocalSave();

            var span = DateTime.Now - startTime;
            Log.Trace("PlayFab.UpdateUserData succeeded. ({0} ms)", span.TotalMilliseconds);
            keepWaiting = false;
        },
        (error) =>
        {
            PlayFabBehaviour.LogFailure(error);
            keepWaiting = false;
        });

        yield return new WaitWhile(() => keepWaiting);
    }

    #endregion
}
