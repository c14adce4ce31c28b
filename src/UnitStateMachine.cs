/*
 * Chooses the hero unit's looping Spine state from the current stage, the hero's groggy flag and
 * two local flags for fever and resting. It also sets the Spine playback speed from fever or the
 * equipped skin. Fever, rest, stage, groggy and event-stage events recompute the state after
 * updating any flag that applies. Fever, event-stage and skin events also recompute the speed, a
 * skin change also swaps the Spine skin, and Spine hit events are forwarded as a cell animation
 * event.
 */
using DorroNo;
using DataModel;

public class UnitStateMachine : SpineStateMachine
{
    public override string InitialIdleStateName
    {
        get { return EnumUnitState.Idle.ToString(); }
    }

    /// <summary>
    /// Each flag is set only by its begin and end events and read by
    /// ChangeLoopStateFromCurrentStage; UpdateSpineTimeScale also reads m_isFever.
    /// </summary>
    bool m_isFever = false;
    bool m_isRestHero = false;
    protected override void OnInit(IFiniteStateRegistrar registrar)
    {           
        registrar.Rigster(typeof(EnumUnitState));

        AddEventListener(EV.FeverBegan, HandleFeverBegan);
        AddEventListener(EV.FeverEnded, HandleFeverEnded);

        AddEventListener(EV.StageDiggingCompleted, HandleChangeStateFromStage);
        AddEventListener(EV.HeroGroggyBegan, HandleChangeStateFromStage);
        AddEventListener(EV.StageChanged, HandleChangeStateFromStage);
        AddEventListener(EV.HeroGroggyEnded, HandleChangeStateFromStage);

        AddEventListener(EV.RestHeroBegan, HandleRestHeroBegan);
        AddEventListener(EV.RestHeroEnded, HandleRestHeroEnded);

        AddEventListener(EV.SkinChanged, HandleSkinChanged);

        AddEventListener(EV.Event_Landrobotone_Enter, HandleEnterEventStage);
        AddEventListener(EV.Event_Landrobotone_Exit, HandleExitEventStage);
    }

    protected override void OnStarted()
    {
        base.OnStarted();

        if (GameApp.User == null)
            return;

        UpdateSpineTimeScale();
    }

    protected override void OnSpineEvent(string key, string value)
    {
        if (key == "hit")
        {
            SendEvent(EV.Cell_SpineAnimationEvent);
        }
    }

    void HandleEnterEventStage(object sender, GameEventArgs e)
    {
        ChangeLoopStateFromCurrentStage();
        UpdateSpineTimeScale();
    }

    void HandleExitEventStage(object sender, GameEventArgs e)
    {
        ChangeLoopStateFromCurrentStage();
        UpdateSpineTimeScale();
    }

    /// <summary>
    /// Checks conditions in priority order and returns the state it set. Completed digging gives
    /// LookFar (this check is skipped during an event stage), then Groggy, then resting gives
    /// LookFar, then Feaver, and otherwise Idle. Example: a groggy hero during fever gets Groggy.
    /// With no user it returns LookFar without changing state.
    /// </summary>
    public EnumUnitState ChangeLoopStateFromCurrentStage()
    {
        if (GameApp.User == null)
            return EnumUnitState.LookFar;

        if(GameApp.User.IsPlayingEventStage() == false)
        {
            var playerStage = GameApp.User.GetCurrentPlayerStage();
            if(playerStage.IsDiggingComplete)
            {
                ChangeState(EnumUnitState.LookFar);
                return EnumUnitState.LookFar;
            }            
        }

        if (GameApp.User.Hero.IsGroggy)
        {
            ChangeState(EnumUnitState.Groggy);
            return EnumUnitState.Groggy;
        }
        else if (m_isRestHero)
        {
            ChangeState(EnumUnitState.LookFar);
            return EnumUnitState.LookFar;
        }
        else if (m_isFever)
        {
            ChangeState(EnumUnitState.Feaver);
            return EnumUnitState.Feaver;
        }

        ChangeState(EnumUnitState.Idle);
        return EnumUnitState.Idle;
    }

    /// <summary>
    /// Fever forces normal speed. Otherwise speed is 1 plus the skin's AddSpeed, so an AddSpeed of
    /// 0.25 gives 1.25. If no SkinData matches the skin in use, the current scale is left as it is.
    /// </summary>
    void UpdateSpineTimeScale()
    {
        if (m_isFever)
        {
            Spine.timeScale = 1;
            return;
        }

        var data = FindData<SkinData>(GameApp.User.Hero.UsingSkinTID);
        if (data != null)
        {
            var timeScale = 1f + data.AddSpeed;
            Spine.timeScale = timeScale;
        }        
    }

    void HandleFeverBegan(object sender, GameEventArgs e)
    {
        // The flag must be set before the two calls below, since both of them read it.
        m_isFever = true;
        ChangeLoopStateFromCurrentStage();
        UpdateSpineTimeScale();
    }

    void HandleFeverEnded(object sender, GameEventArgs e)
    {
        m_isFever = false;
        ChangeLoopStateFromCurrentStage();
        UpdateSpineTimeScale();
    }

    /// <summary>
    /// Stage and groggy changes move the state only; playback speed is untouched.
    /// </summary>
    void HandleChangeStateFromStage(object sender, GameEventArgs e)
    {
        ChangeLoopStateFromCurrentStage();
    }

    void HandleRestHeroBegan(object sender, GameEventArgs e)
    {
        m_isRestHero = true;
        ChangeLoopStateFromCurrentStage();
    }

    void HandleRestHeroEnded(object sender, GameEventArgs e)
    {
        m_isRestHero = false;
        ChangeLoopStateFromCurrentStage();
    }

    /// <summary>
    /// 스킨 변경 요청
    /// </summary>
    void HandleSkinChanged(object sender, GameEventArgs e)
    {
        UpdateSpineTimeScale();

        var skinData = FindData<SkinData>(GameApp.User.Hero.UsingSkinTID);
        if (skinData != null)
        {
            Spine.Skeleton.SetSkin(skinData.SpineSkinName);
        }
    }
}
