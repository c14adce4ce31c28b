/*
 * Shows the constellation prefab for the current stage and lights one star per collected star.
 * UpdateConstellation destroys any previous prefab and instantiates the one named by the stage's
 * linked StarData. UpdateStars then lights stars through the Constellation component on that
 * prefab. The panel fades out when a stage is hidden and back in when the next stage finishes
 * showing, at which point the prefab is rebuilt for that stage.
 */
using UnityEngine;
using DataModel;
using DorroNo;

public class ConstellationController : XBehaviour
{
    private UIPanel m_panel;
    private GameObject m_star;
    private Constellation m_constell;

    protected override void OnInit()
    {
        m_panel = GetComponent<UIPanel>();
        m_star = null;
    }

    void Start()
    {
        PlayerStage currentStage = GameApp.User.GetCurrentPlayerStage();
        UpdateConstellation(currentStage.TID);
        UpdateStars(currentStage.TID, currentStage.CollectedStarCount);

        m_panel.FadeTo(new TweenArg<float>(1.0f, null, 0, 0.3f, DG.Tweening.Ease.OutQuad, 1, null));

        // Opening this view clears the special-unit exchange notice and tells listeners to hide
        // its mark.
        if(GameApp.User.IsNoticeEnabled(NoticeItem.ExchangeSpecialUnit))
        {
            GameApp.User.DisableNotice(NoticeItem.ExchangeSpecialUnit);
            SendEvent(GameEventId.OnHideExchangeSpecialUnitMark);
        }

        // Listeners are added only after the first build in Start, so events raised before Start
        // are not handled here.
        AddEventListener(GameEventId.OnHideStage, HandleStageChanging);
        AddEventListener(GameEventId.OnShowStageFinished, HandleStageChanged);
        AddEventListener(GameEventId.OnStarCountChanged, HandleStarCountChanged);
    }

    protected override void OnRelease()
    {
        m_star = null;
    }

    private void HandleStageChanging(object sender, GameEventArgs e)
    {
        m_panel.FadeTo(new TweenArg<float>(0f, null, 0, 0.3f, DG.Tweening.Ease.OutQuad, 1, null));
    }

    private void HandleStageChanged(object sender, GameEventArgs e)
    {
        int stageTID = e.GetValue<int>("StageTID");
        UpdateConstellation(stageTID);            

        m_panel.FadeTo(new TweenArg<float>(1.0f, null, 0, 0.3f, DG.Tweening.Ease.OutQuad, 1, null));

        // A stage with no linked constellation leaves m_constell null, and nothing is lit.
        if(m_constell == null)
            return;

        PlayerStage currentStage = GameApp.User.GetCurrentPlayerStage();
        // All stars are cleared first so lit stars from the previous stage do not carry over;
        // stars 0 through CollectedStarCount-1 are then lit.
        m_constell.ResetStar();

        for (int i = 0; i < currentStage.CollectedStarCount; i++)
        {
            m_constell.ActiveStar(i);
        }
    }
    
    private void HandleStarCountChanged(object sender, GameEventArgs e)
    {
        int stageTID = e.GetValue<int>("StageTID");
        // The prefab is rebuilt on each star-count change, so every star is set again on a fresh
        // instance.
        UpdateConstellation(stageTID);
        if (m_constell == null)
            return;

        int starCount = e.GetValue<int>("Count");
        UpdateStars(stageTID, starCount);
    }

    private void UpdateConstellation(int stageTID)
    {
        if (m_star != null)
        {
            Destroy(m_star);
            m_star = null;
            m_constell = null;
        }

        StageData data = FindData<StageData>(stageTID);
        // A LinkStarTID of 0 means the stage has no constellation; the old prefab is already
        // destroyed, so the view stays empty.
        if (data == null || data.LinkStarTID == 0 )
            return;

        StarData starData = FindData<StarData>(data.LinkStarTID);
        if (starData == null )
            return;

        m_star = ResourceManager.Instantiate(starData.Prefab, this.transform);
        m_constell = m_star.GetComponent<Constellation>();
    }

    private void UpdateStars(int stageTID, int starCount)
    {
        StageData stageData = FindData<StageData>(stageTID);
        if (stageData == null)
            return;

        PlayerSpecialUnit unit = GameApp.User.FindPlayerSpecialUnit(stageData.SpecialUnitID);
        if (unit == null)
            return;

        // Once the stage's special unit has been exchanged, every star is shown whatever starCount
        // says.
        if(unit.IsExchanged)
        {
            if (m_constell != null)
            {
                m_constell.ActiveAllStar();
            }
        }
        else
        {
            PlayerStage currentStage = GameApp.User.GetCurrentPlayerStage();
            for (int count = 0; count < starCount; count++)
            {
                if (m_constell != null)
                {
                    m_constell.ActiveStar(count);
                }
            }            
            
            // When the count reaches the exchange threshold, for example 5 collected with 5
            // needed, the exchange mark is hidden and a notice is shown for 2.3 seconds.
            if(currentStage.GetStarCountForExchange() <= starCount)
            {
                SendEvent(GameEventId.OnHideExchangeSpecialUnitMark);
                GameNotice.Show(Localization.Get("SYS_ERR_STAR_CHANGE"), 2.3f);
            }
        }
    }
}
