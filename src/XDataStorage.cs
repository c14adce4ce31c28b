/*
 * Base for storage back ends: it holds the loaded PlayerData and a logger named after the concrete
 * type, and declares the load and save operations.
 */
using UnityEngine;
using DorroNo;
using DorroNo.External;
using System.Collections;
using PlayFab.ClientModels;
using PlayFab;
using DorroNo.Cipher;

public abstract class XDataStorage : IDataStorage
{
    public PlayerData GameData { get; protected set; }

    protected LogWriter Lw;

    public XDataStorage()
    {
        Lw = new LogWriter(this.GetType().Name);
    }
    public abstract void Load(object param);
    public abstract IEnumerator SaveAsync();
    public abstract void Save();
}
