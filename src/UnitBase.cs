/*
 * Base for units that load a prefab by TID, instantiate it under this transform and fade it when
 * the game rule changes. Subclasses supply the asset name and react in OnLoaded. LoadAsset starts
 * a coroutine that unloads the previous model, resolves the path, loads asynchronously and
 * instantiates. The state machine is found lazily in children and cleared on unload, and fade
 * tweens are tagged with the instance ID so that unloading kills them.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using DorroNo;

public abstract class UnitBase : XBehaviour
{
    /// <summary>
    /// 캐릭터의 투명도를 FadeOut으로 처리하기 위해 필요한 UIPanel 을 정의함.
    /// </summary>
    public UIPanel Panel;

    private GameObject m_instance;
    private GameObject m_prefab;

    private SpineStateMachine m_stateMachine = null;
    private Coroutine m_loading = null;

    public Spine.Unity.SkeletonAnimation Animation
    {
        get
        {
            if (StateMachine == null) { return null; }
            return StateMachine.Spine;
        }
    }

    public Spine.Skeleton Skeleton
    {
        get
        {
            if (Animation == null) { return null; }
            return Animation.Skeleton;
        }
    }

    public SpineStateMachine StateMachine
    {
        get
        {
            if (m_stateMachine == null)
            {
                // While the field is null, each access searches the children again, inactive ones
                // included. UnloadAsset clears it so that the next model's state machine is found.
                m_stateMachine = GetComponentInChildren<SpineStateMachine>(includeInactive: true);
            }
            return m_stateMachine;
        }
    }

    public int TID { get; private set; }

    // Overrides
    protected override void OnInit()
    {
    }

    protected override void OnRelease()
    {
        UnloadAsset();
    }

    protected virtual void OnStart()
    {
    }

    // Unity event functions
    protected void Start()
    {
        // Rule's event
        AddEventListener(ET_GAMERULE_CHANGING, OnGameRuleStageChanging);
        AddEventListener(ET_GAMERULE_CHANGED, OnGameRuleStageChanged);

        // OnStart runs after the rule listeners are added, so subclasses can register their own
        // listeners there.
        OnStart();
    }

    /// <summary>
    /// 지정한 위치로 캐릭터를 이동 시킴.
    /// </summary>
    /// <param name="target">이동할 로컬 좌표</param>
    protected virtual void WalkTo(Vector3 target)
    {
        // Only units whose state machine is a UnitStateMachine walk; for others the call does
        // nothing. The move always takes 1.5 s, whatever the distance.
        if (StateMachine is UnitStateMachine)
        {
            var stateMachine = StateMachine as UnitStateMachine;
            stateMachine.ChangeState<EnumUnitState>(EnumUnitState.Walk);

            transform.DOLocalMove(target, 1.5f)

                // 목표 도달시 OnWalkComplete 호출
                .OnComplete(() => { OnWalkComplete(); });
        }
    }

    protected virtual void OnWalkComplete()
    {
    }

    protected virtual void OnGameRuleStageChanging(object sender, GameEventArgs e)
    {
        FadeTo(0f, 0.2f);
    }

    protected virtual void OnGameRuleStageChanged(object sender, GameEventArgs e)
    {
        FadeTo(1f, 0.2f, Ease.InQuad);
    }

    protected abstract string GetAssetName(int TID);
    protected abstract void OnLoaded(GameObject instance);

    public void FadeTo(float toValue, float duration = 0.5f, Ease easing = Ease.OutQuad, float? fromValue = null)
    {
        if (Skeleton != null)
        {
            // With no fromValue, the tween starts from the skeleton's current alpha.
            var startValue = fromValue == null ? Skeleton.A : fromValue.Value;

            // The setter reads Skeleton again on each step, so once the model is unloaded the step
            // does nothing. The instance ID set on the tween lets UnloadAsset kill every fade
            // started here.
            DOTween.To(
                value => { var skeleton = Skeleton; if (skeleton != null) { skeleton.A = value; } },
                startValue,
                toValue,
                duration
            ).SetId(GetInstanceID()).SetEase(easing);
        }

        // Fade UIPanel
        if (Panel != null)
        {
            // The panel fades to the same target, with the same duration and easing, alongside the
            // skeleton.
            Panel.FadeTo(new TweenArg<float>(toValue, null, 0f, duration, easing));
        }
    }

    private void UnloadAsset()
    {
        m_stateMachine = null;
        DOTween.Kill(GetInstanceID());
        if (m_instance != null)
        {
            Destroy(m_instance);
            m_instance = null;
        }
        if (m_prefab != null)
        {
            m_prefab = null;
        }
    }

    private IEnumerator CoLoadAsset(string assetName)
    {
        // Unloading first means that a failed path lookup or a missing asset leaves no model at
        // all, not the old one.
        UnloadAsset();

        string assetPath = PathEx.Lookup(assetName);
        if (assetPath == null)
        {
            Log.Warning("File path not found, '{0}'", assetName);
            yield break;
        }

        var req = Resources.LoadAsync<GameObject>(assetPath);
        // Polls once per frame until the asynchronous load completes.
        while (!req.isDone)
        {
            yield return null;
        }

        m_prefab = (GameObject)req.asset;
        if (m_prefab != null)
        {
            m_instance = (GameObject)Instantiate(m_prefab, transform);
            if (m_instance != null)
            {
                OnLoaded(m_instance);
            }
        }
        else
        {
            Log.Warning("[UnitBase.LoadAsset] Asset not found.", assetName);
        }
    }

    protected void LoadAsset(int unitTID)
    {
        // A repeated TID is ignored. TID is stored before any load starts, so a request for the
        // same TID is skipped even if the earlier load produced no model.
        if (TID == unitTID) { return; }

        TID = unitTID;
        if (m_loading != null) { StopCoroutine(m_loading); m_loading = null; }
        // TID 0 means no unit: any pending load has already been stopped, and the current model is
        // removed.
        if (TID == 0)
        {
            UnloadAsset();
            return;
        }

        string assetName = GetAssetName(TID);
        // An unknown or empty asset name stops here, leaving the previous model in place while TID
        // already holds the new value.
        if (string.IsNullOrEmpty(assetName)) { return; }

        // If a previous load has not finished, that coroutine has been stopped above, so only
        // the latest request produces a model.
        m_loading = StartCoroutine(CoLoadAsset(assetName + ".prefab"));
    }
}
