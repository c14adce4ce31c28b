/*
 * Provides a reference-counted "connecting" overlay. Enter finds or creates the NetWait from the
 * "NetWait" resource, records the caller's instance ID, stores a fresh NetWaitOption and returns
 * it so the caller can adjust it. Exit removes the caller and disables the overlay once no caller
 * remains. Enabling is deferred through Invoke. OnEnable then starts PlayTweenAsync, which waits
 * ShowDelay, fades the panel in and, when AutoNetCheck is set, hands over to NetCheck and disables
 * itself. NetWaitOption is a serializable settings object whose setters return the same instance
 * for chaining.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

namespace DorroNo
{

[Serializable]
public class NetWaitOption
{
    [SerializeField]
    private string m_textKey;

    [SerializeField]
    private float m_showDelay;

    [SerializeField]
    private bool m_autoNetCheck;

    [SerializeField]
    private float m_autoNetCheckTimeout;

    public NetWaitOption()
    {
        m_textKey = "TEXT_CONNETING";
        m_showDelay = 2.0f;

        m_autoNetCheck = true;
        m_autoNetCheckTimeout = 15.0f;
    }

    /// <summary>
    /// Unlike the parameterless constructor, autoNetCheck defaults to false here. The timeout is
    /// always 15 seconds.
    /// </summary>
    public NetWaitOption(string textKey, float showDelay = 2.0f, bool autoNetCheck = false)
    {
        this.m_textKey = textKey;
        this.m_showDelay = showDelay;
        this.m_autoNetCheck = autoNetCheck;
        this.m_autoNetCheckTimeout = 15.0f;
    }

    public string TextKey { get { return m_textKey; } }
    public float ShowDelay { get { return m_showDelay; } }
    public bool AutoNetCheck { get { return m_autoNetCheck; } }
    public float AutoNetCheckTimeout { get { return m_autoNetCheckTimeout; } }

    public NetWaitOption SetTextKey(string value)
    {
        this.m_textKey = value;
        return this;
    }

    public NetWaitOption SetShowDelay(float value)
    {
        this.m_showDelay = value;
        return this;
    }

    /// <summary>
    /// The flag and the timeout are set together, so SetAutoNetCheck(false) also resets the timeout
    /// to 15.
    /// </summary>
    public NetWaitOption SetAutoNetCheck(bool value, float timeout = 15.0f)
    {
        this.m_autoNetCheck = value;
        this.m_autoNetCheckTimeout = timeout;
        return this;
    }
}

[RequireComponent(typeof(UIPanel))]
public class NetWait : MonoBehaviour
{
    private UIPanel m_panel;
    private UILabel m_label;
    private Collider m_collider;
    private HashSet<int> ownerIdSet = new HashSet<int>();
    /// <summary>
    /// Replaced on every Enter, so the most recent caller's option governs the overlay.
    /// </summary>
    private NetWaitOption m_option = new NetWaitOption();

    public static NetWaitOption Enter(Component caller)
    {
        NetWait checker = GameObject.FindObjectOfType<NetWait>();
        if (null == checker)
        {
            UIRoot uiRoot = GameObject.FindObjectOfType<UIRoot>();

            GameObject uiObj = ResourceManager.Instantiate("NetWait", uiRoot.transform);
            checker = uiObj.GetComponent<NetWait>();
        }

        // The returned object is the same one stored as m_option. Setters chained on it in the
        // same frame therefore change ShowDelay and AutoNetCheck before PlayTweenAsync reads them,
        // because enabling is deferred and the coroutine yields a frame first. TextKey is
        // different: SetEnable copies it into the label right away, so SetTextKey after Enter does
        // not change the shown text.
        NetWaitOption option = new NetWaitOption();
        checker.SetEnable(caller, option);
        return option;
    }

    public static void Exit(Component caller)
    {
        NetWait checker = GameObject.FindObjectOfType<NetWait>();
        if (null == checker)
        {
            Log.Warning("NetWait object not exist!");
            return;
        }

        checker.SetDisable(caller);
    }

    protected void Awake()
    {
        m_panel = GetComponent<UIPanel>();
        m_panel.alpha = 0.0f;

        m_collider = GetComponentInChildren<Collider>();
        m_collider.enabled = false;

        m_label = GetComponentInChildren<UILabel>();
        m_label.text = Localization.Get("TEXT_CONNETING");

        this.enabled = false;
    }

    IEnumerator PlayTweenAsync()
    {
        DOTween.Kill(GetInstanceID(), false);
        yield return null;

        // 화면에 표시하기 전 대기
        if (m_option.ShowDelay > 0)
        {
            yield return new WaitForSeconds(m_option.ShowDelay);
        }

        yield return DOTween.To((x) => { m_panel.alpha = x; }, 0.01f, 1.0f, 0.25f)
            .SetId(GetInstanceID())
            .WaitForCompletion();

        if (m_option.AutoNetCheck)
        {
            // With the defaults, NetCheck starts about 7.25 seconds after enabling: 2 s delay,
            // 0.25 s fade and 5 s wait.
            yield return new WaitForSeconds(5);

            NetCheck.Begin(m_option.AutoNetCheckTimeout);
            // Disabling here clears ownerIdSet through OnDisable. Later Exit calls from the
            // earlier callers then find no owner and only log.
            this.enabled = false;
        }
    }

    protected void OnEnable()
    {
        m_panel.alpha = 0.01f;
        StartCoroutine(PlayTweenAsync());
        m_collider.enabled = true;
    }

    protected void OnDisable()
    {
        // Any disable, including the hand-over to NetCheck, forgets all callers, so the next Enter
        // starts a fresh count.
        ownerIdSet.Clear();

        m_panel.alpha = 0.0f;
        DOTween.Kill(GetInstanceID(), false);
        StopAllCoroutines();

        m_collider.enabled = false;
    }

    void InvokeEnable()
    {
        this.enabled = true;
    }

    void SetEnable(Component caller, NetWaitOption option)
    {
        if (ownerIdSet.Contains(caller.GetInstanceID()) == false)
        {
            Log.Trace("NetWait enable requested from {0}", caller.name);
            ownerIdSet.Add(caller.GetInstanceID());
        }

        m_option = option;

        m_label.text = Localization.Get(option.TextKey);

        if (this.enabled == false)
        {
            // Invoke with a delay of 0 runs InvokeEnable from Unity's invoke processing, not
            // during this call.
            Invoke("InvokeEnable", 0.0f);
        }
    }

    void SetDisable(Component caller)
    {
        if (ownerIdSet.Contains(caller.GetInstanceID()) == true)
        {
            Log.Trace("NetWait disable requested from {0}", caller.name);
            ownerIdSet.Remove(caller.GetInstanceID());
        }

        // An Exit may arrive before the deferred enable; the component is already disabled then,
        // and the pending Invoke is cancelled once no owner remains.
        if (ownerIdSet.Count == 0)
        {
            Log.Trace("NetWait disabled.");
            CancelInvoke("InvokeEnable");
            this.enabled = false;
        }
        else
        {
            Log.Trace("NetWait not disabled yet. (caller remains:{0})", ownerIdSet.Count);
        }

    }
}

}
