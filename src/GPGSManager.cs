/*
 * Singleton behaviour holding a login flag and an access token; both can be set only inside this
 * class, and Awake runs the singleton base setup.
 */
using UnityEngine;
using DorroNo;

public class GPGSManager : SingletonBehaviour<GPGSManager>
{
    #region Properpies

    public bool IsLogin
    {
        private set;
        get;
    }

    public string AcessToken
    {
        private set;
        get;
    }

    #endregion Properpies


    public void Login()
    {
    }

    public void Logout()
    {
    }

    #region MonoBehaviour functions

    protected override void Awake()
    {
        base.Awake();
    }

    protected void Update()
    {
    }

    #endregion
}
