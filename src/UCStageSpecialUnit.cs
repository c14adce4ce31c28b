/*
 * Shows and levels up the current stage's special unit, paying with that stage's collected stars.
 * UpdateUI takes the unit ID from the stage's StageData and shows the level, button state, star
 * price and owned stars. It then fills the constellation name and the two ore bonuses. UpdateUI
 * reruns on start, after each level-up, and on stage-change, star-count and exchange events.
 * Enabling and disabling the panel send UISetArea and UIRemoveArea events with fixed object and
 * effect positions. The Ability class groups the icon, lock and labels for one ore bonus row.
 */
using UnityEngine;
using DG.Tweening;
using DorroNo;
using DataModel;

[System.Serializable]
public class Ability
{
    public UISprite Icon;
    public UISprite Lock;
    public UILocalizeText Label;
    public UILabel LabelValue;

    public void SetLabel(string key)
    {

    }

    public void SetLabelValue(string key)
    {

    }
}

public class UCStageSpecialUnit : XBehaviour
{
    public Ability Ability1;
    public Ability Ability2;

    public UIButton button;

    public UILocalizeText LabelConstellationName;

    public UILocalizeText LabelButtonLevelUp;
    public UILabel LabelLevel;
    public UILabel LabelPriceStar;
    public UILabel LabelOwnedStar;

    private int m_price = 0;
    private int m_unitTID = 0;
    /// <summary>
    /// Both label tweens are tagged with this instance's ID, so DOTween.Kill stops this panel's
    /// pulses without touching other tweens.
    /// </summary>
    private int m_tweenID;

    /// <summary>
    /// Fixed positions sent with UISetArea on enable and with the build effect on level-up.
    /// </summary>
    Vector3 ObjectFxPosition = new Vector3(-0.323f, 0.203f, 0);
    Vector3 ObjectPosition = new Vector3(-0.323f, 0.291f, 0);

    protected void OnEnable()
    {
        var id = (int)GameEvents.UISetArea;
        GameEventArgs e = new GameEventArgs();
        e.Add("ObjectPos", ObjectPosition);
        e.Add("ObjectFxPos", ObjectFxPosition);
        SendEvent(id, e);
    }

    protected void OnDisable()
    {
        {
            var id = (int)GameEvents.UIRemoveArea;
            SendEvent(id);
        }
    }

    protected void Start()
    {
        m_tweenID = GetInstanceID();

        AddEventListener((int)GameEvents.ActiveStageChanged, HandleActiveStageChanged);
        AddEventListener((int)GameEvents.StarCountChanged, HandlStarCountChanged);
        AddEventListener((int)GameEvents.ExchageStar, HandleUnitExchanged);

        UpdateUI();
    }

