/*
 * Drives the drill page, showing the current and next drill level with dig power, a skin bonus,
 * the gold and ore cost, and buttons to pay for the next level. UpdateUI reads the current level's
 * table row, then UpdateNextDrillInfo reads the next row and caches its cost in m_material.
 * LevelUp and UpdatePriceColor both check against that cache, so UpdateUI must run before a
 * level-up can be charged correctly. Start runs it once, and a successful level-up, a new skin, or
 * an ore or money event refreshes the display.
 */
using DG.Tweening;
using DataModel;
using HellTap.PlayFabSample;
using DorroNo;

using UnityEngine;
using UnityEngine.Assertions;

public class PageDrill : XBehaviour
{
   public DrillInfoInPage drillInfoNow;
   public DrillInfoInPage drillInfoNext;

   public UIButton ButtonLevelUp;
   public UIButton ButtonUpgrade;
   public UILabel LabelButtonLevelUp;
   public UILabel LabelButtonUpgrade;
   /// <summary>
   /// Shown only while the upgrade button is active, and only when the player can pay.
   /// </summary>
   public GameObject UpgradeMark;
   /// <summary>
   /// Activated once the drill reaches level 1100; next-level info is no longer refreshed then.
   /// </summary>
   public GameObject MaxNotice;

   public Transform ObjectTrans;
   public Transform FxTrans;

   public UISprite SpriteOre1;
   public UISprite SpriteOre2;
   public GameObject SpriteOreNoting1;
   public GameObject SpriteOreNoting2;
   public UILabel LabelOrePrice1;
   public UILabel LabelOrePrice2;
   public UILabel LabelMoneyPrice;
   public UILabel LabelCurrentLevel;
   public UILabel LabelNextLevel;

   public GameObject helpPopupL;
   public GameObject helpPopupR;

   /// <summary>
   /// Cost of the next level, filled by UpdateNextDrillInfo and read by LevelUp, UpdatePriceColor
   /// and HandleOreUpdated.
   /// </summary>
   UpgradeMaterials m_material = new UpgradeMaterials();

   /// <summary>
   /// Toggles a help popup through its UITweener; without one, the click does nothing.
   /// </summary>
   public void OnClickBonusHelp(GameObject popup) //보너스 아이콘 클릭시 필살기 정보 표기
   {
      UITweener tween = popup.GetComponent<UITweener>();
      if(tween!=null)
      {
         // Clearing first stops a hide callback left from an earlier close from firing after the
         // popup is reopened.
         tween.onFinished.Clear();
         if (popup.activeSelf)
         {
            tween.PlayReverse();
            // Closing plays the tween backwards and deactivates the popup only when it ends; the
            // callback removes itself so it runs once.
            EventDelegate callback = new EventDelegate(() => {
               tween.onFinished.Clear();
               popup.SetActive(false);
            });
            tween.onFinished.Add(callback);
         }
         else
         {
            popup.SetActive(true);
            tween.PlayForward();
         }
      }
   }

   /// <summary>
   /// Events 5802 and 5803 are sent only when LevelUp succeeds, so a refused or unaffordable level
   /// gets no effect.
   /// </summary>
   public void OnNotifyLevelUp()
   {
      if (LevelUp() == false)
      {
         return;
      }

      int id = 5802;
      var args = new GameEventArgs();
      args.Add("FxPos", FxTrans.position);
      args.Add("ObjectFxPos", ObjectTrans.position);
      this.SendEvent(id, args);
   }

   public void OnNotifyUpgrade()
   {
      if (LevelUp() == false)
      {
         return;
      }

      // Unlike 5802, this event carries only the object position.
      int id = 5803;
      var args = new GameEventArgs();
      args.Add("FxPos", ObjectTrans.position);
      this.SendEvent(id, args);
   }

   protected void Start()
   {
      // Event 5020 has the same effect as the level-up button.
      this.AddEventListener(5020, this.HandleTapButtonLevelUp); 
      this.AddEventListener(4303, this.HandleOreUpdated);
      this.AddEventListener(4001, this.HandleGameMoneyUpdated);

      this.AddEventListener(4106, this.HandleSkinAdded); // 스킨을 얻었을 때

      this.UpdateUI();
   }

