/*
 * Shows one quest's current level row and pays out its gold reward. SetDataSource stores the quest
 * id and calls UpdateUI, which reads the player's quest progress and the level table.
 * OnNotifyReward pays the current level, advances the quest and redraws, and a locale change also
 * redraws.
 */
using UnityEngine;
using UnityEngine.Events;
using DorroNo;
using DataModel;

public class UCPanelQuest : XBehaviour
{
    public GameObject Reward;
    public GameObject Blank;

    public GameObject Complete;

    public UISprite SpriteIcon;

    public UILabel LabelGold;
    public UILabel LabelName;
    public UILocalizeText LabelCompleteName;

    int m_tid;
    UnityAction m_OnReward;

    protected override void OnInit()
    {
        AddEventListener(4701, HandleLocaleChanged);
    }

    protected override void OnRelease()
    {
        RemoveEventListeners();
    }

    public void SetDataSource(int tid, UnityAction onReward = null)
    {
        m_tid = tid;
        m_OnReward = onReward;
        UpdateUI();
    }

    public void OnNotifyReward()
    {
        // The claim is refused once Level exceeds MaxLevel, while Level equal to MaxLevel is still
        // claimable. With MaxLevel 5, a claim at level 5 pays level 5's gold and moves to 6, and
        // every later call returns here.
        PlayerQuest playerQuest = GameApp.User.FindPlayerQuest(m_tid);
        QuestData questData = FindData<QuestData>(m_tid);
        if (playerQuest.Level > questData.MaxLevel) return;
        int questLevelTID = TypeID.MakeQuestLevelTID(playerQuest.TID, playerQuest.Level);
        var levelData = FindData<QuestLevelData>(questLevelTID);

        // Gold and event 4402 apply only when the popup invokes its close callback. m_OnReward,
        // the level increment and the redraw run immediately, and levelData was read before the
        // increment, so the reward is the completed level's.
        ShopRewardPopup.Show(1000, (int)levelData.Gold, popup =>
        {
            GameApp.User.GameMoney += levelData.Gold;
            SendEvent(4402, new GameEventArgs { { "QuestTID", m_tid } });
        });

        if (m_OnReward != null)
            m_OnReward();

        playerQuest.Level++;
        playerQuest.isClear = false;
        UpdateUI();
    }

    void UpdateUI()
    {
        var playerQuest = GameApp.User.FindPlayerQuest(m_tid);

        // With no player quest, the panel is left as it was.
        if (playerQuest == null)
        {
            return;
        }
        var questData = FindData<QuestData>(m_tid);

        // At or past the last level the panel shows the clear name and "-" for gold, but the
        // reward button still follows isClear.
        if (playerQuest.Level >= questData.MaxLevel)
        {
            LabelCompleteName.key = questData.ClearNamekey;
            LabelCompleteName.value = Localization.Get(questData.ClearNamekey);

            LabelGold.text = "-";
            Reward.SetActive(playerQuest.isClear);
            Blank.SetActive(!playerQuest.isClear);

            Complete.SetActive(true);
            return;
        }


        int questLevelTID = TypeID.MakeQuestLevelTID(m_tid, playerQuest.Level);
        var levelData = FindData<QuestLevelData>(questLevelTID);

        if (levelData == null)
        {

            return;
        }
        string nameFormat = Localization.Get(questData.NameKey);
        // The localized name is a format string whose {0} receives the level's Params.
        LabelName.text = string.Format(nameFormat, levelData.Params.ToPriceString());

        LabelGold.text = levelData.Gold.ToPriceString();

        SpriteIcon.spriteName = levelData.Icon;
        Reward.SetActive(playerQuest.isClear);
        Blank.SetActive(!playerQuest.isClear);
    }

    private void HandleLocaleChanged(object sender, GameEventArgs e)
    {
        UpdateUI();
    }
}
