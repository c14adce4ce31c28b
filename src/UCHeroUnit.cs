/*
 * Shows the hero's level and abilities and handles paid level-ups with game money, plus a
 * skin-shop button that stays locked until the tutorial is cleared. UpdateHeroInfo refreshes the
 * labels from the HeroData row for the hero's LevelTID, then UpdateGoldPrice caches the cost and
 * enables the level-up button only when the player can afford it. Money-change events rerun just
 * the price step. A level-up deducts the cached cost, calls the hero's LevelUp, plays a scale
 * pulse and a build effect, then refreshes everything. On enable, once the tutorial is cleared,
 * the skin-shop button unlocks with an effect and a shake.
 */
using UnityEngine;
using DG.Tweening;
using DorroNo;
using DataModel;

public class UCHeroUnit : DorroNo.XBehaviour
{
    /// <summary>
    /// Cost of the next level, set by UpdateGoldPrice; it keeps its old value at level 1200 or
    /// above or when data is missing, and that value is what a level-up deducts.
    /// </summary>
    private long m_price = 0;

    public Transform ObjectFxTrans;
    public Transform FxTrans;

    public UIButton buttonLevelUp;
    public UIButton buttonSkinShop;
    public UIButton buttonDisabledSkinShop;

    public GameObject skinshopCheckMark;

    public UILabel LabelLevel;
    public UILabel LabelLevelUpCost;
    public UILabel LabelButtonLevelUp;
    public UILabel LabelAbility1;
    public UILabel LabelAbility2;
    public UILabel LabelAbility3;

    public void OnNotifyDisabledButtonClick()
    {
        NoticeManager.Show(Localization.Get("SYS_ERR_USE_ITEM_IN_TUTORIAL"));
    }

    public void OnNotifyButtonSkin()
    {
        DlgSkinShop.Show(null);
    }

    public void OnNotifyButtonLevelUp()
    {
        // Level 1200 is the cap; the message box replaces the purchase.
        if (GameApp.User.Hero.Level == 1200)
        {
            DlgMessageBox.Show(Localization.Get("SYS_ERR_MAX_LEVEL"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
            return;
        }

        if(PlayError.NotEnoughGameMoney(m_price))
        {
            return;
        }

        // Money is deducted before LevelUp, and UpdateHeroInfo afterwards recomputes m_price for
        // the new LevelTID.
        GameApp.User.GameMoney -= m_price;
        LevelUp();
        UpdateHeroInfo();
    }

    protected override void OnInit()
    {
        UpdateHeroInfo();

        AddEventListener((int)GameEvents.GameMoneyCurrencyChamged, UpdateGameMoney);

        // Before the tutorial is cleared, the real skin-shop button is disabled and the
        // disabled-skin-shop button takes clicks, which OnNotifyDisabledButtonClick answers with a
        // notice.
        if (!GameApp.User.IsClearTutorial())
        {
            buttonSkinShop.isEnabled = false;
            buttonDisabledSkinShop.isEnabled = true;
            skinshopCheckMark.SetActive(false);
        }
    }

    protected void OnEnable()
    {
        ActiveAction();
    }



    /// <summary>
    /// After the first successful run buttonSkinShop is enabled, so the isEnabled check returns
    /// early and the effect and shake do not repeat on later enables.
    /// </summary>
    private void ActiveAction()
    {
        if (!this.gameObject.activeSelf) return;
        if (!GameApp.User.IsClearTutorial()) return;
        if (buttonSkinShop.isEnabled) return;

        buttonSkinShop.isEnabled = true;
        buttonDisabledSkinShop.isEnabled = false;
        skinshopCheckMark.SetActive(true);

        {
            var id = (int)GameEvents.UIButtonFX;
            GameEventArgs e = new GameEventArgs();
            e.Add("FxPos", buttonSkinShop.transform.position);
            SendEvent(id, e);
        }

        // Shakes the scale for 0.5 seconds, then forces localScale back to one so no distortion
        // remains.
        transform.DOShakeScale(0.5f, 0.4f, 8, 90).OnComplete(() => { transform.localScale = Vector3.one; });
    }
    private void LevelUp()
    {
        GameApp.User.Hero.LevelUp();

        // DOKill stops any pulse still running from a quick earlier level-up before the new 1.1
        // scale pulse starts.
        LabelLevel.transform.DOKill();
        LabelLevel.transform.DOScale(1.1f, 0.1f).OnComplete(() => { LabelLevel.transform.localScale = Vector3.one; });
        {
            var id = (int)GameEvents.UIBuildFX;
            GameEventArgs e = new GameEventArgs();
            e.Add("FxPos", FxTrans.position);
            e.Add("ObjectFxPos", ObjectFxTrans.position);
            SendEvent(id, e);
        }
    }
    private void UpdateHeroInfo()
    {
        var player = GameApp.User.Hero;
        LabelLevel.text = string.Format("Lv.{0}", player.Level);
        // At the cap the button shows MAX and is disabled; UpdateGoldPrice then returns at once,
        // so nothing re-enables it.
        if (player.Level >= 1200)
        {
            LabelButtonLevelUp.text = "MAX";
            LabelLevelUpCost.text = "-";
            buttonLevelUp.isEnabled = false;
        }

        int uniqueID = GameApp.User.Hero.LevelTID;
        var heroData = this.FindData<DataModel.HeroData>(uniqueID);
        if (heroData != null)
        {
            int damage = Mathf.FloorToInt(heroData.TouchDamage);
            LabelAbility1.text = damage.ToPriceString();
            LabelAbility2.text = heroData.Stamina.ToPriceString();
            LabelAbility3.text = string.Format("{0}~{1}", heroData.MinFindingOre, heroData.MaxFindingOre);
        }

        UpdateGoldPrice();
    }

    private void UpdateGoldPrice()
    {
        if (GameApp.User.Hero.Level >= 1200) return;

        var heroData = this.FindData<DataModel.HeroData>(GameApp.User.Hero.LevelTID);
        if (heroData == null)
            return;

        m_price = heroData.LevelUpCost;
        LabelLevelUpCost.text = m_price.ToPriceString();

        // When money is short, the cost label turns red and the button is disabled; for example, a
        // cost of 500 with 499 money disables it.
        var enabled = GameApp.User.GameMoney >= m_price;
        if (enabled)
        {
            LabelLevelUpCost.color = Color.white;
        }
        else
        {
            LabelLevelUpCost.color = new Color(0.97f, 0.13f, 0.17f);
        }
        buttonLevelUp.isEnabled = enabled;
    }

    private void UpdateGameMoney(object sender, GameEventArgs e)
    {
        UpdateGoldPrice();
    }
}
