/*
 * Shows the player's rank on a label, or "-" when no rank can be shown. Both ranking events read a
 * TitleRankingInfo under "Data"; the title-info handler shows "-" only for a zero score, while the
 * me-update handler also shows it for a zero rank. The object is hidden until the tutorial is
 * cleared, and Start asks a RankingManager, if one exists, to sync.
 */
using Protocol;
using UnityEngine;
using DorroNo;

public class UCHudMyRanking : XBehaviour {
    public UILabel labelRank;

    protected override void OnInit() {
        labelRank.text = "-";

        // The ranking listeners are added before the object may be deactivated below.
        AddEventListener(GameEvents.EVT_RANKING_ME_UPDATED, HandleUpdatedRankingMe);
        AddEventListener(GameEvents.EVT_RANKING_TITLE_INFO_UPDATED, HandleUpdatedTitleRankingInfo);

        if (!GameApp.User.IsClearTutorial()) {
            gameObject.SetActive(false);
            AddEventListener(GameEvents.EVT_COMPLETE_TUTORIAL, HandleClearTutorial);
        }
    }

    protected void Start() {
        var ranking = FindObjectOfType<RankingManager>();
        if (ranking != null) {
            ranking.SyncTitleRankingInfo();
        }
    }

    protected override void OnRelease() {
    }

    private void HandleUpdatedTitleRankingInfo(object sender, GameEventArgs e) {
        TitleRankingInfo data = (TitleRankingInfo)e["Data"];

        if (data.Me.Score == 0) {
            labelRank.text = "-";
        }
        else {
            labelRank.text = data.Me.Rank.ToString();
        }
    }

    private void HandleUpdatedRankingMe(object sender, GameEventArgs e) {
        TitleRankingInfo data = (TitleRankingInfo)e["Data"];
        Lw.Debug("HandleUpdatedRankingMe, Score: {0}, Rank: {1}", data.Me.Score, data.Me.Rank);

        // A rank of 0 counts as no rank here, so it shows as "-".
        if (data.Me.Score == 0 || data.Me.Rank == 0) {
            labelRank.text = "-";
        }
        else {
            labelRank.text = data.Me.Rank.ToString();
        }
    }

    private void HandleClearTutorial(object sender, GameEventArgs e) {
        gameObject.SetActive(true);
    }
}
