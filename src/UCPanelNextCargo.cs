/*
 * Previews the cargo tier one TID above the one in use and performs the upgrade to it. Start and
 * CARGO_CHANGED recompute m_cargoTID and redraw everything. Material and money changes only
 * recolour the costs and toggle the button. A button tap raises ON_TAP_UPGRADE_CARGO, which this
 * component itself handles by calling UpgradeCargo. UpgradeCargo stops at the maximum tier. It
 * grants the tier free in the debug option or the cargo tutorial; otherwise it checks the money
 * and both ores before deducting them and setting the new TID and capacity.
 */
using DorroNo;

    /// <summary>
    /// 하역장 업글 오른쪽 패널(초소형 창고 2레벨)
    /// </summary>
    public class UCPanelNextCargo : XBehaviour 
    {
        public UIButton button;

        public UnityEngine.GameObject MaxNotice;
        public UnityEngine.GameObject UpgradeMark;
        public UnityEngine.GameObject OreNothing1;
        public UnityEngine.GameObject OreNothing2;

        public UI2DSprite CargoImage;

        public UISprite SpriteOre1;
        public UISprite SpriteOre2;

        public UILabel LabelOrePrice1;
        public UILabel LabelOrePrice2;
        public UILabel LabelMoneyPrice;
        public UILabel LabelCapacityMax;
        public UILocalizeText LabelCargoName;

        public void OnNotifyUpgrade()
        {
            // The tap is routed through the event system and returns here via
            // HandleTapUpgradeCargo.
            SendEvent((int)EventIDs.ON_TAP_UPGRADE_CARGO);
        }

        protected void Start()
        {
            AddEventListener((int)EventIDs.ON_TAP_UPGRADE_CARGO, HandleTapUpgradeCargo);
            AddEventListener((int)EventIDs.CARGO_CHANGED, HandleCargoChanged);
            AddEventListener((int)EventIDs.PLAYER_MATERIAL_CHANGED, HandleOreUpdated);
            AddEventListener((int)EventIDs.PLAYER_PROPERTY_CHANGED, HandleMoneyUpdated);

            // Must be set before UpdateUI, which reads it to find the tier data.
            m_cargoTID = GameApp.User.Cargo.UsedCargoTID + 1;
            UpdateUI();
        }

        void HandleTapUpgradeCargo(object sender, GameEventArgs e)
        {
            UpgradeCargo();
        }

        void HandleCargoChanged(object sender, GameEventArgs e)
        {
            //버튼을 눌러서 업글하거나 튜토리얼에서 업글 했을 때 다음단계 UI를 다시 설정해야 함
            m_cargoTID = GameApp.User.Cargo.UsedCargoTID + 1;
            UpdateUI();
        }

        void HandleOreUpdated(object sender, GameEventArgs e)
        {
            // Only changes to this tier's two materials can alter the cost colours, so other ores
            // are ignored.
            var cargoData = FindData<DataModel.CargoData>(m_cargoTID);
            if (cargoData == null) //하역장이 아직 배치되지 않을수도 있다.
                return;

            var oreTID = e.GetValue<int>("OreTID");
            if (oreTID == cargoData.Material1 || oreTID == cargoData.Material2)
            {
                UpdatePrice();
            }
        }

        void HandleMoneyUpdated(object sender, GameEventArgs e)
        {
            UpdatePrice();
        }

        void UpgradeCargo()
        {
            //최대 레벨일 때 예외
            if (GameApp.User.Cargo.UsedCargoTID >= MaxCargoTID)
            {
                // The check uses the TID in use, so once at MaxCargoTID no further tier is
                // attempted.
                DlgMessageBox.Show(Localization.Get("SYS_ERR_MAX_LEVEL", true), //최대 레벨 입니다.
                    MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
                return;
            }

            var cargoData = FindData<DataModel.CargoData>(m_cargoTID);
            
            // The free path skips every cost check and deduction but still applies the new TID and
            // capacity.
            if (SROptions.kFreeLevelUp || IsCargoUpgradeTutorial())
            {
                GameApp.User.Cargo.UsedCargoTID = m_cargoTID;
                GameApp.User.Cargo.LoadingMaxSize = cargoData.MaxCapacity;
                return;
            }

            // Each check returns true when the player is short. Money, then ore 1, then ore 2 are
            // checked before anything is deducted, so a failed check leaves all resources
            // untouched.
            if (PlayError.NotEnoughGameMoney(cargoData.UpgradePrice))
                return;

            if (PlayError.NotEnoughOres(cargoData.Material1, cargoData.ReqMaterial1Count))
                return;

            if (PlayError.NotEnoughOres(cargoData.Material2, cargoData.ReqMaterial2Count))
                return;

            GameApp.User.GameMoney -= cargoData.UpgradePrice;
            GameApp.User.Cargo.UseOre(cargoData.Material1, cargoData.ReqMaterial1Count);
            GameApp.User.Cargo.UseOre(cargoData.Material2, cargoData.ReqMaterial2Count);
            GameApp.User.Cargo.UsedCargoTID = m_cargoTID;
            GameApp.User.Cargo.LoadingMaxSize = cargoData.MaxCapacity;
        }

        void UpdatePrice()
        {
            // Starts enabled, and any shortfall clears it. Example: money 900 against a price of
            // 1000 turns the money label red and disables the button even when both ores suffice.
            bool enableButton = true;
            var cargoData = FindData<DataModel.CargoData>(m_cargoTID);
            // With no data for this TID, such as past the last tier, the colours and button stay
            // as they were.
            if (cargoData == null)
                return;

            if (GameApp.User.GameMoney < cargoData.UpgradePrice)
            {
                LabelMoneyPrice.color = UIColors.Red;
                enableButton = false;
            }
            else
            {
                LabelMoneyPrice.color = UIColors.Brown;
            }

            int count1 = GameApp.User.Cargo.GetOresCountByTID(cargoData.Material1);
            if (count1 < cargoData.ReqMaterial1Count)
            {
                LabelOrePrice1.color = UIColors.Red;
                enableButton = false;
            }
            else
            {
                LabelOrePrice1.color = UIColors.Brown;
            }

            int count2 = GameApp.User.Cargo.GetOresCountByTID(cargoData.Material2);
            if (count2 < cargoData.ReqMaterial2Count)
            {
                LabelOrePrice2.color = UIColors.Red;
                enableButton = false;
            }
            else
            {
                LabelOrePrice2.color = UIColors.Brown;
            }

            // The upgrade mark is shown exactly when the button is usable.
            button.isEnabled = enableButton;
            UpgradeMark.SetActive(enableButton);
        }

        void UpdateUI()
        {
            // Past the maximum, only MaxNotice is shown and the tier widgets keep their previous
            // contents.
            if (CanUpgrade() == false)
                return;

            var cargoData = FindData<DataModel.CargoData>(m_cargoTID);
            
            CargoImage.sprite2D = ResourceManager.LoadSprite(cargoData.Icon);
            
            LabelCargoName.key = cargoData.NameKey;
            LabelCargoName.value = Localization.Get(cargoData.NameKey, true);

            LabelCapacityMax.text = cargoData.MaxCapacity.ToPriceString();
            LabelMoneyPrice.text = cargoData.UpgradePrice.ToPriceString();

            // The icon and count are set only when ore data exists for the material.
            var ore1 = FindData<DataModel.OreData>(cargoData.Material1);
            if (ore1 != null)
            {
                SpriteOre1.spriteName = ore1.Icon;
                LabelOrePrice1.text = cargoData.ReqMaterial1Count.ToPriceString();
            }

            var ore2 = FindData<DataModel.OreData>(cargoData.Material2);
            if (ore2 != null)
            {
                SpriteOre2.spriteName = ore2.Icon;
                LabelOrePrice2.text = cargoData.ReqMaterial2Count.ToPriceString();
            }

            // Called after the labels are filled so the colours and button match this tier.
            UpdatePrice();

            // The "nothing" marker stands in for a material slot this tier doesn't require.
            if (cargoData.ReqMaterial1Count == 0)
            {
                OreNothing1.SetActive(true);
            }
            else
            {
                OreNothing1.SetActive(false);
            }

            if (cargoData.ReqMaterial2Count == 0)
            {
                OreNothing2.SetActive(true);
            }
            else
            {
                OreNothing2.SetActive(false);
            }
        }

        bool CanUpgrade()
        {
            // Strictly greater, so a next TID equal to MaxCargoTID is still offered. Example:
            // using 300029 previews 300030, while using 300030 gives 300031 and the notice.
            if (m_cargoTID > MaxCargoTID)
            {
                MaxNotice.SetActive(true);
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// 창고 업그레이드 튜토리얼 중 인가?
        /// </summary>
        /// <returns></returns>
        bool IsCargoUpgradeTutorial()
        {
            var currentTutorial = GameApp.User.GetCurrentPlayerTutorial();
            // No active tutorial means the upgrade must be paid for.
            if (currentTutorial == null)
                return false;

            return currentTutorial.GetPhaseCategory() == PhaseCategory.UPGRADE_CARGO;
        }

        /// <summary>
        /// Highest cargo TID that can be in use.
        /// </summary>
        const int MaxCargoTID = 300030;

        /// <summary>
        /// TID of the previewed next tier, always recomputed as in-use TID + 1.
        /// </summary>
        int m_cargoTID;
    }
