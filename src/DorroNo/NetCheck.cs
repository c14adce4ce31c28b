/*
 * Shows a blocking "checking connection" overlay until the KeepAlive on the same object reports
 * Available or a timeout passes. Begin finds the overlay, or creates it from the "NetCheck"
 * resource under the UIRoot, stores the timeout and enables it. OnEnable turns on KeepAlive and
 * the collider and starts PlayTweenAsync. That coroutine fades in, waits, polls Status every frame
 * and finally disables the component. OnDisable turns KeepAlive off again, so network checks run
 * only while the overlay is up.
 */
using System;
using System.Collections;
using UnityEngine;

using DG.Tweening;

namespace DorroNo
{

[RequireComponent(typeof(UIPanel))]
public class NetCheck : MonoBehaviour
{
    private UIPanel m_panel;
    private UILabel m_label;
    private Collider m_collider;
    private KeepAlive m_keepAlive;
    private float m_timeout;

    /// <summary>
    /// The default of float.MaxValue means the overlay waits only for Available.
    /// </summary>
    public static void Begin(float timeout = float.MaxValue)
    {
        NetCheck checker = GameObject.FindObjectOfType<NetCheck>();
        if (null == checker)
        {
            UIRoot uiRoot = GameObject.FindObjectOfType<UIRoot>();

            GameObject uiObj = ResourceManager.Instantiate("NetCheck", uiRoot.transform);
            checker = uiObj.GetComponent<NetCheck>();
        }

        // This is written even when the overlay is already enabled. The running WaitUntil reads
        // m_timeout every frame against its original start time, so a second Begin changes the
        // limit without restarting the count.
        checker.m_timeout = timeout;
        checker.SetEnable();
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void Verify()
    {
        // check that top most layer present
        var layers = SortingLayer.layers;
        var topLayer = layers[layers.Length - 1];

        var panel = GetComponent<UIPanel>();
        if (panel.sortingLayerName != topLayer.name)
        {
            Log.Warning("[NetCheck] Top most layer not set on UIPanel.");
        }
    }

    protected void Awake()
    {
        m_keepAlive = GetComponent<KeepAlive>();

        m_panel = GetComponent<UIPanel>();
        m_panel.alpha = 0.0f;

        m_label = GetComponentInChildren<UILabel>();
        m_label.text = Localization.Get("TEXT_CONNET_CHECK");

        m_collider = GetComponentInChildren<Collider>();
    }

    IEnumerator PlayTweenAsync()
    {
        DOTween.Kill(GetInstanceID(), false);
        yield return null;
        yield return DOTween.To((x) => { m_panel.alpha = x; }, 0.01f, 1.0f, 0.25f)
            .SetId(GetInstanceID())
            .WaitForCompletion();

        yield return new WaitForSeconds(1.0f);

        // The timeout counts from here in wall-clock time. With a timeout of 15, the notice
        // appears about 16.25 s after enabling: 0.25 s fade, then 1 s wait, then 15 s.
        DateTime startTime = DateTime.UtcNow;

        yield return new WaitUntil(() => {

            var elapsed = (float)(DateTime.UtcNow - startTime).TotalSeconds;
            if (elapsed >= m_timeout)
            {
                // On timeout the notice is shown for 2.3 seconds and the wait ends the same way as
                // on success.
                GameNotice.Show(Localization.Get("TEXT_INTERNET_ERROR"), 2.3f);
                return true;
            }

            return m_keepAlive.Status == KeepAlive.NetStatus.Available;
        });

        this.enabled = false;
    }

    protected void OnEnable()
    {
        m_panel.alpha = 0.01f;
        m_keepAlive.enabled = true;

        m_collider.enabled = true;

        StartCoroutine(PlayTweenAsync());
    }

    protected void OnDisable()
    {
        m_panel.alpha = 0.0f;
        m_keepAlive.enabled = false;

        m_collider.enabled = false;

        StopAllCoroutines();
        DOTween.Kill(GetInstanceID(), false);
    }

    void SetEnable()
    {
        if (this.enabled == false)
        {
            this.enabled = true;
        }
    }
}

}
