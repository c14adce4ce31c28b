/*
 * Provides an input blocker that many callers share by reference count. On and Off find the one
 * InputBlock in the scene, creating it from the "InputBlock" resource under the UIRoot when none
 * exists. They add or remove the caller's instance ID. The component stays enabled while any ID
 * remains. Enabling turns on the child collider that catches input and fades the panel in after a
 * delay. Disabling hides the panel and stops its tweens and coroutines.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;

namespace DorroNo
{

[RequireComponent(typeof(UIPanel))]
public class InputBlock : MonoBehaviour
{
    private UIPanel m_panel;
    private Collider m_collider;

    /// <summary>
    /// Instance IDs of the components that hold the block. Because this is a set, repeated On calls
    /// from one caller count once, and a single Off from that caller releases it.
    /// </summary>
    private HashSet<int> ownerIdSet = new HashSet<int>();

    public static void On(Component caller)
    {
        InputBlock checker = GameObject.FindObjectOfType<InputBlock>();
        if (null == checker)
        {
            UIRoot uiRoot = GameObject.FindObjectOfType<UIRoot>();

            GameObject uiObj = ResourceManager.Instantiate("InputBlock", uiRoot.transform);
            checker = uiObj.GetComponent<InputBlock>();
        }

        checker.SetEnable(caller);
    }

    /// <summary>
    /// Off never creates the object; when none is in the scene it only logs a warning.
    /// </summary>
    public static void Off(Component caller)
    {
        InputBlock checker = GameObject.FindObjectOfType<InputBlock>();
        if (null == checker)
        {
            Log.Warning("InputBlock object not exist!");
            return;
        }

        checker.SetDisable(caller);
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
            Log.Warning("[InputBlock] Top most layer not set on UIPanel.");
        }
    }

    protected void Awake()
    {
        m_panel = GetComponent<UIPanel>();
        m_panel.alpha = 0.0f;

        m_collider = GetComponentInChildren<Collider>();
        m_collider.enabled = false;

        // Starting disabled means the first SetEnable actually flips enabled and runs OnEnable.
        // Awake runs during Instantiate, before On calls SetEnable.
        this.enabled = false;
    }

    IEnumerator PlayTweenAsync()
    {
        // Every tween is tagged with this instance ID, so this Kill and the one in OnDisable stop
        // any tween left over from an earlier enable.
        DOTween.Kill(GetInstanceID(), false);
        // Input is blocked at once, but the panel stays invisible for 3 seconds. An Off within
        // that time ends the block before anything is shown.
        yield return new WaitForSeconds(3.0f);
        yield return DOTween.To(
            (x) => { m_panel.alpha = x; }, 0, 1, 1.0f)
            .SetId(GetInstanceID())
            .SetEase(Ease.OutBounce)
            .WaitForCompletion();

        // After the 1 second bounce from 0 to 1, alpha repeats 0.5 to 1 over 0.5 seconds forever
        // (-1 loops). This tween is not awaited, and only the Kill in OnDisable ends it.
        DOTween.To(
            (x) => { m_panel.alpha = x; }, 0.5f, 1.0f, 0.5f)
            .SetId(GetInstanceID())
            .SetEase(Ease.OutBounce)
            .SetLoops(-1);
    }

    protected void OnEnable()
    {
        m_panel.alpha = 0.0f;
        StartCoroutine(PlayTweenAsync());
        m_collider.enabled = true;
    }

    protected void OnDisable()
    {
        m_panel.alpha = 0.0f;

        DOTween.Kill(GetInstanceID(), false);
        StopAllCoroutines();

        m_collider.enabled = false;
    }

    void SetEnable(Component caller)
    {
        if (ownerIdSet.Contains(caller.GetInstanceID()) == false)
        {
            Log.Trace("InputBlock enable requested from {0}", caller.name);
            ownerIdSet.Add(caller.GetInstanceID());
        }

        if (this.enabled == false)
        {
            this.enabled = true;
        }
    }

    void SetDisable(Component caller)
    {
        if (ownerIdSet.Contains(caller.GetInstanceID()) == true)
        {
            Log.Trace("InputBlock disable requested from {0}", caller.name);
            ownerIdSet.Remove(caller.GetInstanceID());
        }

        // This count is checked even when the caller was never registered, so an Off with no
        // owners left also disables the block.
        if (ownerIdSet.Count == 0)
        {
            Log.Trace("InputBlock disabled.");
            this.enabled = false;
        }
        else
        {
            Log.Trace("InputBlock not disabled yet. (caller remains:{0})", ownerIdSet.Count);
        }
    }
}

}
