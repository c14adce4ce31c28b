/*
 * Plays Spine animations for a finite state machine. On each state change, the
 * ISpineAnimationAttribute found for the state supplies animations queued in order on track 0.
 * When a non-looping animation completes with nothing after it, the machine returns to idle. Spine
 * events spawn prefabs named in their string, under FxRoot or this object, and are then passed to
 * subclasses.
 */
using UnityEngine;
using DorroNo;
using Spine;

[RequireComponent(typeof(Spine.Unity.SkeletonAnimation))]
public abstract class SpineStateMachine : XFiniteStateMachine
{
    public GameObject FxRoot = null;

    /// <summary>
    /// Filled lazily by the Spine property and cleared on release.
    /// </summary>
    Spine.Unity.SkeletonAnimation m_spine = null;
    /// <summary>
    /// OnStateChanging clears and then sets this; its early returns leave the previous value.
    /// </summary>
    bool m_handled = false;

    public Spine.Unity.SkeletonAnimation Spine
    {
        get
        {
            if (m_spine == null)
            {
                m_spine = GetComponent<Spine.Unity.SkeletonAnimation>();
            }

            return m_spine;
        }
    }

    protected override void OnRelease()
    {
        m_spine = null;        
        base.OnRelease();
    }

    /// <summary>
    /// The first animation replaces track 0 and the rest are appended with no delay, so [Attack,
    /// Recover(loop)] plays Attack once and then loops Recover.
    /// </summary>
    protected override void OnStateChanging(string stateName)
    {
        ISpineAnimationAttribute stateAttribute = this.FindCustomAttribute<ISpineAnimationAttribute>(stateName);
        if (stateAttribute == null)
        {
            this.Lw.Warning("FindCustomAttribute is null. stateName : {0} ", stateName);
            return;
        }

        if (stateAttribute.Animations == null)
        {
            this.Lw.Warning("FindCustomAttribute.Animations is null. stateName : {0} ", stateName);
            return;
        }

        if (stateAttribute.Animations.Count < 1)
        {
            this.Lw.Warning("FindCustomAttribute.Animations.Count is less then 1. stateName : {0} ", stateName);
            return;
        }

        this.m_handled = false;
        var item = stateAttribute.Animations[0];
        if (item != null)
        {
            this.Spine.state.SetAnimation(0, item.AnimationName, item.Loop);

            for (int i = 1; i < stateAttribute.Animations.Count; i++)
            {
                item = stateAttribute.Animations[i];
                this.Spine.state.AddAnimation(0, item.AnimationName, item.Loop, 0f);
            }
        }
        else
        {
            this.Lw.Warning("SpineAnimationItem is null. animationName : {0} ", stateAttribute.Animations[0].AnimationName);
        }

        m_handled = true;
    }

    protected override bool OnUnhandledState(string stateName)
    {
        return m_handled;
    }

    protected override void OnStart()
    {
        this.Spine.state.ClearTracks();
    }

    /// <summary>
    /// These handlers are attached to the AnimationState after start, once its tracks have been
    /// cleared.
    /// </summary>
    protected override void OnStarted()
    {
        this.Spine.state.Start += HandleSpineAnimationStart;
        this.Spine.state.Complete += HandleSpineAnimationComplete;
        this.Spine.state.End += HandleSpineAnimationEnded;
        this.Spine.state.Event += HandleSpineEvent;
    }

    void HandleSpineAnimationStart(TrackEntry entry)
    {
        Lw.Debug("Animation '{0}' began.", entry.ToString());
    }

    /// <summary>
    /// Looping entries are ignored. A finished one-shot with no queued Next returns to idle, so a
    /// Target sequence ends in idle and a Loop sequence does not.
    /// </summary>
    void HandleSpineAnimationComplete(TrackEntry entry)
    {
        if (entry.loop == false)
        {
            this.Lw.Debug("Animation '{0}' complete.", entry.ToString());
            if (entry.Next == null)
            {
                ReturnToIdleState();   
            }
        }
    }

    void HandleSpineAnimationEnded(TrackEntry entry)
    {
        Lw.Debug("Animation '{0}' ended.", entry.ToString());
    }

    /// <summary>
    /// Effects are spawned before OnSpineEvent runs.
    /// </summary>
    protected virtual void HandleSpineEvent(TrackEntry entry, Spine.Event e)
    {
        HandleSpineEvent(e.String);
        OnSpineEvent(e.Data.Name, e.String);
    }
    
    protected abstract void OnSpineEvent(string key, string value);

    /// <summary>
    /// "prefab:Hit, prefab:Dust" spawns two prefabs and empty tokens are skipped. Any other type,
    /// or a token without ':', throws; the catch logs it, and the remaining tokens are skipped.
    /// </summary>
    void HandleSpineEvent(string param)
    {
        try
        {
            var tokens = param.Split(',');
            foreach (string tk in tokens)
            {
                string chunk = tk.Trim();

                if(string.IsNullOrEmpty(chunk)) continue;

                string[] words = chunk.Split(':');
                string type = words[0];
                string resName = words[1];

                if (type != "prefab")
                {
                    throw new System.ArgumentException("Unknown token type - " + type);
                }

                Transform root = null;

                if (FxRoot != null)
                {
                    root = FxRoot.transform;
                }
                else
                {
                    root = this.transform;
                }

                GameObject go = ResourceManager.Instantiate(resName, root);
                if (go == null)
                {
                    Log.Warning("Resource not found. (t:prefab {0})", resName);
                    continue;
                }

                go.SetActive(true);
                // Mirrors the spawned effect horizontally when the skeleton is flipped.
                if(this.m_spine.Skeleton.FlipX)
                {
                    Vector3 scale = go.transform.localScale;
                    scale.x = scale.x * -1f; 
                    go.transform.localScale = scale;
                }
            }
        }
        catch (System.Exception err)
        {
            Log.Warning(err.Message);
        }
    }
}
