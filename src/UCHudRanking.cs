/*
 * Lights a notice mark on the ranking HUD button whenever the player's rank changes, and opens the
 * ranking board on tap. Before the tutorial is cleared, the button is hidden and only waits for
 * the clear event. That event shows the button, subscribes to both ranking events and re-lays out
 * the parent grid.
 */
using UnityEngine;
using DorroNo;

public class UCHudRanking : XBehaviour
{
    public GameObject notice;

    /// <summary>
    /// Last rank seen. It starts at 0, so the first update with a nonzero score and a rank other
    /// than 0 lights the notice.
    /// </summary>
    private int m_myRank;

    protected override void OnInit()
    {
        if (!GameApp.User.IsClearTutorial()) {
            gameObject.SetActive(false);
            AddEventListener(EventId.TutorialCleared, HandleTutorialClear);

        } else {
            AddEventListener(EventId.MyRankingUpdated, HandleMyRankingUpdated);
            AddEventListener(EventId.TitleRankingUpdated, HandleUpdatedTitleRankingInfo);
            notice.SetActive(false);
        }
    }

    protected override void OnRelease()
    {
    }

    public void OnNotifyButtonClick()
    {
        // Tapping counts as reading the notice, so the mark is cleared before the board opens.
        notice.SetActive(false);
		DlgRankingBoard.Show();
    }

    #region Event
    private void HandleTutorialClear(object sender, GameEventArgs e) {
        gameObject.SetActive(true);
        AddEventListener(EventId.MyRankingUpdated, HandleMyRankingUpdated);
        AddEventListener(EventId.TitleRankingUpdated, HandleUpdatedTitleRankingInfo);

        // Grid에 무언가 붙으니 Reposition 호출.
        UIGrid grid = GetComponentInParent<UIGrid>();
        if (grid != null) {
            grid.Reposition();
        }
    }

    private void HandleUpdatedTitleRankingInfo(object sender, GameEventArgs e)
    {
        TitleRankingInfo info = (TitleRankingInfo)e["Data"];
        // With a zero score the mark is hidden and the stored rank is left unchanged.
        if (info.Me.Score == 0) {
            notice.SetActive(false);
            return;
        }

        if (m_myRank != info.Me.Rank) {
            m_myRank = info.Me.Rank;
            notice.SetActive(true);
        }
    }

    private void HandleMyRankingUpdated(object sender, GameEventArgs e) {
        TitleRankingInfo titleRankingInfo = (TitleRankingInfo)e["Data"];
        MyRankingInfo info =  titleRankingInfo.Me;
        if (info.Score == 0) {
            notice.SetActive(false);
            return;
        }
			
        if (m_myRank != info.Rank) {
            m_myRank = info.Rank;
            notice.SetActive(true);
        }
    }
    #endregion
}