    public void OnNotifyButtonLevelUp()
    {
        var player = GameApp.User.FindPlayerSpecialUnit(m_unitTID);
        // Level 50 is the cap for special units; the message box replaces the purchase.
        if (player.Level == 50)
        {
            DlgMessageBox.Show(Localization.Get("SYS_ERR_MAX_LEVEL"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
            return;
        }

        var currentStage = GameApp.User.GetCurrentPlayerStage();
        // Stars are checked and spent on the current player stage, using the m_price cached by the
        // last UpdateUI.
        if (PlayError.NotEnoughStageStar(currentStage.TID, m_price))
        {
            return;
        }

        currentStage.UseStar(m_price);

        LevelUp(1);
        UpdateUI();
    }

    private void SendUIFxTrans()
    {
        var id = (int)GameEvents.UIBuildFX;
        GameEventArgs e = new GameEventArgs();
        e.Add("FxPos", ObjectFxPosition);
        e.Add("ObjectFxPos", ObjectPosition);
        SendEvent(id, e);
    }

    private void LevelUp(int value)
    {
        var player = GameApp.User.FindPlayerSpecialUnit(m_unitTID);
        // The new level is clamped to the range 1 to 100; for example, level 49 plus 1 gives 50.
        var revisionValue = Mathf.Clamp(player.Level + value, 1, 100);
        player.Level = revisionValue;

        DOTween.Kill(m_tweenID);
        // Both the level and owned-star labels pulse to 1.1 over 0.1 seconds, then snap back to
        // scale one.
        LabelLevel.transform.DOScale(1.1f, 0.1f).SetId(m_tweenID).OnComplete(() => { LabelLevel.transform.localScale = Vector3.one; });
        LabelOwnedStar.transform.DOScale(1.1f, 0.1f).SetId(m_tweenID).OnComplete(() => { LabelOwnedStar.transform.localScale = Vector3.one; });

        SendUIFxTrans();
        // Refreshes only the ore bonuses; OnNotifyButtonLevelUp calls UpdateUI right after for the
        // rest.
        UpdateUnitInfo();
    }


    private void UpdateUI()
    {
        var stageData = this.FindData<DataModel.StageData>(GameApp.User.CurrentStageTID);
        if (stageData == null)
            return;

        m_unitTID = stageData.SpecialUnitID;
        var player = GameApp.User.FindPlayerSpecialUnit(m_unitTID);
        // Without a player record for the unit nothing is updated, including the constellation and
        // ore rows.
        if (player == null) return;

        LabelLevel.text = string.Format("Lv.{0}", player.Level);
        // At level 50 or more, the button is disabled and no price is looked up, so m_price keeps
        // its last value.
        if (player.Level >= 50)
        {
            button.isEnabled = false;
            LabelButtonLevelUp.value = "MAX";
            LabelPriceStar.text = "-";
        }
        else
        {
            var unitData = this.FindData<DataModel.UnitData>(m_unitTID);
            LabelButtonLevelUp.key = "BTN_LEVEL_UP";
            LabelButtonLevelUp.value = Localization.Get("BTN_LEVEL_UP");
            // A missing UnitData, cost row or player stage returns after the button text is set,
            // skipping the later labels, constellation and ore rows.
            if (unitData == null)
            {
                return;
            }

            // The cost row is keyed by the unit TID and the next level, and that row is passed
            // with the unit's tier to GetTierLevelUpCost.
            var tid = TypeID.MakeLevelUpCostTID(unitData.TID, player.Level + 1);
            var costeData = this.FindData<DataModel.UnitLevelUpCostTable>(tid);
            if (costeData == null) return;

            m_price = (int)TypeID.GetTierLevelUpCost(costeData, unitData.Tier);
            // Formatted with the current culture's group separators; for example, 12500 shows as
            // 12,500 under an English culture.
            LabelPriceStar.text = m_price.ToString("N0", System.Globalization.NumberFormatInfo.CurrentInfo);

            var currentStage = GameApp.User.GetCurrentPlayerStage();
            if (currentStage == null) return;

            LabelOwnedStar.text = currentStage.CollectedStarCount.ToString();

            // The button is enabled only when owned stars cover the price; too few stars also turn
            // the price red.
            var avaliable = currentStage.CollectedStarCount >= m_price;
            if (avaliable)
            {
                LabelPriceStar.color = Color.white;
            }
            else
            {
                LabelPriceStar.color = new Color(0.97f, 0.13f, 0.17f);
            }
            button.isEnabled = avaliable;
        }

        UpdateConstellation();
        UpdateUnitInfo();
    }

    private void UpdateConstellation()
    {
        var unitData = this.FindData<DataModel.UnitData>(m_unitTID);
        if (unitData != null)
        {
            LabelConstellationName.key = unitData.NameKey;
            LabelConstellationName.value = Localization.Get(unitData.NameKey);
        }
    }

    private void UpdateUnitInfo()
    {
        // The SpecialUnitData row is keyed by an ID derived from the unit TID, and both ore rows
        // must exist or the ability rows stay unchanged.
        int stagedUnitID = TypeID.MakeSpecialUnitTID(m_unitTID);
        var stagedUnitData = this.FindData<DataModel.SpecialUnitData>(stagedUnitID);
        if (stagedUnitData == null) return;

        var oreData1 = this.FindData<DataModel.OreData>(stagedUnitData.OreTID1);
        if (oreData1 == null) return;

        var oreData2 = this.FindData<DataModel.OreData>(stagedUnitData.OreTID2);
        if (oreData2 == null) return;

        Ability1.Icon.spriteName = oreData1.Icon;
        Ability2.Icon.spriteName = oreData2.Icon;

        var unitData = GameApp.User.FindPlayerSpecialUnit(m_unitTID);

        // Each bonus grows linearly with level; for example, OreBonus1 of 3 at level 10 gives 30.
        int ore1 = stagedUnitData.OreBonus1 * unitData.Level;
        int ore2 = stagedUnitData.OreBonus2 * unitData.Level;

        var localeAdd = "TEXT_ORE_ADD";
        Ability1.Label.key = localeAdd;
        Ability1.Label.value = Localization.Get(localeAdd);
        Ability2.Label.key = localeAdd;
        Ability2.Label.value = Localization.Get(localeAdd);

        Ability1.LabelValue.text = string.Format("+{0}", ore1.ToPriceString());
        Ability2.LabelValue.text = string.Format("+{0}", ore2.ToPriceString());
    }

    private void HandleActiveStageChanged(object sender, GameEventArgs e)
    {
        UpdateUI();
    }

    private void HandlStarCountChanged(object sender, GameEventArgs e)
    {
        UpdateUI();
    }

    private void HandleUnitExchanged(object sender, GameEventArgs e)
    {
        UpdateUI();
    }

    void HandleLocaleChanged(object sender, GameEventArgs e)
    {
        Ability1.Label.ApplyFont();
        Ability2.Label.ApplyFont();
    }
}