   /// <summary>
   /// Each enable sends event 5806 with the object and effect positions; OnDisable sends 5807.
   /// </summary>
   protected void OnEnable()
   {
      {
         int id = 5806;
         var args = new GameEventArgs();
         args.Add("ObjectPos", this.ObjectTrans.position);
         args.Add("ObjectFxPos", this.FxTrans.position);
         this.SendEvent(id, args);
      }
   }

   protected void OnDisable()
   {
      int id = 5807;
      this.SendEvent(id);

      // Both help popups are hidden on disable, so the page reopens without them.
      if (helpPopupL.activeSelf)
      {
         helpPopupL.SetActive(false);
      }

      if (helpPopupR.activeSelf)
      {
         helpPopupR.SetActive(false);
      }
   }

   /// <summary>
   /// True only while the current tutorial is in the UPGRADE_DRILL phase; with no tutorial it is
   /// false.
   /// </summary>
   bool IsDrillUpgradeTutorial()
   {
      PlayerTutorial tutorial = GameApp.User.GetCurrentPlayerTutorial();
      if (tutorial == null)
      {
         return false;
      }

      return tutorial.GetPhaseCategory() == PhaseCategory.UPGRADE_DRILL;
   }

   /// <summary>
   /// Returns true after raising the level by one, and false when the drill is at level 1100 or the
   /// player cannot pay.
   /// </summary>
   bool LevelUp()
   {
      if (GameApp.User.Drill.Level == 1100)
      {
         DlgMessageBox.Show(Localization.Get("SYS_ERR_MAX_LEVEL"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE",
               NGUIText.Alignment.Center);
         return false;
      }

      // 튜토리얼 중에는 코인 무료로 드릴 업그레이드할 수 있도록 제공
      if (SROptions.kFreeLevelUp || IsDrillUpgradeTutorial())
      {
         GameApp.User.Drill.Level += 1;
         this.UpdateUI();

         LabelCurrentLevel.transform.DOScale(1.1f, 0.1f).OnComplete(() => LabelCurrentLevel.transform.localScale = Vector3.one);
         LabelNextLevel.transform.DOScale(1.1f, 0.1f).OnComplete(() => LabelNextLevel.transform.localScale = Vector3.one);
         return true;
      }

      // Gold, then each ore, are checked before anything is spent, so a refusal leaves money and
      // cargo untouched.
      if (PlayError.NotEnoughGameMoney(m_material.goldPrice))
      {
         return false;
      }

      if (PlayError.NotEnoughOres(m_material.ore1TID, m_material.ore1Count))
      {
         return false;
      }

      if (PlayError.NotEnoughOres(m_material.ore2TID, m_material.ore2Count))
      {
         return false;
      }

      // Costs come from m_material, which holds the next level's cost as last set by
      // UpdateNextDrillInfo.
      GameApp.User.GameMoney -= m_material.goldPrice;
      GameApp.User.Cargo.UseOre(m_material.ore1TID, m_material.ore1Count);
      GameApp.User.Cargo.UseOre(m_material.ore2TID, m_material.ore2Count);

      GameApp.User.Drill.Level += 1;
      this.UpdateUI();

      LabelCurrentLevel.transform.DOScale(1.1f, 0.1f).OnComplete(() => LabelCurrentLevel.transform.localScale = Vector3.one);
      LabelNextLevel.transform.DOScale(1.1f, 0.1f).OnComplete(() => LabelNextLevel.transform.localScale = Vector3.one);
      return true;
   }

   /// <summary>
   /// Refreshes the current-level panel, then the next-level panel unless the drill is at or past
   /// level 1100.
   /// </summary>
   void UpdateUI()
   {
      int drillLevelTID = TypeID.MakeDrillLevelTID(GameApp.User.Drill.Level);
      var drillLevelData = this.FindData<DrillLevelData>(drillLevelTID);

      LabelCurrentLevel.text = "Lv." + GameApp.User.Drill.Level;

      // The drill model follows the level table: the user's drill TID is set to the one listed for
      // the current level.
      if (GameApp.User.Drill.TID != drillLevelData.DrillTID)
      {
         GameApp.User.Drill.TID = drillLevelData.DrillTID;
      }

      var drillData = this.FindData<DrillData>(GameApp.User.Drill.TID);
      drillInfoNow.drillName.key = drillData.NameKey;
      drillInfoNow.drillName.value = Localization.Get(drillData.NameKey);

      int digPowerVal = Mathf.FloorToInt(drillLevelData.DigPower);

      drillInfoNow.abilityName.key = "TEXT_DRILL_DAMAGE";
      drillInfoNow.abilityName.value = Localization.Get("TEXT_DRILL_DAMAGE");

      int totalSkinCount = GameApp.User.Hero.GetOwningSkinCount();
      // The bonus is 15% of dig power per owned skin, rounded up; for example, dig power 7 with 1
      // skin gives ceil(1.05) = 2, and 0 skins give 0.
      int passiveBonusDamage = (Mathf.CeilToInt(digPowerVal * (totalSkinCount * 15 * 0.01f)));

      string abilityValue = ValueTypeEx.ToPriceString(digPowerVal);
      string bonusValue = ValueTypeEx.ToPriceString(passiveBonusDamage);
      drillInfoNow.abilityValue.text = abilityValue;
      drillInfoNow.passiveBonus.text = string.Format("+{0}", bonusValue);

      // At the cap the method returns before reading the row for the next level.
      if (GameApp.User.Drill.Level >= 1100)
      {
         MaxNotice.SetActive(true);
         return;
      }

      this.UpdateNextDrillInfo();
   }

   /// <summary>
   /// Reads the row for level + 1, shows its power, bonus, drill and price, and caches its cost for
   /// LevelUp.
   /// </summary>
   void UpdateNextDrillInfo()
   {
      int currDrillTID = GameApp.User.Drill.TID;
      int nextLevel = GameApp.User.Drill.Level + 1;
      int drillLevelTID_ = TypeID.MakeDrillLevelTID(nextLevel);

      var nextlevelData = this.FindData<DrillLevelData>(drillLevelTID_);
      LabelNextLevel.text = "Lv." + nextLevel;

      int digPowerVal = Mathf.FloorToInt(nextlevelData.DigPower);

      drillInfoNext.abilityName.key = "TEXT_DRILL_DAMAGE";
      drillInfoNext.abilityName.value = Localization.Get("TEXT_DRILL_DAMAGE");

      int totalSkinCount = GameApp.User.Hero.GetOwningSkinCount();
      int passiveBonusDamage = (Mathf.CeilToInt(digPowerVal * (totalSkinCount * 15 * 0.01f)));

      string abilityNextValue = ValueTypeEx.ToPriceString(digPowerVal);
      string bonusNextValue = ValueTypeEx.ToPriceString(passiveBonusDamage);

      drillInfoNext.abilityValue.text = abilityNextValue;
      drillInfoNext.passiveBonus.text = string.Format("+{0}", bonusNextValue);

      int drillTIDNext = nextlevelData.DrillTID;
      var drillData = this.FindData<DrillData>(drillTIDNext);

      LabelMoneyPrice.text = ValueTypeEx.ToPriceString(nextlevelData.Price);

      drillInfoNext.drillName.key = drillData.NameKey;
      drillInfoNext.drillName.value = Localization.Get(drillData.NameKey);
      drillInfoNext.icon.sprite2D = ResourceManager.LoadSprite(drillData.Icon);

      // Caching here is what makes the displayed price and the charged price the same.
      m_material.goldPrice = nextlevelData.Price;
      m_material.ore1TID = nextlevelData.Material1;
      m_material.ore2TID = nextlevelData.Material2;
      m_material.ore1Count = nextlevelData.ReqMaterial1Count;
      m_material.ore2Count = nextlevelData.ReqMaterial2Count;

      // A next level on the same drill shows the level-up label; a next level on a different drill
      // shows the upgrade label, and UpdatePriceColor enables only the matching button.
      if (currDrillTID == drillTIDNext)
      {
         LabelButtonLevelUp.SetActive(true);
         LabelButtonUpgrade.SetActive(false);
      }
      else
      {
         LabelButtonLevelUp.SetActive(false);
         LabelButtonUpgrade.SetActive(true);
      }

      this.UpdateOrePrice();
      this.UpdatePriceColor();
   }

   void UpdateOrePrice()
   {
      // A count of 0 means that ore slot is unused: a dash and the empty sprite are shown, and no
      // ore data is looked up.
      if (m_material.ore1Count == 0)
      {
         LabelOrePrice1.text = "-";
         SpriteOreNoting1.SetActive(true);
      }
      else
      {
         LabelOrePrice1.text = ValueTypeEx.ToPriceString(m_material.ore1Count);
         SpriteOre1.spriteName = this.FindData<OreData>(m_material.ore1TID).Icon;
         SpriteOreNoting1.SetActive(false);
      }

      if (m_material.ore2Count == 0)
      {
         LabelOrePrice2.text = "-";
         SpriteOreNoting2.SetActive(true);
      }
      else
      {
         LabelOrePrice2.text = ValueTypeEx.ToPriceString(m_material.ore2Count);
         SpriteOre2.spriteName = this.FindData<OreData>(m_material.ore2TID).Icon;
         SpriteOreNoting2.SetActive(false);   
      }
   }

   /// <summary>
   /// Marks each cost red when the player has too little and brown otherwise, then enables the
   /// visible button only if all three are affordable or kFreeLevelUp is set.
   /// </summary>
   void UpdatePriceColor()
   {
      bool canUpgrade = true;

      long currGameMoney = GameApp.User.GameMoney;
      if (currGameMoney < m_material.goldPrice)
      {
         LabelMoneyPrice.color = UIColors.Red;
         canUpgrade = false;
      }
      else
      {
         LabelMoneyPrice.color = UIColors.Brown;
      }

      // An unused ore slot needs 0 of its ore, so it never blocks the upgrade.
      int currOreCount = GameApp.User.Cargo.GetOresCountByTID(m_material.ore1TID);
      if (currOreCount < m_material.ore1Count)
      {
         LabelOrePrice1.color = UIColors.Red;
         canUpgrade = false;
      }
      else
      {
         LabelOrePrice1.color = UIColors.Brown;
      }

      int currOreCount2 = GameApp.User.Cargo.GetOresCountByTID(m_material.ore2TID);
      if (currOreCount2 < m_material.ore2Count)
      {
         LabelOrePrice2.color = UIColors.Red;
         canUpgrade = false;
      }
      else
      {
         LabelOrePrice2.color = UIColors.Brown;
      }

      if (LabelButtonLevelUp.gameObject.activeSelf)
      {
         if (SROptions.kFreeLevelUp)
         {
            ButtonLevelUp.isEnabled = true;
         }
         else
         {
            ButtonLevelUp.isEnabled = canUpgrade;
         }
      }

      if (LabelButtonUpgrade.gameObject.activeSelf)
      {
         if (SROptions.kFreeLevelUp)
         {
            ButtonUpgrade.isEnabled = true;
         }
         else
         {
            ButtonUpgrade.isEnabled = canUpgrade;
         }

         // UpgradeMark follows affordability alone, even while kFreeLevelUp keeps the button
         // enabled.
         UpgradeMark.SetActive(canUpgrade);         
      }
   }

   void HandleOreUpdated(object sender, GameEventArgs e)
   {
      int tid = e.GetValue<int>("OreTID");
      // Changes to other ores do not affect the cost, so they are skipped.
      if ((tid == m_material.ore1TID) || (tid == m_material.ore2TID))
      {
         this.UpdatePriceColor();
      }
   }

   void HandleGameMoneyUpdated(object sender, GameEventArgs e)
   {
      this.UpdatePriceColor();
   }

   void HandleTapButtonLevelUp(object sender, GameEventArgs e)
   {
      this.OnNotifyLevelUp();
   }

   void HandleSkinAdded(object sender, GameEventArgs e)
   {
      this.UpdateUI();
   }
}
