/*
 * Shows the current stage's constellation and how many of its stars are collected out of the
 * amount needed for an exchange, and reveals the exchange button once that amount is reached.
 * UpdateStageInfo reloads the stage, limits, name and texture on start and on stage changes, while
 * star-count events for the same stage only update the counter.
 */
using DataModel;
using UnityEngine;
using DorroNo;

public class UCStarGathering : XBehaviour
{
    public UITexture ConstellationTexture;
    public UILocalizeText LabelConstellationName;
    public UILabel LabelConstellationCollectionState;

    public UIButton button;

    /// <summary>
    /// TID of the stage whose stars are shown; star-count events for any other stage are ignored.
    /// </summary>
    int m_stageTID;
    int m_starCur;
    int m_starMax;

    protected void Start()
    {
        AddEventListener((int) GameEvents.StarCountChanged, HandleStarCountChanged);
        AddEventListener((int) GameEvents.ActiveStageChanged, HandleActiveStageChanged);
        UpdateStageInfo();
    }

    private void HandleStarCountChanged(object sender, GameEventArgs e)
    {
        int stageTID = e.GetValue<int>("StageTID");
        if (m_stageTID != stageTID)
            return;

        // The count is capped at the exchange amount; for example, 14 stars with a maximum of 10
        // shows "10/10".
        m_starCur = Mathf.Min(m_starMax, e.GetValue<int>("Count"));
        UpdateCollectionStateLabel();
    }

    private void HandleActiveStageChanged(object sender, GameEventArgs e)
    {
        UpdateStageInfo();
    }

    private void UpdateStageInfo()
    {
        var stage = GameApp.User.GetCurrentPlayerStage();

        var stageData = this.FindData<DataModel.StageData>(stage.TID);

        m_stageTID = stage.TID;
        m_starMax = stage.GetStarCountForExchange();
        m_starCur = stage.CollectedStarCount;
        // A missing StarData leaves the previous name and texture in place, but the counter is
        // still refreshed.
        var starData = this.FindData<DataModel.StarData>(stageData.LinkStarTID);
        if (starData != null)
        {
            LabelConstellationName.key = starData.NameKey;
            LabelConstellationName.value = Localization.Get(starData.NameKey);
            ConstellationTexture.mainTexture = ResourceManager.LoadTexture(starData.Texture);
        }
        UpdateCollectionStateLabel();
    }

    private void UpdateCollectionStateLabel()
    {
        LabelConstellationCollectionState.text = string.Format("{0}/{1}", m_starCur, m_starMax);

        // The button appears only when collected stars reach the maximum.
        var enabled = m_starMax <= m_starCur;
        button.SetActive(enabled);
    }
}
