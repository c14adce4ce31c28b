/*
 * Shows a ranking board dialog with the player's own name, medal counts, score and rank at the
 * top, and a scrollable grid of rank rows below. OnInit fills placeholders, finds the scene's
 * RankingManager, subscribes to two ranking events and requests a sync. Every refresh reads
 * m_manager.RankingInfo, so the manager must exist before any Setup method runs. The grid shows
 * either the around-me list or the top-ten list, chosen by toggles, and each switch or event
 * rebuilds it from scratch through RemoveChildrenAll, row creation and Reposition.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

/// <summary>
/// 랭킹 보드 팝업 창.
/// </summary>
public class DlgRankingBoard : EzDialog
{
    #region Exported variables
    public UILabel labelName;
    public UISprite spriteMyRank;
    public UILabel labelMyRank;
    public UILabel labelMyUnRank;
    public UILabel labelGold;
    public UILabel labelSilver;
    public UILabel labelBronze;
    public UILabel labelScore;
    public UIGrid grid;
    public UIScrollView scrollView;
    public GameObject changeNick;
    public UILabel labelNotice;
    #endregion Exported variables

    #region Private variables
    private RankingManager m_manager;
    /// <summary>
    /// False until the Top10 toggle turns on, so the event handlers rebuild the around-me list by
    /// default.
    /// </summary>
    private bool m_isTop10Toggled;
    #endregion Private variables

    #region public methods
    /// <summary>
    /// 팝업 창을 연다.
    /// </summary>
    /// <param name="closeListener">창이 닫히고 난 뒤 호출되는 이벤트 리스너.</param>
	public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgRankingBoard dlgRankingBoard = EzUI.OpenDialog<DlgRankingBoard>("CP_Ranking", closeListener);
        // The dialog takes no data; the empty table only triggers SetDataSource, which shows the
        // nickname-change button.
        dlgRankingBoard.SetDataSource(new Hashtable());
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        changeNick.SetActive(true);
    }

    public void OnClickChangeNick()
    {
        // The second argument is true only while the stored change count is zero. On a Yes result
        // the count, nickname and server-side payment are updated before the resync, so the
        // refreshed ranking can carry the new name.
        DlgChangeNick.Show(GameApp.User.NickName, GameApp.User.Statistics.NickNameChangeCount == 0, (dlg) =>
        {
            if (dlg.Result == EzDialog.DialogResult.Yes)
            {
                ++GameApp.User.Statistics.NickNameChangeCount;
                GameApp.User.NickName = ((DlgChangeNick)dlg).ChangedNickName;
                GameApp.User.ServerData.PayForChangeNickName();
                m_manager.SyncTitleRankingInfo();

                GameNotice.Show(Localization.Get("INFO_NICK_CHANGE_SUCCESS", true), 2.3f);
            }
        });
    }

    public void ToggleChanged(UIToggle sender)
    {
        // A toggle group also reports the toggle that turns off; only the one turning on gets
        // through, so each switch rebuilds the list once.
        if (!sender.value) return;
        // Routing is by GameObject name: any toggle not named exactly "Top10" selects the
        // around-me list.
        if (sender.name == "Top10")
        {
            m_isTop10Toggled = true;
            SetupTop10();
        }
        else
        {
            m_isTop10Toggled = false;
            SetupAroundMe();
        }
    }
    #endregion public methods

    #region override methods
    protected override void OnInit()
    {
        base.OnInit();
        labelNotice.SetActive(false);

        // These placeholders stay visible when no RankingManager is found, since SetupMyRanking
        // then never runs.
        labelName.text = "-";
        labelMyRank.text = "-";
        labelMyUnRank.text = "-";
        labelGold.text = "-";
        labelSilver.text = "-";
        labelBronze.text = "-";
        labelScore.text = "-";


        m_manager = FindObjectOfType<RankingManager>();

        // A ranking change refreshes the around-me list only and leaves a shown top-ten list as it
        // is; the info-changed event below refreshes whichever list is active.
        this.AddEventListener((int)ApplicationEvent.TitleRankingChanged, (sender, e) =>
        {
            SetupMyRanking();
            if (!m_isTop10Toggled)
                SetupAroundMe();
        });
        this.AddEventListener((int)ApplicationEvent.TitleRankingInfoChanged, (sender, e) =>
        {
            SetupMyRanking();
            if (m_isTop10Toggled)
                SetupTop10();
            else
                SetupAroundMe();
        });

        if (m_manager != null)
        {
            SetupMyRanking();
            // The header is filled from whatever info the manager holds now, then a sync is
            // requested; the grid is not built here and waits for an event handler or a toggle
            // change.
            m_manager.SyncTitleRankingInfo();
        }
        else
        {
            Lw.Error("RankingManager is null");
        }
    }

    #endregion override methods

    #region private methods
    /// <summary>
    /// 나의 랭킹 정보 갱신.
    /// </summary>
    private void SetupMyRanking()
    {
        //외부에서 랭킹매니저로 접근
        TitleRankingInfo titleRanking = m_manager.RankingInfo;
        MyRankingInfo myRanking = titleRanking.Me;

        labelName.text = myRanking.DisplayName;
        labelGold.text = myRanking.Gold.ToString();
        labelSilver.text = myRanking.Silver.ToString();
        labelBronze.text = myRanking.Bronze.ToString();
        labelScore.text = myRanking.Score.ToString();

        // A zero score counts as unranked: labelMyUnRank shows "-" with the plain medal.
        if (myRanking.Score == 0)
        {
            labelMyUnRank.SetActive(true);
            labelMyRank.SetActive(false);
            labelMyRank.text = "-";
            labelMyUnRank.text = "-";
            spriteMyRank.spriteName = "icon_medal";
        }
        else
        {
            // Ranks below 100 use labelMyRank and ranks of 100 or more use labelMyUnRank. For
            // example, rank 2 shows the silver medal, rank 57 the plain medal, and rank 150 goes
            // to labelMyUnRank with the sprite left as it was.
            int rankLimit = 100;
            labelMyRank.SetActive(myRanking.Rank < rankLimit);
            labelMyUnRank.SetActive(myRanking.Rank >= rankLimit);

            labelMyRank.text = myRanking.Rank.ToString();
            labelMyUnRank.text = myRanking.Rank.ToString();
            if (myRanking.Rank < rankLimit)
            {
                switch (myRanking.Rank)
                {
                    case 1:
                        spriteMyRank.spriteName = "icon_medal_gold";
                        break;
                    case 2:
                        spriteMyRank.spriteName = "icon_medal_silver";
                        break;
                    case 3:
                        spriteMyRank.spriteName = "icon_medal_bronze";
                        break;
                    default:
                        spriteMyRank.spriteName = "icon_medal";
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 드로어 전체 삭제.
    /// </summary>
    private void RemoveChildrenAll()
    {
        // Walks backwards because DestroyImmediate detaches each child at once, which shifts later
        // indices. Immediate destruction also keeps the removed rows out of the new layout built
        // in the same frame.
        for (int i = grid.transform.childCount - 1; i >= 0; --i)
        {
            Transform child = grid.transform.GetChild(i);
            GameObject.DestroyImmediate(child.gameObject);
        }
    }

    /// <summary>
    /// 주위 랭킹 설정.
    /// </summary>
    private void SetupAroundMe()
    {
        RemoveChildrenAll();
        // Builds one row per entry in list order; an empty list leaves the grid empty.
        var users = m_manager.RankingInfo.AroundMe;
        for (int i = 0; i < users.Count; ++i)
        {
            var userInfo = users[i];
            UCRankUserPanel.Create(grid,
                new UCRankUserPanel.DataSource
                {
                    Rank = userInfo.Rank,
                    Score = userInfo.Score,
                    UserNick = userInfo.DisplayName,
                    IsMe = userInfo.IsMe
                });
        }
        Reposition();
    }

    /// <summary>
    /// Top 10 설정.
    /// </summary>
    private void SetupTop10()
    {
        RemoveChildrenAll();
        // Same construction as SetupAroundMe, but from the top-ten list.
        var users = m_manager.RankingInfo.Top10;
        for (int i = 0; i < users.Count; ++i)
        {
            var userInfo = users[i];
            UCRankUserPanel.Create(grid,
                new UCRankUserPanel.DataSource
                {
                    Rank = userInfo.Rank,
                    Score = userInfo.Score,
                    UserNick = userInfo.DisplayName,
                    IsMe = userInfo.IsMe
                });
        }
        Reposition();
    }

    /// <summary>
    /// 정렬 업데이트.
    /// </summary>
    private void Reposition()
    {
        // Enables the scroll view and resets its scroll position before the grid lays out the new
        // rows.
        scrollView.enabled = true;
        scrollView.ResetPosition();
        grid.repositionNow = true;
        grid.Reposition();
    }
    #endregion private methods

    #region button clicked methods

    public void OpenRankingRewardInfo()
    {
        DlgRankingReward.Show();
    }
    #endregion button clicked methods
}
