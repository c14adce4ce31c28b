/*
 * Shows the owned counts of the fever potion, dynamite and candy items. During the tutorial, their
 * buttons are covered with disabled overlay buttons that show a tutorial warning when pressed. The
 * dynamite overlay follows the tutorial phase: it is lifted once the phase category passes 6, and
 * this is rechecked on every tutorial step change. The clear event removes all three overlays.
 * Counts are refreshed on start and whenever the item count event fires.
 */
using UnityEngine;
using DorroNo;

public class UCHudUseItem : XBehaviour
{
    public UIButton feverPotion;
    public UIButton dynamite;
    public UIButton candy;

    public UIButton disableFeverPotion;
    public UIButton disableDynamite;
    public UIButton disableCandy;

    public UILabel feverPotionLabel;
    public UILabel dynamiteLabel;
    public UILabel candyLabel;

    public UISprite feverIcon;

    /// <summary>
    /// True once the tutorial phase has passed the obstacle point; while it is false, pressing the
    /// dynamite overlay shows the tutorial warning.
    /// </summary>
    private bool m_clearTutorialObstacle;

    protected void Start() {
        // 튜토리얼을 클리어하지 않은 경우.
        if (GameApp.User.IsClearTutorial() == false) {
            SetActiveDisableButton(disableFeverPotion, true);
            SetActiveDisableButton(disableCandy, true);

            UpdateDisableDynimateButton();

            AddEventListener(EventId.TutorialTIDChanged, HandleTutorialTIDChanged);
            AddEventListener(EventId.TutorialCleared, HandleTutorialCleared);
        }

        AddEventListener(EventId.UseItemCountChanged, HandleUseItemCountChanged);

        // UI 최신화.
        UpdateUIStateAll();
    }

    // 피버포션 Form이 비활성화 되어있는 동안 이 메서드가 호출됨.
    public void disableButton() {
        GameNotice.Show(Localization.Get("SYS_ERR_USE_ITEM_IN_TUTORIAL"), 2.3f);
    }

    // 다이나마이트 Form이 비활성화 되어있는 동안 이 메서드가 호출됨.
    public void disableDynimateButton() {
        if (!m_clearTutorialObstacle) {
            GameNotice.Show(Localization.Get("SYS_ERR_USE_ITEM_IN_TUTORIAL"), 2.3f);
        }
    }

    #region Method
    private void SetActiveDisableButton(UIButton button, bool active) {
        // 둘이 같지 않을 때만 이펙트 재생해줌. 
        if (button.gameObject.activeSelf && !active) {
            int fxCode = 5801;

            GameEventArgs fxArgs = new GameEventArgs();
            fxArgs.Add("FxPos", button.transform.position);

            SendEvent(fxCode, fxArgs);
        }

        // 비활성화 버튼 교체해줌.
        button.SetActive(active);
    }

    private void UpdateUIStateAll() {
        // 유저 소유 아이템.
        PlayerUseItem useItem = GameApp.User.UseItem;

        UpdateUseItemState(feverPotion, feverPotionLabel, useItem.FeverPotionCount);
        UpdateUseItemState(dynamite, dynamiteLabel, useItem.DynamiteCount);
        UpdateUseItemState(candy, candyLabel, useItem.CandyCount);
    }

    private void UpdateUseItemState(UIButton button, UILabel label, int count) {
        if (count > 0) {
            // Caps the text at three characters: 150 shows "99+", 7 shows "7", and zero or
            // negative counts show "0".
            if (count > 99) {
                label.text = ("99+");
            }
            else {
                label.text = count.ToString();
            }
        }
        else {
            label.text = ("0");
        }
    }

    private void UpdateFeverIcon() {
        if (feverIcon != null) {
            PlayerPet pet = GameApp.User.GetActivePlayerPet();
            // The pet icon is used only for an owned active pet that has the auto fever potion
            // ability switched on and a positive ability parameter; in every other case the shop
            // icon is set.
            if (pet != null && pet.IsOwned && pet.HasAbilityKind(PetAbilityKind.AUTO_USE_FEVER_POTION) && pet.AbilityOff == false) {
                int value = pet.GetAbilityKindParams();
                if (value > 0) {
                    feverIcon.spriteName = "icon_fever_monkey";
                    return;
                }
            }
        }

        feverIcon.spriteName = "icon_shop_fever_01";
    }

    private void UpdateDisableDynimateButton() {
        int curPhaseCategory = (int)GameApp.User.GetCurrentPlayerTutorial().GetPhaseCategory();
        int obstaclePhaseCategory = 6;

        // 튜토리얼 장애물 1Phase 지점.
        if (curPhaseCategory <= obstaclePhaseCategory) {
            SetActiveDisableButton(disableDynamite, true);
            m_clearTutorialObstacle = false;
        }
        else {
            SetActiveDisableButton(disableDynamite, false);
            m_clearTutorialObstacle = true;
        }
    }

    #endregion

    #region Event
    private void HandleUseItemCountChanged(object sender, GameEventArgs e) {
        UpdateUIStateAll();
    }

    private void HandleTutorialCleared(object sender, GameEventArgs e) {
        SetActiveDisableButton(disableFeverPotion, false);
        SetActiveDisableButton(disableDynamite, false);
        SetActiveDisableButton(disableCandy, false);
    }

    private void HandleTutorialTIDChanged(object sender, GameEventArgs e) {
        // After the clear the phase is no longer checked, so the dynamite overlay stays as the
        // clear handler left it.
        if (!GameApp.User.IsClearTutorial()) {
            UpdateDisableDynimateButton();
        }
    }
    #endregion
}
