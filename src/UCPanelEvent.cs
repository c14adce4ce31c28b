/*
 * Displays one event entry. SetDataSource copies the row's title, icons, reward and target count
 * plus the current progress into fields, and UpdateUI renders them, again on every locale change.
 * A reward button replaces a blank one once progress reaches the target.
 */
using UnityEngine;
using DorroNo;

public class UCPanelEvent : XBehaviour
{
    public GameObject Complete;
    public GameObject ButtonReward;
    public GameObject ButtonRewardBlank;
    public UISprite SpriteIcon;
    public UISprite RewardIcon;
    public UILabel LabelTitle;
    public UILabel LabelCount;
    public UILabel LabelReward;

    private int m_tid;
    private string m_titleName;
    private string m_iconName;
    private int m_rewardTID;
    private int m_rewardCount;
    private int m_maxCount;
    private int m_curCount;

    private UnityEngine.Events.UnityAction m_OnReward = null;
    
    /// <summary>
    /// May run before Start; UpdateUI runs here and again in Start, so the panel always renders
    /// from whatever fields are set at that moment.
    /// </summary>
    public void SetDataSource(DataModel.EventTapData eventInfo, int curCount, UnityEngine.Events.UnityAction onReward = null)
    {
        m_tid = eventInfo.TID;
        m_titleName = eventInfo.EventTitle;
        m_iconName = eventInfo.Icon;

        m_rewardTID = eventInfo.RewardTID;
        m_rewardCount = eventInfo.RewardCount;
        m_maxCount = eventInfo.MaxCount;
        m_curCount = curCount;

        m_OnReward = onReward;

        UpdateUI();
    }

    private void Start()
    {
        AddEventListener(GameEvent.LocaleChanged, HandleLocaleChanged);
        UpdateUI();
    }

    private void UpdateUI()
    {
        var title = Localization.Get(m_titleName);
        // The localized title is used as a format string with the target count, passed through
        // ToPriceString, as its first argument.
        LabelTitle.text = string.Format(title, ValueTypeEx.ToPriceString(m_maxCount));
        SpriteIcon.spriteName = TypeID.GetIconName(m_rewardTID);
        RewardIcon.spriteName = m_iconName;
        LabelCount.text = m_curCount.ToString();

        // Reward text is the item name, "x", then the count, such as a name followed by x5.
        string rewardTxt = TypeID.GetItemName(m_rewardTID) + "x" + m_rewardCount.ToString();
        LabelReward.text = rewardTxt;

        // Complete once progress reaches the target: 10 of 10 shows ButtonReward, 9 of 10 shows
        // ButtonRewardBlank.
        bool isComplete = m_curCount >= m_maxCount;

        ButtonReward.SetActive(isComplete);
        ButtonRewardBlank.SetActive(!isComplete);
    }

    public void OnNotifyReward()
    {
        // Marks the reward on the server data and notifies the caller; the list rebuild depends
        // on a separate UpdateEventQuest event.
        GameApp.User.ServerData.SetEventQuestRewarded(m_tid);
        if (m_OnReward != null)
            m_OnReward();
    }

    private void HandleLocaleChanged(object sender, GameEventArgs e)
    {
        UpdateUI();
    }
}
